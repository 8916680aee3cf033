/*
 * Pairs an ExpireCache call with a CacheExpired event that subscribers can observe.
 */
using System;
using RENDALOR.Alerts;

namespace RENDALOR.Objects
{
    public interface ICached
    {
        event EventHandler CacheExpired;
        void ExpireCache();
    }
}
