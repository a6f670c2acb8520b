using System;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Client.Authorization;
using Scout.Platform.Library;
using Scout.Platform.Metadata.ClientLimitations;

namespace Scout.Plugins.Core.Client.Capabilities
{
    /// <summary>
    /// Представляет способность клиента. Способность - это какая-либо возможность, которая зависит от возможностей сервера и от свойств клиента
    /// </summary>
    public sealed class CapabilityModel
    {
        /// <summary>
        /// Lazy with default thread safety, so only one instance is ever created even under
        /// concurrent first access.
        /// </summary>
        private static readonly Lazy<CapabilityModel> InstanceFactory = new Lazy<CapabilityModel>(() => new CapabilityModel());
        /// <summary>
        /// Replaced as a whole by reference and never mutated, so readers always see either the old
        /// state or the new one.
        /// </summary>
        private ModelState _state;

        private sealed class ModelState
        {
            public readonly TaskCompletionSource<PropertyContainer> Source;

            public ModelState(TaskCompletionSource<PropertyContainer> source)
            {
                Source = source;
            }
        }

        public static CapabilityModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        private CapabilityModel()
        {
            // Starts with an already completed empty container, so callers never wait before the
            // first update.
            var source = new TaskCompletionSource<PropertyContainer>();
            source.SetResult(new PropertyContainer());
            _state = new ModelState(source);

            // The singleton subscribes once and never unsubscribes, so it stays alive for the
            // whole process.
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequestedEvent;
        }

        /// <summary>
        /// Получение способностей
        /// </summary>
        /// <param name="capabilityType">Тип способности (соответствует типу плагина на сервере, обычно имя сборки)</param>
        /// <returns>Ответ содержит способностей этого типа</returns>
        public Task<PropertyContainer> GetCapabilitiesAsync(string capabilityType)
        {
            var source = new TaskCompletionSource<PropertyContainer>();
            // A null or empty type completes at once with null instead of a container.
            if (string.IsNullOrEmpty(capabilityType))
            {
                source.SetResult(null);
                return source.Task;
            }

            // Reads the state once so both checks below use the same snapshot even if an update
            // swaps it.
            var prev = _state;
            if (prev.Source.Task.IsCompleted)
            {
                source.SetResult(prev.Source.Task.Result.GetNestedProperties(capabilityType));
                return source.Task;
            }

            // While an update is pending, callers get a continuation that resolves after the
            // server answers.
            return prev.Source.Task.ContinueWith(x => x.Result.GetNestedProperties(capabilityType));
        }

        /// <summary>
        /// The client limits as loaded now, without waiting for an update in progress (null while one is).
        /// </summary>
        public ClientLimitationMetadataView GetCurrentClientLimitations()
        {
            var current = _state;
            if (!current.Source.Task.IsCompleted)
            {
                return null;
            }

            return new ClientLimitationMetadataView(current.Source.Task.Result.GetNestedProperties(ClientLimitationMetadataView.Key));
        }

        /// <summary>
        /// Переход к новой версии и загрузка свойств способностей с сервера
        /// </summary>
        /// <remarks>
        /// Асинхронная. Завершится после получения свойств способностей с сервера
        /// </remarks>
        public Task<PropertyContainer> UpdateSettingsAsync()
        {
            var source = new TaskCompletionSource<PropertyContainer>();
            var newState = new ModelState(source);

            var prev = _state;
            // Only the caller whose swap succeeds starts the load; a racing caller gets the task
            // of the state that won.
            var samePrev = Interlocked.CompareExchange(ref _state, newState, prev);
            if (ReferenceEquals(prev, samePrev))
            {
                Task.Factory.StartNew(() => UpdateSettings(newState));
                return source.Task;
            }

            return samePrev.Source.Task;
        }

        /// <summary>
        /// Переход к новой версии и загрузка свойств способностей с сервера
        /// </summary>
        /// <remarks>
        /// Синхронная. После выполнения метода, состояние способностей будет новым. Но выполняется на текущем потоке. Вызывать с осторожностью.
        /// </remarks>
        public Task<PropertyContainer> UpdateSettings()
        {
            var source = new TaskCompletionSource<PropertyContainer>();
            var newState = new ModelState(source);

            var prev = _state;
            // The swap result is ignored: if another thread replaced the state meanwhile, this
            // load fills a state that is no longer current.
            Interlocked.CompareExchange(ref _state, newState, prev);

            // Runs on the calling thread and blocks until the server answers or fails.
            UpdateSettings(newState);

            return source.Task;
        }

        private static void UpdateSettings(ModelState state)
        {
            // Never faults the task: a missing repository, null result or exception all complete
            // it with an empty container.
            try
            {
                var properties = GetRepository()?.GetCapabilities() ?? new PropertyContainer();
                // TrySetResult is used because the same state could otherwise be completed twice.
                state.Source.TrySetResult(properties);
            }
            catch (Exception)
            {
                state.Source.TrySetResult(new PropertyContainer());
            }
        }

        private static ICapabilityRepository GetRepository()
        {
            return Infrastructure.Repositories.RepositoryController.Instance.GetRepository<ICapabilityRepository>();
        }

        private void OnLogoutRequestedEvent(object sender, LogoutEventArgs e)
        {
            // On logout, capabilities are reset to an empty completed container so the next
            // session cannot see the previous one.
            var source = new TaskCompletionSource<PropertyContainer>();
            source.SetResult(new PropertyContainer());
            var newState = new ModelState(source);
            var prev = _state;
            Interlocked.CompareExchange(ref _state, newState, prev);
        }
    }
}
