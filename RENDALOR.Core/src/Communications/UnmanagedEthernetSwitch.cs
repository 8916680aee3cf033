/*
 * Models a duplex switch that holds each IP message for its latency, then has the message send
 * itself through the current session's communication graph with the switch as sender. Any other
 * message type is ignored.
 */
using System;
using System.Threading.Tasks;
using RENDALOR.Communications.Protocols;
using RENDALOR.Spatial;
using RENDALOR.Units.Time;

namespace RENDALOR.Communications
{
    public class UnmanagedEthernetSwitch : CommunicatingObject
    {
        private Time latency;
        public UnmanagedEthernetSwitch(Identifier identity, Body body, System.Collections.Generic.IEnumerable<Protocol> protocols, Time latency) :
            base (identity, body, Direction.Duplex, protocols)
        {
            this.latency = latency;
        }

        public Time Latency 
        {
            get => latency;
            private set
            {
                if (latency != value)
                {
                    latency = value;
                    OnPropertyChanged(nameof(Latency));
                }
            }
        }

        public override async Task HandleMessageAsync(object message)
        {
            if (message is IPMessage m)
            {
                ms latency = (ms)Latency.Value;
                // The latency is converted to milliseconds, then cast to int for Task.Delay, so
                // the delay is always counted in milliseconds whatever unit Latency holds.
                await Task.Delay((int)latency.Value).ConfigureAwait(false);
                await m.SendAsync(Runtime.Session.Current.CommunicationGraph, this).ConfigureAwait(false);
            }
        }
    }
}
