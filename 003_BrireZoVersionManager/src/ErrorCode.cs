using System;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Enum for all default errorcodes
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// The wrong version was provided
        /// </summary>
        WrongVersion = 0,

        /// <summary>
        /// Standard loading error
        /// </summary>
        LoadError = 1,

        /// <summary>
        /// Unkonwn server error
        /// </summary>
        UnknownError = 2
    }
}
