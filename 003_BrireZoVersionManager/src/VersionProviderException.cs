using System;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Exception for standard errors on retreiving a version
    /// </summary>
    public class VersionProviderException : Exception
    {
        #region|  Properties  |

        /// <summary>
        /// Provider error
        /// </summary>
        public ErrorCode ErrorCode { get; set; }

        #endregion

        #region|  Constructors  |

        /// <summary>
        /// Provider exception wiht message and errorcode
        /// </summary>
        /// <param name="message">System message</param>
        /// <param name="errorCode">Error code</param>
        public VersionProviderException(string message, ErrorCode errorCode)
        :
            base(message)
        {
            // Set after the base call so callers can tell provider failures apart by code, since
            // Manager wraps any other exception as UnknownError.
            ErrorCode = errorCode;
        }

        #endregion
    }
}
