/*
 * Provides a single, lazily created shared instance that turns a location into address text by
 * calling the registered geocoding repository on a background task.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Geocoding;

namespace Scout.Plugins.Core.Client.Geocoding
{   
    public class GeocodingModel
    {
        /// <summary>
        /// Passing true makes Lazy initialization thread-safe, so concurrent first reads of
        /// Instance still create one model.
        /// </summary>
        private static readonly Lazy<GeocodingModel> InstanceFactory = new Lazy<GeocodingModel>(() => new GeocodingModel(), true);
        public static GeocodingModel Instance { get { return InstanceFactory.Value; } }

        static GeocodingModel()
        {
            
        }

        private GeocodingModel()
        {
            
        }

        #region Private Methods        

        private static IGeocodingRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<IGeocodingRepository>();
        }

        #endregion

        #region Public Methods

        public Task<GeocodingAddressTextResponse> RequestAddress(Location location)
        {         
            return Task.Factory.StartNew(() =>
            {
                // The repository is looked up on each request; if none is registered, or the call
                // throws and the exception is handed to ExceptionPolicy, the task yields a failed
                // response instead of faulting.
                var repository = GetRepository();
                if (repository == null)
                    return new GeocodingAddressTextResponse(false, null, null);
                try
                {
                    return repository.GetAddressText(new GeocodingRequest(location));
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return new GeocodingAddressTextResponse(false, null, null);
                }
            });
        }

        #endregion
    }
}
