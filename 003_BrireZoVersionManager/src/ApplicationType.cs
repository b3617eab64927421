using System;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Enum for all platforms
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// Unknown application type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Android application
        /// </summary>
        Android = 1,

        /// <summary>
        /// Ios applciation
        /// </summary>
        Ios = 2
    }
}
