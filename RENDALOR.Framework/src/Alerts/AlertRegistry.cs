/*
 * Collects alerts under the name of the member that reported them; CallerMemberName supplies that
 * name when no key is passed. MaximumSeverity holds the highest level seen: Add and AddRange raise
 * it as alerts arrive, while ClearEntry recomputes it by scanning every list.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using RENDALOR.Helpers;

namespace RENDALOR.Alerts
{
    public class AlertRegistry : ConcurrentDictionary<string, List<Alert>>
    {
        public AlertRegistry()
            : base()
        {

        }

        public AlertRegistry(IDictionary<string, List<Alert>> alerts)
            : base(alerts)
        {

        }

        public AlertLevel MaximumSeverity { get; private set; }

        /// <summary>
        /// The list is locked while adding, so concurrent callers on one key do not add to it at
        /// the same time.
        /// </summary>
        public void Add(Alert alert, [CallerMemberName]string originMethodName = "")
        {
            List<Alert> errors = GetOrAdd(originMethodName, _ => new List<Alert>());

            lock (errors)
            {
                errors.Add(alert);
            }

            if (MaximumSeverity < alert.Severity)
            {
                MaximumSeverity = alert.Severity;
            }

            // Reassigning the key keeps the entry pointing at the list just updated.
            this[originMethodName] = errors;
        }

        public void AddRange(List<Alert> alerts, [CallerMemberName]string originMethodName = "")
        {
            List<Alert> errors = new List<Alert>();

            if (ContainsKey(originMethodName))
            {
                errors = this[originMethodName];
            }

            // Once the maximum is Error, no further comparison is made, so a registry already at
            // Error appends the whole batch without checking severities.
            var checkSeverity = MaximumSeverity < AlertLevel.Error;

            foreach (var alert in alerts)
            {
                if (checkSeverity && MaximumSeverity < alert.Severity)
                {
                    MaximumSeverity = alert.Severity;
                    checkSeverity = MaximumSeverity != AlertLevel.Error;
                }

                errors.Add(alert);
            }

            this[originMethodName] = errors;
        }

        /// <summary>
        /// Only an existing key is emptied, and an unknown name adds nothing. The maximum is still
        /// recomputed over all lists.
        /// </summary>
        public void ClearEntry([CallerMemberName]string originMethodName = "")
        {
            if (ContainsKey(originMethodName))
            {
                this[originMethodName] = new List<Alert>();
            }

            GetMaximumSeverity();
        }

        public void Append(IDictionary<string, List<Alert>> alerts, string prefix = "")
        {
            bool hasPrefix = !String.IsNullOrEmpty(prefix);

            foreach (var kvp in alerts)
            {
                // With prefix Load, key Parse is stored as Load.Parse. A new key stores the
                // incoming list itself, an existing non-null list gets its items appended, and a
                // null entry stays null.
                var key = hasPrefix ? prefix + "." + kvp.Key : kvp.Key;

                if (!ContainsKey(key))
                {
                    this[key] = kvp.Value;
                }
                else
                {
                    if (this[key] != null)
                    {
                        this[key].AddRange(kvp.Value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Starts from Unknown rather than None, so an empty registry reports Unknown. It returns
        /// early at the first Error.
        /// </summary>
        private void GetMaximumSeverity()
        {
            MaximumSeverity = AlertLevel.Unknown;

            foreach (var errorList in this.Values)
            {
                foreach (var e in errorList)
                {
                    if (MaximumSeverity < e.Severity)
                    {
                        MaximumSeverity = e.Severity;

                        if (MaximumSeverity == AlertLevel.Error)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }
}
