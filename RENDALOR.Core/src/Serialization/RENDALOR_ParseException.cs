/*
 * Exception subclass whose constructors only forward an optional message and inner cause to
 * Exception.
 */
using System;

namespace RENDALOR.Serialization {
    public class RENDALOR_ParseException : Exception {
        public RENDALOR_ParseException() { }
        public RENDALOR_ParseException(String message) : base(message) { }
        /// <summary>
        /// Passes an empty message, so Message is empty rather than the runtime's default text.
        /// </summary>
        public RENDALOR_ParseException(Exception cause) : this("", cause) { }
        public RENDALOR_ParseException(String message, Exception cause) : base(message, cause) { }
    }
}
