/*
 * Contract for an object that is told when a location is required.
 */
namespace TransportTicketApp
{
    #region Handlers

    public interface ILocationRequiredHandler
    {
        #region Methods

        void OnLocationRequired();

        #endregion
    }

    #endregion
}
