/*
 * A lazily created singleton that fetches terminal auto-update data and the recommended firmware
 * version from the terminal auto-update repository. Each request runs as its own task started with
 * Task.Factory.StartNew. Both requests share GetRepository and follow the same rule: if the
 * controller or repository is missing, the result is null. If the repository throws, the exception
 * goes to ExceptionPolicy when it exists and the result is also null, so callers must check the
 * task result for null.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Terminals.AutoUpdate;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;

namespace Scout.Plugins.Core.Client.AutoUpdate
{
    public class AutoUpdateModel
    {
        /// <summary>
        /// Lazy uses its default thread-safe mode, so concurrent first reads of Instance still
        /// build only one model.
        /// </summary>
        private static readonly Lazy<AutoUpdateModel> SingleInstance = new Lazy<AutoUpdateModel>(() => new AutoUpdateModel());

        private AutoUpdateModel()
        {
        }

        public static AutoUpdateModel Instance
        {
            get { return SingleInstance.Value; }
        }

        public Task<TerminalAutoUpdatesDto> RequestTerminalAutoUpdates()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return GetRepository()?.GetAllTerminalAutoUpdates();
                }
                catch (Exception e)
                {
                    // If ExceptionPolicy.Instance is null, the exception is dropped unrecorded and
                    // the task still completes with null.
                    ExceptionPolicy.Instance?.HandleException(e);
                    return null;
                }
            });
        }

        public Task<FirmwareDto> RequestRecommendedFirmwareVersion()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return GetRepository()?.GetRecommendedVersion();
                }
                catch (Exception e)
                {
                    ExceptionPolicy.Instance?.HandleException(e);
                    return null;
                }
            });
        }

        private static ITerminalAutoUpdateRepository GetRepository()
        {
            return RepositoryController.Instance?.GetRepository<ITerminalAutoUpdateRepository>();
        }
    }
}
