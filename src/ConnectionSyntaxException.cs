/*
 * Exception that carries only a message and an optional inner exception; its internal constructors
 * let only this assembly throw it, while code anywhere can catch it.
 */
using System;
using System.Runtime.Serialization;

namespace TorvaTra.DesignPrinter
{
    [Serializable]
    public class ConnectionSyntaxException : Exception
    {
        internal ConnectionSyntaxException()
        {
        }

        internal ConnectionSyntaxException(string message) : base(message)
        {
        }

        internal ConnectionSyntaxException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds an instance from serialized data, which [Serializable] requires.
        /// </summary>
        protected ConnectionSyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
