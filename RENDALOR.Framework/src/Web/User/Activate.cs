/*
 * Request shapes for licensing. Activation takes product ids, client and key filter, check-out
 * adds a duration, and check-in takes keys.
 */
using System;

namespace RENDALOR.Web.User
{
    public interface IVM_CheckOut : IVM_Activate
    {
        TimeSpan Duration { get; set; }
    }
    public interface IVM_Activate
    {
        string[] ProductIds { get; set; }
        string Client { get; set; }
        string KeyFilter { get; set; }
    }
    public interface IVM_CheckIn
    {
        string[] Keys { get; set; }
        string Client { get; set; }
    }
}
