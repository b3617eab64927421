using System.Threading.Tasks;

namespace BrireZo.VersionManager.Provider
{
    /// <summary>
    /// Gets the latest available version
    /// </summary>
    public interface IVersionContextProvider
    {
        /// <summary>
        /// Returns the latest version context
        /// </summary>
        /// <returns>Latest versioncontext</returns>
        Task<VersionContext> GetVersionContext();
    }
}
