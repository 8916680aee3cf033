/*
 * Wraps subscription to a Trigger's Triggered event and reports failures as false instead of
 * exceptions. Subclasses set Event and EventHandler. The parameterless Subscribe and Unsubscribe
 * then use that stored handler, and disposal unsubscribes it.
 */
using System;

namespace RENDALOR.Events
{
	public class Listener : IDisposable
	{
		public Listener(){}
		public Trigger Event { get; protected set; }
		protected Trigger.Handler EventHandler { get; set; }

		/// <summary>
		/// Returns false without touching Event when no handler has been stored.
		/// </summary>
		public virtual Boolean Subscribe() => EventHandler != null ? Subscribe(EventHandler) : false;
		public static Boolean Subscribe(Trigger e, Trigger.Handler method)
		{
			// A null e throws NullReferenceException here, which the catch turns into false.
			try
			{
				e.Triggered += method;
				return true;
            }
			catch
			{
                return false;
			}
		}
		public virtual Boolean Subscribe(Trigger.Handler method)
		{
			try
			{
				this.Event.Triggered += method;
				return true;
            }
			catch
			{
                return false;
			}
		}
		public virtual Boolean Unsubscribe() => EventHandler != null ? Unsubscribe(EventHandler) : false;
		public virtual Boolean Unsubscribe(Trigger.Handler method) => Unsubscribe(this.Event, method);
		public static Boolean Unsubscribe(Trigger e, Trigger.Handler method)
        {
			try
			{
				e.Triggered -= method;
				return true;
			}
			catch
			{
                return false;
			}
		}

        /// <summary>
        /// Dispose discards the Boolean result, so a missing handler or Event doesn't surface.
        /// </summary>
        public void Dispose() => this.Unsubscribe();
	}
}
