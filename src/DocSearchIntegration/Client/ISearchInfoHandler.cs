using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.Client
{
    /// <summary>
    /// Handler for processing search results.
    /// </summary>
    public interface ISearchInfoHandler
    {
        /// <summary>
        /// Receives a search result passed on from the service callback.
        /// </summary>
        void HandleSearchInfo(SearchInfo searchInfo);

        /// <summary>
        /// Receives an update message passed on from the service callback.
        /// </summary>
        void HandleUpdateMessage(UpdateMessage message);
    }
}
