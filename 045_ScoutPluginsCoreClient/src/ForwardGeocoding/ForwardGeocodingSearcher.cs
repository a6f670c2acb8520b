using System.Threading.Tasks;
using Scout.Platform.External.Nominatim;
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

                return NominatimGeocodingSearcher.FindPlaces(request);
            });
        }
    }
}
