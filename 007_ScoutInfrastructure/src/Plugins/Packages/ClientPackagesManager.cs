/*
 * Manages plugin packages on the client side. Preinstalled packages are handed in directly;
 * extension packages are downloaded from a package repository, loaded from assembly data and
 * turned into IPlugin instances. UpdatePackages compares the requested extension package ids with
 * what is loaded, unloads the surplus, downloads and loads what is missing, and then replaces
 * _loadedExtensions with a newly built map. One manager-wide plugin state is kept in
 * CurrentPluginState and copied into every package container. PlugPlugins, UnplugPlugins,
 * StartPlugins and StopPlugins move the plugins of preinstalled and loaded packages toward a new
 * state, and newly loaded plugins are brought to the current state. Every method that changes
 * plugins serializes on _pluginsLocker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Plugins.Packages
{
    /// <summary>
    /// Менеджер пакетов на клиентской стороне
    /// </summary>
    public sealed class ClientPackagesManager
    {
        #region Поля

        /// <summary>
        /// Lifecycle states, in the order plugins pass through them. Unplugged is the zero value,
        /// so CurrentPluginState starts as Unplugged until one of the Plug/Start methods changes
        /// it.
        /// </summary>
        private enum PluginState : byte
        {
            Unplugged,
            Stopped,
            Started,
        }

        /// <summary>
        /// Per-package record of the package id, the loaded Package and the state its plugins were
        /// last driven to. UnloadPackage reads that state to decide whether Stop and UnPlug are
        /// needed.
        /// </summary>
        private class PackageContainer
        {
            public ScoutId PackageId { get; set; }
            public Package Package { get; set; }
            public PluginState PluginState { get; set; }

            /// <summary>
            /// UpdatePackages and AddPreinstalledPackages work on clones like this one. The clone
            /// gets a cloned PackageInfo but the same plugin objects, so plugin calls made through
            /// a clone reach the live plugins.
            /// </summary>
            public PackageContainer Clone()
            {
                return new PackageContainer
                    {
                        PackageId = this.PackageId,
                        Package = this.Package != null ? this.Package.Clone() : null,
                        PluginState = this.PluginState,
                    };
            }
        }

        /// <summary>
        /// Value pair of a plugin and its package's recorded state. GetCurrentPlugins builds these
        /// as a flat snapshot, so the state stays fixed for the duration of one Plug/Start/Stop
        /// pass.
        /// </summary>
        private struct PluginContainer
        {
            public IPlugin Plugin { get; set; }
            public PluginState PluginState { get; set; }

            /// <summary>
            /// Chaining to this() zero-initializes the struct, which lets the constructor assign
            /// its auto-properties.
            /// </summary>
            public PluginContainer(IPlugin plugin, PluginState pluginState)
                : this()
            {
                // Each container holds the state of the package the plugin came from, not a state
                // of its own.
                this.Plugin = plugin;
                this.PluginState = pluginState;
            }
        }

        /// <summary>
        /// Ссылки на встроенные пакеты
        /// </summary>
        private Dictionary<ScoutId, PackageContainer> _preinstalledPackages;

        /// <summary>
        /// Ссылки на подгруженные пакеты для каждого расширения
        /// </summary>
        private Dictionary<ScoutId, PackageContainer[]> _loadedExtensions;

        /// <summary>
        /// Набор id пакетов, которые должны обрабатываться как preinstalled, не смотря на то, что в коллекции _preinstalledPackages их нет
        /// </summary>
        private readonly List<ScoutId> _externalPackages;

        /// <summary>
        /// Репозиторий пакетов
        /// </summary>
        private readonly IPackageRepository _packageRepository;

        /// <summary>
        /// Id приложения
        /// </summary>
        private readonly Guid _applicationId;

        /// <summary>
        /// Локер для синхронизации взаимодействия с плагинами: Plug, Unplug, Start, Stop
        /// </summary>
        private readonly object _pluginsLocker;

        /// <summary>
        /// Состояние плагов, которое будет установлено при подгрузке расширения/плагина
        /// </summary>
        private PluginState CurrentPluginState { get; set; }

        #endregion

        #region Конструкторы и инициализация

        /// <summary>
        /// Конструктор
        /// </summary>
        public ClientPackagesManager(Guid applicationid, IPackageRepository packageRepository,
            IList<Package> preinstalledPackages = null)
        {
            // A null packageRepository is allowed; GetRepository then falls back to the global
            // repository controller on each download.
            _applicationId = applicationid;
            _packageRepository = packageRepository;
            _externalPackages = new List<ScoutId>();

            _preinstalledPackages = new Dictionary<ScoutId, PackageContainer>();
            _loadedExtensions = new Dictionary<ScoutId, PackageContainer[]>();
            // The locker must exist before AddPreinstalledPackages runs, because that method locks
            // on it.
            _pluginsLocker = new object();

            // At this point CurrentPluginState is still Unplugged, so constructor-supplied
            // preinstalled packages are recorded as Unplugged and none of their plugins are
            // plugged. A later PlugPlugins or StartPlugins call brings them up.
            AddPreinstalledPackages(preinstalledPackages);
        }

        #endregion

        /// <summary>
        /// Обновление подгруженных пакетов: они будут загружены, если не были загружены ранее, удалены, если их больше нет в списке
        /// </summary>
        /// <param name="extensionsForInstall">Расширения и их пакеты для установки</param>
        public Task UpdatePackages(IList<ExtensionPackagesInfo> extensionsForInstall)
        {
            // The work runs as a background task, and the returned Task lets the caller wait for
            // it. The whole diff-and-load runs under _pluginsLocker, so it cannot interleave with
            // state changes or other updates.
            return Task.Factory.StartNew(
                () =>
                    {
                        // A null list changes nothing. An empty list is different: no extension
                        // gets marked as requested, so the full-unload pass below removes every
                        // loaded extension.
                        if (extensionsForInstall == null)
                            return;
                        lock (_pluginsLocker)
                        {
                            //--- Собираем информацию о том, что сейчас подгружено
                            var currentExtensions = new Dictionary<ScoutId, Dictionary<ScoutId, PackageContainer>>();
                            // Подгруженные расшоирения и их пакеты
                            foreach (var loadedExtension in _loadedExtensions)
                            {
                                var currentPackages = new Dictionary<ScoutId, PackageContainer>();
                                // The working copy is built from clones, and null containers are
                                // dropped. _loadedExtensions is only replaced at the end, so it
                                // keeps describing the old set while this runs.
                                foreach (PackageContainer packageContainer in loadedExtension.Value)
                                {
                                    if (packageContainer != null)
                                        currentPackages[packageContainer.PackageId] = packageContainer.Clone();
                                }
                                // Duplicate package ids within one loaded extension collapse to a
                                // single entry here, and the last one wins.
                                currentExtensions[loadedExtension.Key] = currentPackages;
                            }

                            //--- Выясняем, какие пакеты нужно установить и какие удалить
                            // all of this guys must be loaded
                            // порядок рассширений может отличаться из-за приоритетов их пакетов
                            var extensionsForLoad = new List<ExtensionPackagesInfo>(extensionsForInstall.Count);
                            // Расширения, пакеты которых будут удалены
                            var extensionsForUnload = new Dictionary<ScoutId, ScoutId[]>(_loadedExtensions.Count);
                            // Despite the name, this set holds extension ids. It records which
                            // extensions were requested with a non-empty package list, so they are
                            // excluded from the full unload below.
                            var packagesIdsForInstallSet = new HashSet<ScoutId>();

                            #region Выясняем, какие пакеты нужно установить/удалить/обновить

                            // Определяем пакеты для установки
                            foreach (ExtensionPackagesInfo extensionInfo in extensionsForInstall)
                            {
                                // Significant preinstalled packages can be ignored, because they must be loaded from assemblies
                                // Значимым встроенным пакетам в расширении не нужно загружать пакеты, будем использовать локальные
                                if (extensionInfo == null || extensionInfo.PackagesIds == null
                                    || extensionInfo.PackagesIds.Length == 0
                                    || _preinstalledPackages.ContainsKey(extensionInfo.ExtensionId))
                                    continue;

                                // The extension is marked even when all its packages are already
                                // loaded, which keeps it out of the full-unload pass. Skipped
                                // entries are never marked: a null entry, an empty id array, or an
                                // id that is a preinstalled package. So a loaded extension
                                // requested with an empty array is unloaded completely.
                                packagesIdsForInstallSet.Add(extensionInfo.ExtensionId);

                                // Сравниваем текущие пакеты с тем, что нужно подгрузить
                                Dictionary<ScoutId, PackageContainer> currentExtension;
                                // Example: loaded packages {A, B} and requested {B, C}. The loop
                                // below adds C to this list and puts A into the extension's unload
                                // array, while B is left as it is.
                                var packagesIdsForInstall = new List<ScoutId>(extensionInfo.PackagesIds.Length);
                                // For an extension that is already loaded, the requested ids are
                                // compared with the loaded ones in both directions.
                                if (currentExtensions.TryGetValue(extensionInfo.ExtensionId, out currentExtension) &&
                                    currentExtension != null)
                                {
                                    // пакеты расширения загружены

                                    // определяем, какие из этих пакетов нужно подгрузить, а какие выгрузить
                                    var packagesIdsForUnload = new List<ScoutId>(currentExtension.Count);
                                    // The set makes the second loop a constant-time membership
                                    // test instead of a search through the PackagesIds array.
                                    var requiredPackagesSet = new HashSet<ScoutId>();
                                    foreach (ScoutId requiredId in extensionInfo.PackagesIds)
                                    {
                                        requiredPackagesSet.Add(requiredId);
                                        if (!currentExtension.ContainsKey(requiredId))
                                        {
                                            // есть пакет, который нужно подгрузить
                                            packagesIdsForInstall.Add(requiredId);
                                        }
                                    }

                                    foreach (var loadedPackage in currentExtension)
                                    {
                                        if (!requiredPackagesSet.Contains(loadedPackage.Key))
                                        {
                                            // есть пакет, который нужно удалить
                                            packagesIdsForUnload.Add(loadedPackage.Key);
                                        }
                                    }

                                    // An unload entry is only recorded when it has something in
                                    // it. Every array in extensionsForUnload is therefore
                                    // non-empty, which the unload loop relies on.
                                    if (packagesIdsForUnload.Count > 0)
                                        extensionsForUnload[extensionInfo.ExtensionId] = packagesIdsForUnload.ToArray();
                                }
                                else
                                {
                                    // пакетов расширения не загружены
                                    foreach (ScoutId packageId in extensionInfo.PackagesIds)
                                    {
                                        // Nothing is loaded yet for this extension, so every
                                        // requested id is queued. A duplicate id is queued twice,
                                        // and the later load overwrites the earlier one.
                                        packagesIdsForInstall.Add(packageId);
                                    }
                                }

                                // An extension with nothing new to install gets no load entry,
                                // although it may still have packages queued for unloading.
                                if (packagesIdsForInstall.Count > 0)
                                    extensionsForLoad.Add(new ExtensionPackagesInfo
                                        {
                                            ExtensionId = extensionInfo.ExtensionId,
                                            PackagesIds = packagesIdsForInstall.ToArray()
                                        });
                            }

                            // Определяем расширения, все пакеты которых нужно удалить
                            foreach (var currentExtensionIdPackages in currentExtensions)
                            {
                                // если помечено, что все пакеты нужно удалить
                                if (!extensionsForUnload.ContainsKey(currentExtensionIdPackages.Key) &&
                                    !packagesIdsForInstallSet.Contains(currentExtensionIdPackages.Key))
                                {
                                    // This pass covers extensions that are loaded but were not
                                    // marked as requested: every package they have is unloaded.
                                    // Extensions that already have a partial unload entry from the
                                    // first pass are skipped, so their computed list is not
                                    // overwritten.
                                    var packagesIdsForUnload = new List<ScoutId>(currentExtensionIdPackages.Value.Count);
                                    foreach (var packageContainer in currentExtensionIdPackages.Value)
                                        packagesIdsForUnload.Add(packageContainer.Key);
                                    extensionsForUnload[currentExtensionIdPackages.Key] = packagesIdsForUnload.ToArray();
                                }
                            }
                            #endregion


                            // All unloading finishes before any loading starts, so a package being
                            // replaced is stopped and unplugged before anything new is plugged.
                            foreach (var extensionIdPackagesIds in extensionsForUnload)
                            {
                                // гарантированно не null, так как формируем только в случае достаточного количества пакетов
                                var extensionId = extensionIdPackagesIds.Key;
                                var packagesIds = extensionIdPackagesIds.Value;

                                Dictionary<ScoutId, PackageContainer> currentPackages;
                                if (packagesIds != null && packagesIds.Length > 0 &&
                                    currentExtensions.TryGetValue(extensionIdPackagesIds.Key, out currentPackages) &&
                                    currentPackages != null)
                                {
                                    foreach (var packageId in packagesIds)
                                    {
                                        PackageContainer packageContainer;
                                        if (currentPackages.TryGetValue(packageId, out packageContainer)
                                            && packageContainer != null)
                                        {
                                            // The container's recorded state decides the work.
                                            // Started plugins get Stop then UnPlug, Stopped
                                            // plugins get only UnPlug, and Unplugged plugins get
                                            // no calls.
                                            UnloadPackage(packageContainer.Package, packageContainer.PluginState);
                                            // The package is removed from the working copy, so it
                                            // is absent from the rebuilt _loadedExtensions.
                                            currentPackages.Remove(packageId);
                                        }
                                    }

                                    // Once every package of an extension is unloaded, the
                                    // extension is removed from the working copy and disappears
                                    // from the new map.
                                    if (currentPackages.Count == 0)
                                    {
                                        // удалили все пакеты расширения
                                        currentExtensions.Remove(extensionId);
                                    }
                                }
                            }

                            // Сохраняем текущее состояние плагов до загрузки, чтобы понять, в каком состоянии их подгружать
                            var currentPluginState = CurrentPluginState;

                            // Загружаем отсутствующие пакеты
                            ReorderExtensions(extensionsForLoad);
                            // New plugins are brought to the state captured just above. Because
                            // the lock is held, StartPlugins and StopPlugins cannot change that
                            // state during loading. The list is reordered first, so the two
                            // hard-coded extensions load in a fixed relative order.
                            foreach (var extensionPackagesIds in extensionsForLoad)
                            {
                                if (extensionPackagesIds != null && extensionPackagesIds.PackagesIds != null
                                    && extensionPackagesIds.PackagesIds.Length > 0)
                                {
                                    Dictionary<ScoutId, PackageContainer> packageContainers;
                                    // A newly seen extension gets a fresh dictionary. For a
                                    // partially loaded extension, the new packages are added next
                                    // to the ones it keeps.
                                    if (!currentExtensions.TryGetValue(extensionPackagesIds.ExtensionId, out packageContainers))
                                    {
                                        packageContainers = new Dictionary<ScoutId, PackageContainer>();
                                        currentExtensions[extensionPackagesIds.ExtensionId] = packageContainers;
                                    }

                                    foreach (ScoutId packageId in extensionPackagesIds.PackagesIds)
                                    {
                                        // A failed or empty download yields null and the package
                                        // is skipped. If every download for a new extension fails,
                                        // its empty dictionary still ends up as an empty array in
                                        // the new map.
                                        PackageDto package = DownloadPackage(extensionPackagesIds.ExtensionId, packageId);
                                        if (package != null)
                                        {
                                            // Loading also plugs the package's plugins, and starts
                                            // them too when the captured state is Started.
                                            PackageContainer packageContainer = LoadPackage(package, currentPluginState);
                                            // The key is the PackageId from the downloaded data,
                                            // not the requested id, so a response carrying a
                                            // different id is stored under that id.
                                            if (packageContainer != null && packageContainer.Package != null)
                                                packageContainers[packageContainer.PackageId] = packageContainer;
                                        }
                                    }
                                }
                            }

                            // Сохраняем текущее состояние пакетов
                            var loadedExtensions = new Dictionary<ScoutId, PackageContainer[]>();
                            // Null containers are dropped while the dictionaries are flattened
                            // into the array-based shape of _loadedExtensions.
                            foreach (var packageContainers in currentExtensions)
                            {
                                if (packageContainers.Value != null)
                                {
                                    var loadedPackageContainers = new List<PackageContainer>(packageContainers.Value.Count);
                                    foreach (var loadedPackageContainer in packageContainers.Value)
                                    {
                                        if (loadedPackageContainer.Value != null)
                                            loadedPackageContainers.Add(loadedPackageContainer.Value);
                                    }
                                    loadedExtensions[packageContainers.Key] = loadedPackageContainers.ToArray();
                                }
                            }
                            // The new map is published with one reference assignment. Readers that
                            // copy _loadedExtensions to a local first, such as GetCurrentPlugins
                            // and SetPluginState, see either the old map or the new one as a
                            // whole.
                            _loadedExtensions = loadedExtensions;
                        }
                    });
        }

        /// <summary>
        /// Swaps two hard-coded extensions only when both are present and the one with defaultExtId
        /// comes first. The effect is that the scoutBusinessExtId extension is loaded first.
        /// Example: [X, default, Y, business] becomes [X, business, Y, default]. Any other list,
        /// including one with only one of the two, is left unchanged.
        /// </summary>
        private void ReorderExtensions(List<ExtensionPackagesInfo> extensions)
        {
            // A null list is returned as it is; all other entries keep their positions.
            if (extensions == null)
                return;

            const string defaultExtId = "4a696610-46ee-f263-5354-afe21d4860c9";
            const string scoutBusinessExtId = "9e50f5cf-6007-3641-5dfa-54a80a62e8e5";
            // по хардкоду меняем местами два рассширения, если одного из них
            // нет в списке - результат будет такой же, так как установка произойдет успешно
            var defaultInfo = extensions.FirstOrDefault(x => x != null && x.ExtensionId.Id == new Guid(defaultExtId));
            // The list built by UpdatePackages holds no null entries, so an id that is not found
            // gives a null info and an index of -1.
            var defaultExtInd = extensions.IndexOf(defaultInfo);

            var scoutBusinessInfo =
                extensions.FirstOrDefault(x => x != null && x.ExtensionId.Id == new Guid(scoutBusinessExtId));
            var scoutBusinessInd = extensions.IndexOf(scoutBusinessInfo);

            // Without both indexes there is nothing to swap.
            if (defaultExtInd < 0 || scoutBusinessInd < 0)
                return;

            // Only this ordering is swapped. If the scoutBusinessExtId extension is already first,
            // the list stays as it is.
            if (defaultExtInd < scoutBusinessInd)
            {
                var oldInfo = extensions[defaultExtInd];
                extensions[defaultExtInd] = extensions[scoutBusinessInd];
                extensions[scoutBusinessInd] = oldInfo;
            }
        }

        /// <summary>
        /// Скачивание пакета с удалённого сервера
        /// </summary>
        /// <param name="extensionId">Id расширения, к которому относится скачиваемый пакет</param>
        /// <param name="packageId">Id пакета, который нужно скачать</param>
        /// <returns>Скачанный пакет</returns>
        private PackageDto DownloadPackage(ScoutId extensionId, ScoutId packageId)
        {
            // Without a repository the package is treated as unavailable, and the caller skips it.
            IPackageRepository packageRepository = GetRepository();
            if (packageRepository == null)
                return null;

            try
            {
                // The request carries the application id along with the extension and package ids.
                // Any exception is logged as a warning and turned into null, so one failing
                // download does not stop the others.
                return packageRepository.GetPackage(new ApplicationPackageRequest(_applicationId, extensionId, packageId));
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.WarningException(ex);
                return null;
            }
        }

        /// <summary>
        /// Загрузка пакета
        /// </summary>
        /// <param name="packageDto">Подгружаемый пакета</param>
        /// <param name="pluginState">Состояние, в котором нужно подгрузить плагин</param>
        /// <returns>Кэш с данными о подгруженном пакете: время ответа на запрос на скачку пакета, содержимое пакета и временное внутреннее состояние пакета</returns>
        private static PackageContainer LoadPackage(PackageDto packageDto, PluginState pluginState)
        {
            // Assemblies are all loaded first and plugins are created afterwards. A plugin class
            // is therefore only looked for in an assembly that actually loaded.
            if (packageDto == null)
                return null;

            // Null assembly or plugin-name arrays are treated as empty, so a package without
            // assemblies still produces a container with no plugins.
            var assemblyDtos = packageDto.Assemblies ?? new AssemblyDto[0];
            var assemblies = new List<PackageAssemblyInfo>(assemblyDtos.Length);
            var plugins = new List<IPlugin>();
            var assemblyPlugins = new Dictionary<Assembly, string[]>();

            foreach (AssemblyDto assemblyDto in assemblyDtos)
            {
                if (assemblyDto == null)
                    continue;

                PackageAssemblyInfo assemblyInfo;
                // A failed assembly is left out of both the info list and the plugin lookup, while
                // the other assemblies in the package still load.
                var assembly = LoadAssembly(assemblyDto, out assemblyInfo);
                if (assembly != null && assemblyInfo != null)
                {
                    // The dictionary is keyed by Assembly. If two entries resolve to the same
                    // assembly, the later entry's class names replace the earlier ones, but both
                    // infos stay in the list.
                    assemblyPlugins[assembly] = assemblyInfo.PluginClassNames ?? new string[0];
                    assemblies.Add(assemblyInfo);
                }
            }

            foreach (var assemblyPluginsNamesPair in assemblyPlugins)
            {
                foreach (string pluginClassName in assemblyPluginsNamesPair.Value)
                {
                    // Blank class names are skipped instead of being passed to CreateInstance.
                    if (string.IsNullOrWhiteSpace(pluginClassName))
                        continue;

                    // Each plugin is brought to pluginState as it is created. A plugin that cannot
                    // be created is dropped, while one whose Plug or Start threw is still kept.
                    IPlugin plugin = LoadPlugin(assemblyPluginsNamesPair.Key, pluginClassName, pluginState);
                    if (plugin != null)
                        plugins.Add(plugin);
                }
            }

            // The Package is built from the DTO metadata plus only the assemblies and plugins that
            // loaded. IsFreeClientPackage is not set, so it stays false for downloaded packages.
            var loadedPackage = new Package(
                new PackageInfo
                    {
                        Assemblies = assemblies.ToArray(),
                        Description = packageDto.Description,
                        PackageId = packageDto.PackageId,
                        Name = packageDto.Name,
                        TargetApplication = packageDto.TargetApplication,
                        Title = packageDto.Title,
                    },
                plugins.ToArray());

            // The container records pluginState, so a later unload knows how far these plugins
            // were brought up.
            return new PackageContainer
                {
                    PackageId = packageDto.PackageId,
                    Package = loadedPackage,
                    PluginState = pluginState,
                };
        }

        private static Assembly LoadAssembly(AssemblyDto assemblyDto, out PackageAssemblyInfo assemblyInfo)
        {
            // Both outputs are null here, and LoadPackage checks both.
            if (assemblyDto == null)
            {
                assemblyInfo = null;
                return null;
            }

            // The info is filled from the DTO before any loading, so it is non-null even if
            // loading fails. A null class-name array becomes an empty one.
            assemblyInfo = new PackageAssemblyInfo
                {
                    Name = assemblyDto.Name,
                    PluginClassNames = assemblyDto.PluginClassNames ?? new string[0],
                    FullName = assemblyDto.FullName,
                };

            // If the assembly controller already resolves this full name, that assembly is reused
            // and the DTO's File is never loaded.
            var assembly = AssemblyController.Instance.ResolveAssembly(assemblyDto.FullName);
            if (assembly != null)
                return assembly;

            try
            {
                // The loaded assembly is registered with the controller, so a later package naming
                // the same FullName resolves to it at the lookup above. A load failure is logged
                // as a warning and yields null.
                var loadedAssembly = Assembly.Load(assemblyDto.File);
                if (loadedAssembly != null)
                    AssemblyController.Instance.RegisterAssembly(loadedAssembly);
                return loadedAssembly;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.WarningException(ex);
                return null;
            }
        }

        /// <summary>
        /// The plugin is created by type name and then brought to the requested state.
        /// </summary>
        private static IPlugin LoadPlugin(Assembly assembly, string pluginClassName, PluginState pluginState)
        {
            if (assembly == null || string.IsNullOrWhiteSpace(pluginClassName))
                return null;

            try
            {
                // CreateInstance returns null for a type name it cannot find, and the cast gives
                // null for a type that does not implement IPlugin. Both cases return null without
                // an exception.
                var plugin = assembly.CreateInstance(pluginClassName) as IPlugin;
                // The result of TryStartPlugin is ignored, so a plugin whose Plug or Start threw
                // is still returned and added to the package.
                if (plugin != null)
                    TryStartPlugin(plugin, pluginState);
                return plugin;
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.WarningException(ex);
                return null;
            }
        }

        private static void UnloadPackage(Package package, PluginState pluginState)
        {
            if (package == null)
                return;

            // Each plugin is torn down according to the package's recorded state. A failure in one
            // plugin does not stop the others.
            var packagePlugins = package.Plugins ?? new IPlugin[0];
            foreach (var packagePlugin in packagePlugins)
            {
                if (packagePlugin != null)
                    UnloadPlugin(packagePlugin, pluginState);
            }
        }

        /// <summary>
        /// Unplugged means no calls. Stopped means Plug only. Started means Plug and then Start. It
        /// returns true only when every required call succeeded.
        /// </summary>
        private static bool TryStartPlugin(IPlugin plugin, PluginState pluginState)
        {
            if (plugin == null)
                return false;

            if (pluginState == PluginState.Unplugged)
                return false;

            try
            {
                // When Plug throws, the exception is logged and Start is never attempted.
                plugin.Plug();
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.WarningException(ex);
                return false;
            }

            if (pluginState == PluginState.Started)
            {
                try
                {
                    plugin.Start();
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.WarningException(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reverses TryStartPlugin: Stop first if the plugin was Started, then UnPlug if it was
        /// Stopped or Started.
        /// </summary>
        private static void UnloadPlugin(IPlugin plugin, PluginState pluginState)
        {
            if (plugin == null)
                return;


            if (pluginState == PluginState.Unplugged)
                return;


            if (pluginState == PluginState.Started)
            {
                try
                {
                    plugin.Stop();
                }
                catch (Exception ex)
                {
                    // A failing Stop is logged but does not stop the UnPlug below, so the plugin
                    // is still asked to unplug.
                    LogManager.ExceptionLog.WarningException(ex);
                }                
            }


            try
            {
                plugin.UnPlug();
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.WarningException(ex);
            }
        }

        /// <summary>
        /// Добавление встроенных пакетов в менеджер
        /// </summary>
        public void AddPreinstalledPackages(IList<Package> packages)
        {
            // A null list leaves the preinstalled set unchanged. A non-empty list is merged into
            // it.
            if (packages == null)
                return;

            // The lock orders this against UpdatePackages, which reads _preinstalledPackages to
            // decide which extensions to skip.
            lock (_pluginsLocker)
            {
                // Copy-on-write: a new dictionary is filled with clones of the existing entries
                // plus the new packages, and then swapped in.
                var oldPackages = _preinstalledPackages;
                var preinstalledPackages = new Dictionary<ScoutId, PackageContainer>();
                if (oldPackages != null)
                {
                    foreach (var oldPackage in oldPackages)
                    {
                        // Clones keep their container's recorded state, so existing preinstalled
                        // plugins keep the state they already had.
                        preinstalledPackages[oldPackage.Key] = oldPackage.Value != null
                                                                   ? oldPackage.Value.Clone() : null;
                    }
                }
                foreach (Package package in packages)
                {
                    if (package != null && package.PackageInfo != null)
                    {
                        // New preinstalled packages take the manager's current state, so ones
                        // added after StartPlugins come up started.
                        var packageContainer = new PackageContainer
                            {
                                Package = package, PackageId = package.PackageInfo.PackageId, PluginState = CurrentPluginState,
                            };

                        foreach (var plugin in package.Plugins ?? new IPlugin[0])
                        {
                            if (plugin != null)
                                TryStartPlugin(plugin, packageContainer.PluginState);
                        }

                        // A later package with the same PackageId replaces the earlier entry in
                        // the new dictionary.
                        preinstalledPackages[packageContainer.PackageId] = packageContainer;
                    }
                }
                _preinstalledPackages = preinstalledPackages;
            }
            
        }

        /// <summary>
        /// Регистрация пакета, требующего обработки так же, как ранее добавленные пакеты при инициализации
        /// </summary>
        public void RegisterExternalPackage(ScoutId packageId)
        {
            // Ids are appended without taking the lock, and a repeated id is added again.
            _externalPackages.Add(packageId);
        }

        #region Plugins state

        /// <summary>
        /// Flattens the plugins of preinstalled packages and then of loaded extensions into one
        /// snapshot list. Callers can iterate it and then change the containers' states through
        /// SetPluginState.
        /// </summary>
        private IList<PluginContainer> GetCurrentPlugins()
        {
            var currentPlugins = new List<PluginContainer>();
            if (_preinstalledPackages != null)
            {
                // add preinstalled plugins
                foreach (var preinstalledPackagePair in _preinstalledPackages)
                {
                    if (preinstalledPackagePair.Value != null)
                    {
                        var package = preinstalledPackagePair.Value.Package;
                        if (package != null)
                        {
                            foreach (var plugin in package.Plugins ?? new IPlugin[0])
                            {
                                if (plugin != null)
                                    currentPlugins.Add(new PluginContainer(plugin, preinstalledPackagePair.Value.PluginState));
                            }
                        }
                    }
                }
            }
            // _loadedExtensions is copied to a local, so the loop keeps working on one map even if
            // the field is replaced.
            var loadedExtensions = _loadedExtensions;
            if (loadedExtensions != null)
            {
                foreach (var extensionLoadedPackages in loadedExtensions)
                {
                    foreach (PackageContainer loadedPackageContainer in extensionLoadedPackages.Value)
                    {
                        if (loadedPackageContainer != null)
                        {
                            var loadedPackage = loadedPackageContainer.Package;
                            if (loadedPackage != null)
                            {
                                foreach (var plugin in loadedPackage.Plugins ?? new IPlugin[0])
                                {
                                    if (plugin != null)
                                        currentPlugins.Add(new PluginContainer(plugin, loadedPackageContainer.PluginState));
                                }
                            }
                        }
                    }
                }
                
            }
            // Null packages, containers and plugins have been skipped, so every entry in the list
            // has a plugin.
            return currentPlugins;
        }

        /// <summary>
        /// Установка состояни плагов у всех плагов приложения
        /// </summary>
        /// <param name="pluginState">Состояние, которое нужно установить</param>
        private void SetPluginState(PluginState pluginState)
        {
            // The state is written into the shared container objects in place, which is how later
            // unloads know what state each plugin is in.
            if (_preinstalledPackages != null)
            {
                foreach (var preinstalledPackagePair in _preinstalledPackages)
                {
                    if (preinstalledPackagePair.Value != null)
                        preinstalledPackagePair.Value.PluginState = pluginState;
                }
            }
            var loadedExtensions = _loadedExtensions;
            if (loadedExtensions != null)
            {
                foreach (var extensionLoadedPackages in loadedExtensions)
                {
                    foreach (var loadedPackageContainer in extensionLoadedPackages.Value)
                    {
                        if (loadedPackageContainer != null)
                            loadedPackageContainer.PluginState = pluginState;
                    }
                }
            }

            // Updating CurrentPluginState makes later UpdatePackages and AddPreinstalledPackages
            // calls bring new plugins to this same state.
            CurrentPluginState = pluginState;
        }

        /// <summary>
        /// VSTF Plugins only
        /// </summary>
        public void PlugPlugins()
        {
            // документации недостаточно для лучшего понимания назначения метода Plug

            lock (_pluginsLocker)
            {
                // Only plugins recorded as Unplugged receive Plug; plugins already Stopped or
                // Started get no call. Afterwards every container is recorded as Stopped.
                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    if (pluginContainer.PluginState == PluginState.Unplugged && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.Plug();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }

                SetPluginState(PluginState.Stopped);
            }
        }

        /// <summary>
        /// VSTF Plugins only
        /// </summary>
        public void UnplugPlugins()
        {
            // документации недостаточно для лучшего понимания назначения метода Unplug
            lock (_pluginsLocker)
            {
                // First pass: only Started plugins are stopped, so that Stop always comes before
                // UnPlug, in the same order as UnloadPlugin.
                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    if (pluginContainer.PluginState == PluginState.Started && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.Stop();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }

                // The second snapshot still shows the states from before this call, so plugins
                // stopped in the first pass are also unplugged here. Plugins already Unplugged are
                // skipped.
                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    if (pluginContainer.PluginState != PluginState.Unplugged && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.UnPlug();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }
                
                // Recording Unplugged makes later loads skip Plug entirely until the next
                // PlugPlugins or StartPlugins call.
                SetPluginState(PluginState.Unplugged);
            }
        }

        public void StartPlugins()
        {
            lock (_pluginsLocker)
            {
                // Unplugged plugins are plugged first, because Start follows Plug in the
                // lifecycle.
                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    if (pluginContainer.PluginState == PluginState.Unplugged && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.Plug();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }

                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    // The snapshot still holds the states from before this call. Plugins just
                    // plugged in the first pass (recorded Unplugged) are therefore started too,
                    // while Stopped ones receive only Start.
                    if (pluginContainer.PluginState != PluginState.Started && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.Start();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }

                // Recording Started makes plugins loaded afterwards get both Plug and Start.
                SetPluginState(PluginState.Started);
            }
        }

        public void StopPlugins()
        {
            // документации недостаточно для лучшего понимания назначения метода Stop
            lock (_pluginsLocker)
            {
                // Only Started plugins receive Stop, and one failure is logged without stopping
                // the rest.
                foreach (var pluginContainer in GetCurrentPlugins())
                {
                    if (pluginContainer.PluginState == PluginState.Started && pluginContainer.Plugin != null)
                    {
                        try
                        {
                            pluginContainer.Plugin.Stop();
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.WarningException(ex);
                        }
                    }
                }

                SetPluginState(PluginState.Stopped);
            }
        }

        #endregion

        #region Extensions and packages loading

        public Task<ExtensionPackagesInfo[]> GetAvailablePackages()
        {
            // The query runs as a background task. With no repository, or if the query throws
            // (logged as an error), the task's result is null, so callers must handle a null
            // array.
            return Task.Factory.StartNew(() =>
                {
                    var packageRepository = GetRepository();
                    if (packageRepository == null)
                        return null;

                    try
                    {
                        // A null collection from the repository is replaced by an empty
                        // collection, and its ExtensionPackagesInfos is returned.
                        return (packageRepository.GetClientExtensionInfos() ?? new ExtensionPackagesInfoCollection())
                            .ExtensionPackagesInfos;
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                        return null;
                    }
                });
        }

        /// <summary>
        /// Lists the PackageInfo of every package in _loadedExtensions. Preinstalled packages are
        /// not included.
        /// </summary>
        public List<PackageInfo> GetInstalledPackages()
        {
            var installedPackages = new List<PackageInfo>();
            foreach (var extensionPackages in _loadedExtensions)
            {
                foreach (var package in extensionPackages.Value)
                {
                    installedPackages.Add(package.Package.PackageInfo);
                }
            }

            return installedPackages;
        }

		private IPackageRepository GetRepository()
		{
			// The injected repository is used when present. Otherwise the repository is looked up
			// from the global controller on every call.
			return _packageRepository ?? RepositoryController.Instance.GetRepository<IPackageRepository>();
		}

		#endregion
	}

    #region Packages



    /// <summary>
    /// Pairs a package's metadata with the plugin instances created from its assemblies.
    /// </summary>
    public class Package
    {
        public Package(PackageInfo loadedPackage, IPlugin[] loadedPlugins)
        {
            PackageInfo = loadedPackage;
            Plugins = loadedPlugins;
        }

        public PackageInfo PackageInfo { get; private set; }
        public IPlugin[] Plugins { get; private set; }

        /// <summary>
        /// Deep-copies PackageInfo but not the plugin objects. The clone and the original drive the
        /// same plugin instances, which is why containers can be cloned freely during
        /// UpdatePackages.
        /// </summary>
        public Package Clone()
        {
            var packageInfo = PackageInfo != null ? PackageInfo.Clone() : null;
            var plugins = Plugins;
            var pluginsCopy = new IPlugin[plugins != null ? plugins.Length : 0];
            if (plugins != null)
            {
                for (int i = 0; i < plugins.Length; ++i)
                    pluginsCopy[i] = plugins[i];
            }

            return new Package(packageInfo, plugins);
        }
    }

    /// <summary>
    /// Describes one assembly of a package and the plugin class names to create from it. It is a
    /// data contract, so it can be serialized with DataContractSerializer.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class PackageAssemblyInfo
    {
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string FullName { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string[] PluginClassNames { get; set; }

        public PackageAssemblyInfo Clone()
        {
            var pluginClassNames = PluginClassNames;
            // A null class-name array becomes an empty array in the clone. Example: null gives
            // length 0, and ["A", "B"] gives a new two-element array.
            var pluginClassNamesCopy = new string[pluginClassNames != null ? pluginClassNames.Length : 0];
            if (pluginClassNames != null)
            {
                for (int i = 0; i < pluginClassNames.Length; ++i)
                    pluginClassNamesCopy[i] = pluginClassNames[i];
            }

            // The array is copied element by element, so replacing an entry in the clone's array
            // leaves the original unchanged.
            return new PackageAssemblyInfo
                {
                    Name = Name,
                    FullName = FullName,
                    PluginClassNames = pluginClassNamesCopy

                };
        }
    }

    /// <summary>
    /// Serializable package metadata. LoadPackage fills it from downloaded data, and UpdatePackages
    /// reads PackageId from it through the containers.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class PackageInfo
    {
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Title { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Description { get; set; }
        [System.Runtime.Serialization.DataMember]
        public ScoutId PackageId { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Guid TargetApplication { get; set; }


        [System.Runtime.Serialization.DataMember]
        public PackageAssemblyInfo[] Assemblies { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool IsFreeClientPackage { get; set; }

        public PackageInfo Clone()
        {
            var assemblies = Assemblies;
            // Null Assemblies becomes an empty array, and each non-null entry is cloned while null
            // entries stay null.
            var assembliesCopy = new PackageAssemblyInfo[assemblies != null ? assemblies.Length : 0];
            if (assemblies != null)
            {
                for (int i = 0; i < assemblies.Length; ++i)
                    assembliesCopy[i] = assemblies[i] != null ? assemblies[i].Clone() : null;
            }

            // Every data member is copied, so the clone can be changed without affecting the
            // original's scalar fields or assembly list.
            return new PackageInfo
                {
                    PackageId = PackageId,
                    Name = Name,
                    Title = Title,
                    Description = Description,
                    TargetApplication = TargetApplication,
                    Assemblies = assembliesCopy,
                    IsFreeClientPackage = IsFreeClientPackage
                };
        }
    }

    #endregion
}
