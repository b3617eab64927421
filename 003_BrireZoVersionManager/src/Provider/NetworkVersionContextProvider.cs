using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace BrireZo.VersionManager.Provider
{
    /// <summary>
    /// Gets the current version from a api and url
    /// </summary>
    public class NetworkVersionContextProvider : IVersionContextProvider
    {
        #region|  Properties  |

        /// <summary>
        /// Url for the app center api
        /// </summary>
        private string _url;

        /// <summary>
        /// Api service for requesting current version
        /// </summary>
        private string _api;

        /// <summary>
        /// Set the current application type for getting the needed version
        /// </summary>
        private ApplicationType _applicationType;

        #endregion

        #region|  Constructors  |

        /// <summary>
        /// Create a new provider from url and api
        /// </summary>
        /// <param name="url">Appcenter api url</param>
        /// <param name="api">Api service for requesting the version</param>
        /// <param name="applicationType">Current application type</param>
        public NetworkVersionContextProvider(string url, string api, ApplicationType applicationType)
        {
            _url = url;
            _api = api;
            _applicationType = applicationType;
        }

        #endregion

        #region|  Main Methods  |

        /// <summary>
        /// Gets the current version context with the appcenter api
        /// </summary>
        /// <returns>Current version</returns>
        public async Task<VersionContext> GetVersionContext()
        {
            var client = new RestClient(_url);
            var request = new RestRequest(_api, Method.GET);

            try
            {
                var versionList = await client.ExecuteTaskAsync<List<VersionVm>>(request);

                // Only 200 counts as success; any other status, including other 2xx codes, ends as
                // LoadError.
                if (versionList.StatusCode == HttpStatusCode.OK)
                {
                    // The first entry for this platform wins if the service lists duplicates; a
                    // missing or empty body gives null.
                    var version = versionList.Data?.FirstOrDefault(x => x.ApplicationType == _applicationType);

                    if (version == null)
                    {
                        throw new VersionProviderException($"Version for the applicationtype {_applicationType} was not provided", ErrorCode.WrongVersion);
                    }

                    var contextVersion = new VersionContext();
                    // A null or malformed latest version makes the Version constructor throw,
                    // which ends as UnknownError below.
                    contextVersion.LatestVersion = new Version(version.LatestVersion);

                    // The minimum version is optional; left null, IsMandatoryUpdate is always
                    // false.
                    if (!string.IsNullOrEmpty(version.MinimumVersion))
                    {
                        contextVersion.MinimumVersion = new Version(version.MinimumVersion);
                    }

                    contextVersion.AppCenterKey = version.AppCenterKey;

                    return contextVersion;
                }
                else
                {
                    throw new VersionProviderException("Could not load version context: " + versionList.StatusCode.ToString(), ErrorCode.LoadError);
                }
            }
            catch (VersionProviderException versionerror)
            {
                // Rethrown before the general handler so its ErrorCode is kept instead of being
                // replaced by UnknownError.
                throw versionerror;
            }
            catch (Exception exc)
            {
                throw new VersionProviderException(exc.Message, ErrorCode.UnknownError);
            }
        }

        /// <summary>
        /// View model for the version api
        /// </summary>
        private class VersionVm
        {
            public ApplicationType ApplicationType { get; set; }
            public string MinimumVersion { get; set; }
            public string LatestVersion { get; set; }
            public string AppCenterKey { get; set; }
        }

        #endregion
    }
}
