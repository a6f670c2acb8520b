/*
 * Backs the retranslators screen. It holds the current list of retranslator rows, the selected
 * row, and the connection and busy flags that gate the refresh command. Refresh first fetches all
 * retranslator statuses, then all retranslation previews, which it caches by id. It then rebuilds
 * the row list and restores the previous selection by id. Any setter that changes the list, the
 * connection flag or the busy flag re-raises CanExecuteChanged, so the refresh button follows the
 * current state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Retranslations;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslators
{
    public sealed class RetranslatorsViewModel : Scout.Infrastructure.Client.ViewModelBase
    {
        private ObservableCollection<RetranslatorViewModel> _retranslators;
        private RetranslatorViewModel _selectedRetranslator;
        private bool _isConnected;

        /// <summary>
        /// Replaced as a whole on each refresh rather than edited in place; the setter notifies
        /// bindings and re-evaluates the command.
        /// </summary>
        public ObservableCollection<RetranslatorViewModel> Retranslators
        {
            get => _retranslators;
            private set
            {
                _retranslators = value;
                RaisePropertyChanged( nameof( Retranslators ) );
                RaiseCommandsCanExecuteChanged();
            }
        }

        public RetranslatorViewModel SelectedRetranslator
        {
            get => _selectedRetranslator;
            private set
            {
                _selectedRetranslator = value;
                RaisePropertyChanged( nameof( this.SelectedRetranslator ) );
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                _isConnected = value;
                RaisePropertyChanged( nameof( IsConnected ) );
                RaiseCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Hides the base IsBusy so that setting it through this type also re-evaluates
        /// RefreshCommand. A set through a base-typed reference skips that step.
        /// </summary>
        public new bool IsBusy
        {
            get => base.IsBusy;
            set
            {
                base.IsBusy = value;
                RaiseCommandsCanExecuteChanged();
            }
        }

        #region Commands
        public DelegateCommand RefreshCommand { get; }

        public bool CanRefresh => IsConnected;
        #endregion Commands

        public RetranslatorsViewModel()
        {
            // Refresh is allowed only while connected and not busy, which also blocks a second
            // refresh while one is running.
            RefreshCommand = new DelegateCommand( canExecute: () => CanRefresh && !IsBusy, execute: Refresh );
        }

        #region Commands functions
        /// <summary>
        /// Runs as an async void command handler. IsBusy is set to false again on each exit path:
        /// no data, an exception, or success.
        /// </summary>
        private async void Refresh()
        {
            IsBusy = true;

            // У ретранслятора опрашиваются методы на получение MemoryUsed, UpTime и др., которые выполняются достаточно долго,
            //      поэтому все данные запрашиваются отдельными запросами, неблокирующими UI
            var selectedRetranslatorId = SelectedRetranslator?.Id;
            // Declared outside the try so the results stay usable after it.
            RetranslatorStatusDtosCollection statusesCollection;
            IReadOnlyCollection<RetranslatorStatusDto> retranslatorsStatusesList;
            var retranslationPreviewsCache = new Dictionary<int, RetranslationPreviewDto>();
            try
            {
                // If RetranslationsModel.Instance is null, the awaited value is null and the await
                // throws; the catch below then handles it.
                statusesCollection = await RetranslationsModel.Instance?.GetAllRetranslatorsStatuses();
                retranslatorsStatusesList = statusesCollection?.Statuses;
                // With no status list, nothing is rebuilt and the current list stays as it was.
                if( retranslatorsStatusesList == null )
                {
                    IsBusy = false;
                    return;
                }

                // Из-за абстракции Библиотек соответствующим сервисам запросить всю информацию о ретрансляторе за один запрос невозможно.
                // Поэтому делается это по-отдельности:
                //      сначала кэшируется все приходящее
                //      затем, уже после получения всей информации собирается информация для вывода
                var retranslationPreviewDtosCollection = await RetranslationsModel.Instance?.GetAllRetranslations();
                // Keyed by DomainId, which RetranslatorViewModel looks up by RetranslationId. When
                // two previews share an id, the later one overwrites the earlier.
                if( retranslationPreviewDtosCollection?.RetranslationPreviews != null )
                    foreach( var retranslationPreviewDto in retranslationPreviewDtosCollection.RetranslationPreviews )
                        retranslationPreviewsCache[ retranslationPreviewDto.DomainId ] = retranslationPreviewDto;
            }
            catch( Exception ex )
            {
                // Не удалось подключиться ко всем сервисам: работа не может продолжаться
                LogManager.ExceptionLog?.ErrorException( "Не удалось получить статус работы ретрансляторов и преобразований", ex );
                // Any failure in either request leaves the current list unchanged.
                IsBusy = false;
                return;
            }

            // Создание формируется на основе полученных с провайдера данных ретрансляторов
            var retranslatorViewModels = new List<RetranslatorViewModel>( retranslatorsStatusesList.Count );
            // Selection is restored by id because rows are new instances. For example, if id 7 was
            // selected and the new list has id 7, that new row is selected; if not, the selection
            // becomes null.
            RetranslatorViewModel selectedRetranslator = null;

            foreach( var statusDto in retranslatorsStatusesList )
                if( statusDto != null )
                {
                    // Добавляется с дополнительной информацией о поосле
                    var retranslatorViewModel = new RetranslatorViewModel( statusDto, retranslationPreviewsCache );
                    // Null status entries are skipped and produce no row.
                    retranslatorViewModels.Add( retranslatorViewModel );

                    if( selectedRetranslatorId.HasValue && retranslatorViewModel.Id == selectedRetranslatorId.Value )
                        selectedRetranslator = retranslatorViewModel;
                }

            // Set before SelectedRetranslator so the restored selection is already in the bound
            // list.
            Retranslators = new ObservableCollection<RetranslatorViewModel>( retranslatorViewModels );
            SelectedRetranslator = selectedRetranslator;
            IsBusy = false;
        }
        #endregion Commands functions

        /// <summary>
        /// RefreshCommand can be null when a setter runs before the constructor has created it.
        /// </summary>
        private void RaiseCommandsCanExecuteChanged()
        {
            RefreshCommand?.RaiseCanExecuteChanged();
        }
    }
}
