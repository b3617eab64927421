/*
 * Declares two page contracts: one receives the raw value of a scanned barcode, the other exposes
 * a selected Workplace that can be read and replaced.
 */
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Pages
{
    #region Pages

    public interface IBarCodeCallback
    {
        #region Methods

        /// <summary>
        /// Barcode received
        /// </summary>
        /// <param name="rawValue"></param>
        void OnBarCodeReceived(string rawValue);

        #endregion
    }

    public interface ISelectWorkplace
    {
        #region Variables

        Workplace SelectedWorkplace { get; set; }

        #endregion
    }

    #endregion
}
