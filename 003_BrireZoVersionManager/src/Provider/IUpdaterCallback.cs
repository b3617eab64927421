namespace BrireZo.VersionManager.Provider
{
    /// <summary>
    /// Callback for the version update options
    /// </summary>
    public interface IUpdaterCallBack
    {
        /// <summary>
        /// New version available
        /// </summary>
        /// <param name="newVersion">New version code</param>
        /// <param name="isMandatory">Is installation mandatory</param>
        void OnNewUpdate(string newVersion, bool isMandatory);

        /// <summary>
        /// No new update available
        /// </summary>
        void OnNoUpdate();

        /// <summary>
        /// Error while getting the current version
        /// </summary>
        /// <param name="ex">Provider error</param>
        void OnError(VersionProviderException ex);


        /// <summary>
        /// Received the appcenter ley
        /// </summary>
        /// <param name="key">Appcenter key</param>
        void OnAppCenterKeyReceived(string key);
    }
}
