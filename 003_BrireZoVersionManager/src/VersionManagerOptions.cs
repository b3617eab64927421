using BrireZo.VersionManager.Provider;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Options for the versionmanager
    /// </summary>
    public class VersionManagerOptions
    {
        #region|  Properties  |

        /// <summary>
        /// Current installed version
        /// </summary>
        public IVersionProvider CurrentVersionProvider { get; set; }

        /// <summary>
        /// Current available version
        /// </summary>
        public IVersionContextProvider LatestVersionProvider { get; set; }

        /// <summary>
        /// Current device application type
        /// </summary>
        public ApplicationType ApplicationType { get; set; }

        #endregion
    }
}
