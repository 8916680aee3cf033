/*
 * Finds the top severity among alerts, merges alerts that share a title into aggregates, and
 * renders exception chains as Markdown. The INotificationSource overloads pass the source's
 * Notifications list on to the IEnumerable overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDALOR.Helpers;
using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public static class AlertHelpers
    {
        public static AlertLevel GetHighestNotificationSeverity(this INotificationSource source)
            => source.Notifications.GetHighestNotificationSeverity();
        /// <summary>
        /// The Where filter is lazy and rereads result for each element, so only alerts above the
        /// running maximum enter the loop. It stops at the first Error, and an empty input yields
        /// None.
        /// </summary>
        public static AlertLevel GetHighestNotificationSeverity(this IEnumerable<Alert> source)
        {
            var result = AlertLevel.None;

            foreach (var notification in source.Where(notification => notification.Severity > result))
            {
                result = notification.Severity;

                if (result == AlertLevel.Error)
                {
                    return result;
                }
            }

            return result;
        }

        public static List<Alert> GroupNotifications(this INotificationSource source, bool assign = true)
        {
            var result = source.Notifications.GroupNotifications();

            // Grouping is finished before Clear runs, so the result survives the clear. The caller
            // then gets back the same Notifications list, now holding the grouped alerts.
            if (assign)
            {
                source.Notifications.Clear();
                source.Notifications.AddRange(result);

                return source.Notifications;
            }

            return result;
        }
        public static List<Alert> GroupNotifications(this IEnumerable<Alert> source)
        {
            Alert conflict;
            AggregateAlert aggregate;

            // Duplicates are removed first, then alerts are grouped by Title: A and B titled X
            // plus C titled Y give one aggregate for X holding A and B, with C kept unchanged.
            var groups = CollectionHelpers.ToHashSet(source).GroupBy(a => a.Title);
            var result = new List<Alert>();

            foreach (var group in groups)
            {
                var conflicts = group.ToList();

                if (conflicts.Count == 1)
                {
                    result.Add(conflicts[0]);

                    continue;
                }

                conflict = conflicts[0];

                // Aggregates are flattened one level, so their inner alerts join the plain ones.
                // The new aggregate takes the first alert's topic, severity and title.
                var innerAlerts = conflicts.Where(a => a as AggregateAlert == null).ToList();

                foreach (var agg in conflicts.OfType<AggregateAlert>())
                {
                    innerAlerts.AddRange(agg.InnerAlerts);
                }

                aggregate = new AggregateAlert(conflict.Topic, conflict.Severity, conflict.Title, "See nested Alerts for details.", CollectionHelpers.ToHashSet(innerAlerts));

                result.Add(aggregate);
            }

            return result;
        }

        public static string ToMarkDown(this Exception e)
        {
            string result = "";
            Alert a = e as Alert;

            if (a != null)
            {
                result += $"**{a.Title}**";
            }

            result += $" *{e.GetType()}*\n";
            result += e.Message + "\n";

            if (!string.IsNullOrEmpty(e.StackTrace))
            {
                result += $"> {e.StackTrace}\n";
            }

            Exception ex = e.InnerException;
            int level = 1;

            // Each inner exception is indented by a prefix built from its depth, which starts at 1
            // for the first inner exception.
            while (ex != null)
            {
                string tabs = String.Join("", "  ".FillArray(level));
                result += tabs + "*";
                Alert alert = ex as Alert;

                if (alert != null)
                {
                    result += $" **{alert.Title}**";
                }

                result += $" *{ex.GetType()}*\n";
                result += tabs + $" {ex.Message}\n";

                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    result += tabs + $"> {ex.StackTrace}\n";
                }

                ex = ex.InnerException;
                level++;
            }

            return result;
        }
    }
}
