using RENDALOR.Alerts;
using RENDALOR.Control.Subsystems;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Events
{
    /// <summary>
    /// Capability marker for the controller event log. It is also an alert emitter, so retrieved
    /// entries are plain Alert objects. Overloads filter by category, by a relative time span, or
    /// by severity; the severity overload can update a list already retrieved, starting from an
    /// empty log when that list is null. Cancellation and progress are optional throughout.
    /// </summary>
    [ControllerCapability(name: "Logger", description: "Event record.", group: "Events", weight: 0x00)]
    public interface ILoggingSubsystem : IAlertEmitter, IRemoteControllerSubsystem
    {
        /// <summary>
        /// WHAT: Clears the event log.
        /// </summary>
        Task ClearEventLogAsync(CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Gets events logged on the remote controller in the query category.
        /// </summary>
        /// <returns>The alert thrown</returns>
        Task<List<Alert>> GetEntriesAsync(string category, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Gets events logged on the remote controller in the query time span.
        /// </summary>
        /// <param name="timeSpan">The relative time span to extract the updated event log from.</param>
        /// <returns>The alert thrown</returns>
        Task<List<Alert>> GetEntriesAsync(TimeSpan timeSpan, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Gets events logged on the remote controller in the query severity.
        /// </summary>
        /// <param name="severity">The severity of the updated alerts.</param>
        /// <param name="from">The list of retrieved alerts updated from; if null, query from empty event log.</param>
        /// <returns>The alert thrown</returns>
        Task<List<Alert>> GetEntriesAsync(AlertLevel severity, List<Alert> from = null, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
