/*
 * Defines an exception that doubles as a reportable alert, with a topic, severity, title, message
 * and creation time. The constructors chain to the five-argument form, which stamps the time and
 * stores the message. Alerts can be logged, rendered as one line of text and ranked by severity.
 * Equality and hashing use only message, title, topic and severity, so alerts raised at different
 * times can still be equal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Helpers;

namespace RENDALOR.Alerts
{
    public class Alert : Exception, IEquatable<IIdentifiable>, IEquatable<Identifier>, IIdentifiable, IEquatable<Alert>
    {
        /// <summary>
        /// Backs Message so SetMessage can replace the text after construction; stays null after
        /// the parameterless constructor.
        /// </summary>
        private string _message;

        public Alert()
        {
            TimeStamp = DateTime.Now;
        }

        public Alert(string topic, AlertLevel severity, string title, string message)
            : this(topic, severity, title, message, null)
        {
        }

        /// <summary>
        /// The source names the component that raised the alert, where it is not the thrower.
        /// </summary>
        public Alert(string topic, AlertLevel severity, string title, string message, Exception innerException, string source)
            : this(topic, severity, title, message, innerException)
        {
            // Only a non-null source replaces the value Exception supplies for Source.
            if (source != null) Source = source;
        }

        public Alert(string topic, AlertLevel severity, string title, string message, Exception innerException)
            : base(message, innerException)
        {
            Topic = topic;
            Severity = severity;
            Title = title;
            TimeStamp = DateTime.Now;
            SetMessage(message);
        }

        public string Title { get; protected set; }
        public override string Message => _message;
        public DateTime TimeStamp { get; protected set; }
        public string Topic { get; protected set; }
        public AlertLevel Severity { get; protected set; }

        [DataMember]
        public virtual Identifier Identity { get; }

        public override string ToString()
        {
            return "[" + RENDALOR_AlertLevelDescriptions.Description(Severity).ToUpperInvariant() + "] " + StringHelpers.ToSentenceCase(Title) + " " + StringHelpers.ToSentenceCase(Message);
        }

        protected void SetMessage(string message)
        {
            _message = message;
        }

        /// <summary>
        /// Returns the same alert so logging and throwing fit in one expression, as in throw
        /// alert.Log(logger).
        /// </summary>
        public Alert Log(ILogger logger)
        {
            logger.Log(this);
            return this;
        }

        /// <summary>
        /// Scanning stops at the first severity at or above threshold, so a higher level later in
        /// the sequence is not reported; null or empty input yields None.
        /// </summary>
        public static AlertLevel GetHighestSeverity(IEnumerable<Alert> alerts, AlertLevel threshold = AlertLevel.Error)
        {
            var highestAlert = AlertLevel.None;
            if (alerts != null)
            {
                foreach (var alert in alerts)
                {
                    if (alert.Severity > highestAlert)
                    {
                        highestAlert = alert.Severity;
                        if (highestAlert >= threshold) break;
                    }
                }
            }
            return highestAlert;
        }
        #region Comparison and Equality

        public bool Equals(Alert other)
        {
            if ((object)this == (object)other) return true;
            if (other is null) return false;
            return string.Equals(Message, other.Message) && string.Equals(Title, other.Title) && string.Equals(Topic, other.Topic) && Severity == other.Severity;
        }

        public override bool Equals(object other)
        {
            return Equals(other as Alert);
        }

        public bool Equals(IIdentifiable other)
        {
            if ((object)other == (object)this) return true;
            // A null other passes a null Identifier on, which Equals(Identifier) answers with
            // false.
            return Equals(other?.Identity);
        }

        public bool Equals(Identifier other)
        {
            if (other is null) return false;
            // This resolves to the static object.Equals, which calls Identity's own Equals; a null
            // Identity gives false.
            return Equals(Identity, other);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-xor wrap on overflow instead of throwing.
            unchecked
            {
                var hashCode = Severity.GetHashCode();
                hashCode = (hashCode * 397) ^ (Message?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Title?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Topic?.GetHashCode() ?? 0);
                return hashCode;
            }
        }

        #endregion
    }
}
