/*
 * Holds the Gumball whose edit raised the event, set once in the constructor and read-only after
 * that.
 */
using System;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs
{
    public class GumballEditedEventArgs : EventArgs
    {
        public GumballEditedEventArgs(Gumball gumball)
        {
            Gumball = gumball;
        }

        public Gumball Gumball { get; }
    }
}
