using BrireZo.VersionManager.Provider;
using System;
using System.Threading.Tasks;

namespace BrireZo.VersionManager
{
    /// <summary>
    /// Main class for version mangement
    /// </summary>
    public class Manager
    {
        #region|  Properties  |

        /// <summary>
        /// Gets the current version context with all version relevant informations
        /// </summary>
        public VersionContext Context { get; private set; }

        /// <summary>
        /// Options for the manager
        /// </summary>
        private VersionManagerOptions _options;

        #endregion

        #region|  Constructors  |

        /// <summary>
        /// Initiate a new version manager with options
        /// </summary>
        /// <param name="options">Current version manager configuration</param>
        public Manager(VersionManagerOptions options)
        {
            _options = options;

            ValidateOptions();
        }

        #endregion

        #region|  Main Methods  |

        /// <summary>
        /// Checks for a new update asynchroniusly
        /// </summary>
        /// <param name="updaterCallback">Callback class for the update</param>
        public void CheckForUpdates(IUpdaterCallBack updaterCallback)
        {
            // Blocks the calling thread until the check and every callback finish, so callbacks
            // run on a pool thread, not the caller's thread.
            Task.Run(async () =>
            {
                try
                {
                    Context = await _options.LatestVersionProvider.GetVersionContext();
                    // The installed version is set after the fetch, so HasUpdate and
                    // IsMandatoryUpdate compare against it and not against null.
                    Context.CurrentVersion = _options.CurrentVersionProvider.GetVersion();

                    // System.Version compares parts in order, so 1.10 is newer than 1.9; a null on
                    // either side makes the comparison false.
                    if (Context.HasUpdate)
                    {
                        updaterCallback.OnNewUpdate(Context.LatestVersion.ToString(), Context.IsMandatoryUpdate);
                    }
                    else
                    {
                        updaterCallback.OnNoUpdate();
                    }

                    // Sent after either outcome, but skipped when anything above throws; it may be
                    // null if the service sent no key.
                    updaterCallback.OnAppCenterKeyReceived(Context.AppCenterKey);
                }
                catch (VersionProviderException versionProvidererror)
                {
                    updaterCallback.OnError(versionProvidererror);
                }
                catch (Exception exc)
                {
                    // Wraps any other failure, including one thrown by a callback above, so
                    // OnError always gets a VersionProviderException.
                    updaterCallback.OnError(new VersionProviderException(exc.Message, ErrorCode.UnknownError));
                }
            }).Wait();
        }

        #endregion
        #region|  Helper Methods  |

        /// <summary>
        /// Validate all setting to avoid failures
        /// </summary>
        private void ValidateOptions()
        {
            // Runs in the constructor so a bad configuration fails at creation instead of on the
            // first update check.
            if (_options == null)
            {
                throw new ArgumentNullException("options");
            }

            if (_options.LatestVersionProvider == null)
            {
                throw new ArgumentNullException("options.LatestVersionProvider");
            }

            if (_options.CurrentVersionProvider == null)
            {
                throw new ArgumentNullException("options.CurrentVersionProvider");
            }

            // Unknown is the enum default 0, so options whose ApplicationType was never set are
            // rejected here.
            if (_options.ApplicationType == ApplicationType.Unknown)
            {
                throw new ArgumentException("Invalid application type", "options.ApplicationType");
            }
        }

        #endregion
    }
}
