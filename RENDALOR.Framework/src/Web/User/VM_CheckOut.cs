/*
 * A check-out request that extends the activation request with a loan length sent as whole
 * minutes.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_CheckOut : VM_Activate, IVM_CheckOut
    {
        public TimeSpan Duration { get; set; }

        [DataMember(Name = "durationInMinutes")]
        public int DurationInMinutes
        {
            // Rounds up, so a duration of 90.5 minutes is sent as 91.
            get => (int)Math.Ceiling(Duration.TotalMinutes);
            set => Duration = TimeSpan.FromMinutes(value);
        }
    }
}
