using System;

namespace BrireZo.VersionManager.Provider
{
    /// <summary>
    /// Gets the current version version
    /// </summary>
    public interface IVersionProvider
    {
        /// <summary>
        /// Returns the current version
        /// </summary>
        /// <returns>Current version</returns>
        Version GetVersion();
    }
}
