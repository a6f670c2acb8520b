using Scout.CoreLicenses.Infrastructure.BasicLicense;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Infrastructure;

namespace Scout.CoreLicenses.Client.Configuration.BasicConfiruration
{
    public class BasicLicenseConfigurationViewModel : ViewModelBase
    {
        private bool _isReadOnly;
        private int _terminalsMaxCount;
        private bool _isUniversal;

        /// <summary>
        /// Вернуть конфигурацию лицензии на основе текущей модели данных.
        /// </summary>
        /// <returns>Конфигурация лицензии.</returns>
        public BasicLicenseConfiguration GetBasicLicenseConfiguration()
        {
            // Builds a new object on each call from the current values without checking IsValid,
            // so a count above the maximum is passed through as is.
            return new BasicLicenseConfiguration
            {
                IsUniversal = this.IsUniversal,
                TerminalsMaxCount = TerminalsMaxCount,
            };
        }

        public BasicLicenseConfigurationViewModel(BasicLicenseConfiguration configuration, bool isReadOnly = true)
        {
            IsReadOnly = isReadOnly;
            // The configuration is dereferenced, so it must not be null.
            TerminalsMaxCount = configuration.TerminalsMaxCount;
            IsUniversal = configuration.IsUniversal;
        }

        /// <summary>
        /// Максимальное доступное количество терминалов (клиенты ВТО Сайта)
        /// </summary>
        public int MaximumTerminalsMaxCount
        {
            get
            {
                // The limit is inclusive: 1000000 is accepted and 1000001 is rejected.
                return 1000000;
            }
        }

        /// <summary>
        /// Проверка значения свойства на корректность
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // A null column name is treated as a request to check the whole model, so the
                // count is validated in that case too.
                if(columnName == null || columnName == nameof(this.TerminalsMaxCount))
                {
                    if (this.TerminalsMaxCount > MaximumTerminalsMaxCount)
                        return string.Format(@"{0}: {1}", Resources.Client_Configuration_TerminalsMaxCount, MaximumTerminalsMaxCount);
                }

                return null;
            }
        }

        /// <summary>
        /// Свойство, отвечающее за проверку модели на корректность
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Must apply the same rule as the indexer so the error shown and the validity flag
                // agree.
                if (TerminalsMaxCount > MaximumTerminalsMaxCount)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Свойство, определяющее является ли модель только для чтения или нет.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            private set
            {
                _isReadOnly = !value;
                RaisePropertyChanged(nameof(this.IsReadOnly));
            }
        }

        /// <summary>
        /// Свойство, определяющее является ли ЛК универсальной или нет
        /// </summary>
        public bool IsUniversal
        {
            get
            {
                return _isUniversal;
            }
            set
            {
                _isUniversal = value;
                RaisePropertyChanged(nameof(IsUniversal));
            }
        }

        /// <summary>
        /// Максимальное разрешенное количество терминалов (клиенты ВТО Сайта)
        /// </summary>
        public int TerminalsMaxCount
        {
            get
            {
                return _terminalsMaxCount;
            }
            set
            {
                _terminalsMaxCount = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged(nameof(this.TerminalsMaxCount));
            }
        }
    }
}
