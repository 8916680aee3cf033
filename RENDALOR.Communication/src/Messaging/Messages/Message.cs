/*
 * Generic base for messages with a Header and a typed Payload. ActionCode is read from the header,
 * and the explicit interface members expose the header as IHeader and the payload as object.
 * Equality compares the headers first, then the payloads. IList payloads are compared element by
 * element, so two distinct lists holding equal items count as equal. GetHashCode hashes list
 * elements in order to match, so equal messages get equal hashes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RENDALOR.Communication.Messaging.Messages
{
    public abstract class Message<TPayload> : IHeadedMessage, IEquatable<Message<TPayload>>
    {
        /// <summary>
        /// Creates a fresh Header from the action code.
        /// </summary>
        protected Message(int action, TPayload payload)
        {
            Header = new Header(action);
            Payload = payload;
        }

        /// <summary>
        /// Newtonsoft.Json uses this overload when deserializing and matches the header and payload
        /// properties to its parameters by name.
        /// </summary>
        [JsonConstructor]
        protected Message(Header header, TPayload payload)
        {
            Header = header;
            Payload = payload;
        }

        public Header Header { get; protected set; }

        public TPayload Payload { get; protected set; }

        public int ActionCode => Header.Action;

        IHeader IHeadedMessage.Header => Header;

        object IHeadedMessage.Payload => Payload;

        public bool Equals(Message<TPayload> other)
        {
            // Is unequal if the other message is null
            if (other == null) return false;

            // Is equal if both references are the same (this)
            if (ReferenceEquals(this, other)) return true;

            // Is unequal if the header is unequal
            if (!Equals(Header, other.Header)) return false;

            // Special case if the payload is a list
            if (Payload is IList payload)
            {
                if (!(other.Payload is IList otherEnumerable)) return false;

                // Check length equality first
                if (payload.Count != otherEnumerable.Count) return false;

                // Elements are compared by position with object.Equals, so [1,2] and [1,3] differ
                // at index 1.
                return payload.Cast<object>()
                              .Select((t, i) => Equals(t, otherEnumerable[i]))
                              .All(eq => eq);
            }

            return EqualityComparer<TPayload>.Default.Equals(Payload, other.Payload);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Message<TPayload>);
        }

        public override int GetHashCode()
        {
            // Unchecked, so overflow from the multiplications wraps instead of throwing in checked
            // builds.
            unchecked
            {
                var hashCode = (Header != null ? Header.GetHashCode() : 0);
                // A null header adds 0 and a null payload adds 1. A list starts at 17 and folds
                // each element in as h*31+hash, with null elements counting 0. Elements hashing to
                // 1 and 2 give (17*31+1)*31+2 = 16370.
                hashCode = (hashCode * 397) ^ (Payload == null ? 1
                    : Payload is IList list
                        ? list.Cast<object>().Aggregate(17, (h, e) => unchecked(h * 31 + (e?.GetHashCode() ?? 0)))
                        : EqualityComparer<TPayload>.Default.GetHashCode(Payload));
                return hashCode;
            }
        }
    }
}
