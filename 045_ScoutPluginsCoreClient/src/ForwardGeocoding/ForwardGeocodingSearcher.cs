using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ForwardGeocoding;

namespace Scout.Plugins.Core.Client.ForwardGeocoding
{
    /// <summary>
    /// Classe d'accès au service de recherche des géocodes
    /// </summary>
    public static class ForwardGeocodingSearcher
    {
        /// <summary>
        /// Action de recherche des localisations en fonction de filtres
        /// </summary>
        /// <param name="request">Requête contenant les filtres de recherche</param>
        /// <returns>Liste des localisation remontées en fonction des filtres de la requête</returns>
        public static Task<ForwardGeocodingResponse> Search(ForwardGeocodingRequest request)
        {
            // The lookup runs on a worker thread; a null request yields a task whose result is
            // null and not an exception.
            return Task.Factory.StartNew(() =>
            {
                if (request == null)
                    return null;

                // The places come from the server's forward-geocoding service, which queries
                // OpenStreetMap (Nominatim); without the repository the result is null.
                var repository = RepositoryController.Instance?.GetRepository<IForwardGeofcodingRepository>();
                if (repository == null)
                    return null;

                try
                {
                    return repository.Search(request);
                }
                catch (Exception exception)
                {
                    // A failed exchange is returned as an error response so the caller shows it.
                    LogManager.DebugLog?.Error(exception);
                    return ForwardGeocodingResponse.FromError(ForwardGeocodingErrorCode.ConnectionFailure, exception.Message);
                }
            });
        }
    }
}
