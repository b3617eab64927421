/*
 * Exception that carries a FileSyncerExceptionType so callers can tell upload precondition
 * failures apart, with an optional message.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class FileSyncerException : Exception
    {
        public FileSyncerExceptionType Type { get; }

        public FileSyncerException(FileSyncerExceptionType type, string message = null) : base(message)
        {
            Type = type;
        }
    }
}
