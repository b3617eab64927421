using System;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Context with all needed informations to determine a new update
    /// </summary>
    public class VersionContext
    {
        #region|  Properties  |

        /// <summary>
        /// Minimum version for this version
        /// </summary>
        public Version MinimumVersion { get; set; }

        /// <summary>
        /// Current available version
        /// </summary>
        public Version LatestVersion { get; set; }

        /// <summary>
        /// Current version
        /// </summary>
        public Version CurrentVersion { get; set; }

        /// <summary>
        /// Key for the update
        /// </summary>
        public string AppCenterKey { get; set; }
        
        /// <summary>
        /// This update is mandatory
        /// </summary>
        public bool IsMandatoryUpdate => CurrentVersion < MinimumVersion;

        /// <summary>
        /// There is a new update available
        /// </summary>
        public bool HasUpdate => CurrentVersion < LatestVersion;

        #endregion
    }
}
