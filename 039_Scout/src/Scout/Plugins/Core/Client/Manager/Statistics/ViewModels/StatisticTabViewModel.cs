namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Win32;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;
    using Scout.Plugins.Core.Client.OnlineData;
    using Scout.Plugins.Core.Client.Scopes;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.OnlineData;
    using Scout.Plugins.Core.Scopes;

    /// <summary>
    /// Statistics tab: terminal firmware versions of the current scope's units, overall and by
    /// company, with an export of both tables to Excel.
    /// </summary>
    public class StatisticTabViewModel : ViewModelBase, IScopeTabViewModel
    {
        private readonly IFirmwareManagerFactory _firmwareManagerFactory;

        private IScopeInfo _scopeInfo;

        private FirmwaresViewModel _firmwares;

        private CompaniesViewModel _companies;

        public StatisticTabViewModel(IFirmwareManagerFactory firmwareManagerFactory)
        {
            _firmwareManagerFactory = firmwareManagerFactory;

            RefreshCommand = new DelegateCommand(Refresh);
            // Nothing to export until the statistics of a scope are loaded.
            ExportToXlsCommand = new DelegateCommand(ExportToXls, () => Firmwares != null && Companies != null);
        }

        public DelegateCommand RefreshCommand { get; private set; }

        public DelegateCommand ExportToXlsCommand { get; private set; }

        /// <summary>
        /// Firmware versions over all units of the scope.
        /// </summary>
        public FirmwaresViewModel Firmwares
        {
            get { return _firmwares; }
            private set
            {
                _firmwares = value;
                RaisePropertyChanged("Firmwares");
            }
        }

        /// <summary>
        /// Terminals, firmware, loader and hardware versions per company.
        /// </summary>
        public CompaniesViewModel Companies
        {
            get { return _companies; }
            private set
            {
                _companies = value;
                RaisePropertyChanged("Companies");
            }
        }

        public void SetCurrentScope(IScopeInfo scopeInfo)
        {
            _scopeInfo = scopeInfo;
        }

        public void Refresh()
        {
            var scopeInfo = _scopeInfo;
            if (scopeInfo == null)
                return;

            var unitsTask = scopeInfo.IsPosition
                ? UnitsModel.Instance.RequestPositionUnits(scopeInfo.Id)
                : UnitsModel.Instance.RequestScopeUnits(scopeInfo.Id);

            unitsTask.ContinueWith(t => LoadStatistics(scopeInfo, t.Result ?? new UnitViewModel[0]))
                .Unwrap()
                .ContinueWithUi(manager =>
                {
                    // A reply for a scope that is no longer selected is dropped.
                    if (manager == null || !ReferenceEquals(scopeInfo, _scopeInfo))
                        return;

                    var units = manager.Units.ToArray();
                    Firmwares = new FirmwaresViewModel(units, units.Length);
                    Companies = new CompaniesViewModel(units);
                    ExportToXlsCommand.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// Joins the units with their companies (the company scopes the terminals belong to) and
        /// the last message times of their terminals.
        /// </summary>
        private async Task<IFirmwareManager> LoadStatistics(IScopeInfo scopeInfo, UnitViewModel[] units)
        {
            var terminals = units.Where(u => u?.Terminal != null).Select(u => u.Terminal).ToArray();

            var scopesSource = new TaskCompletionSource<ScopeDtoCollection>();
            ScopesModel.Instance.RequestGetAvailableScopes(scopes => scopesSource.TrySetResult(scopes));
            var allScopes = await scopesSource.Task;

            var companyNames = new Dictionary<int, string>();
            foreach (var scope in allScopes?.Scopes ?? new ScopeDto[0])
            {
                if (scope != null && scope.ScopeType == ScopeType.Company && !companyNames.ContainsKey(scope.CompanyId))
                    companyNames.Add(scope.CompanyId, scope.Name);
            }

            var terminalIdToCompany = new Dictionary<int, string>();
            foreach (var terminal in terminals)
            {
                string company;
                if (companyNames.TryGetValue(terminal.CompanyId, out company))
                    terminalIdToCompany[terminal.TerminalId] = company;
            }

            var terminalIdToLastMessageTime = new Dictionary<int, DateTime?>();
            if (terminals.Length > 0)
            {
                var request = new TerminalOnlineDataRequest(terminals.Select(t => t.TerminalId).Distinct().ToArray(), false, false, false, false, false, null);
                var onlineData = await OnlineDataModel.Instance.RequestOnlineDataForTerminals(request);
                foreach (var data in onlineData?.Data ?? new TerminalOnlineDataDto[0])
                {
                    if (data != null)
                        terminalIdToLastMessageTime[data.TerminalId] = data.LastMessageTime;
                }
            }

            return _firmwareManagerFactory.Create(units.Where(u => u != null), terminalIdToCompany, terminalIdToLastMessageTime);
        }

        private void ExportToXls()
        {
            var firmwares = Firmwares;
            var companies = Companies;
            if (firmwares == null || companies == null)
                return;

            var saveDialog = new SaveFileDialog { DefaultExt = ".xlsx", Filter = Properties.Resources.ExcelFile_Filter };
            if (saveDialog.ShowDialog() != true)
                return;

            new ExcelWriter().Write(
                saveDialog.FileName,
                firmwares.Firmwares.Select(f => new VersionStatistics(f.Version, f.Count, f.Ratio)),
                companies.Companies.Select(c => new CompanyStatistics(c.Name, c.Terminals, c.Firmwares, c.LoaderVersions, c.HardwareVersions)));
        }
    }
}
