/*
 * Exception with the same shape as ConnectionSyntaxException: callers outside this assembly can
 * catch it but cannot construct it.
 */
using System;
using System.Runtime.Serialization;

namespace TorvaTra.DesignPrinter
{
    [Serializable]
    public class LoadDesignException : Exception
    {
        internal LoadDesignException()
        {
        }

        internal LoadDesignException(string message) : base(message)
        {
        }

        internal LoadDesignException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Protected, so derived types can chain to it during deserialization.
        /// </summary>
        protected LoadDesignException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
