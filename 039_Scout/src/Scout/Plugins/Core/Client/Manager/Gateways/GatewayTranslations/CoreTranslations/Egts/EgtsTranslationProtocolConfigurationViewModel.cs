using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreTranslations;
using Scout.Plugins.Core.CoreTranslations.Egts;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.Egts
{
	/// <summary>
	/// Конфигурация транслятора ЕГТС.
	/// </summary>
	public class EgtsTranslationProtocolConfigurationViewModel : ViewModelBase
	{
		private readonly bool _isCurrentUserAdmin;

		/// <summary>
		/// Создает экземпляр <see cref="EgtsTranslationProtocolConfigurationViewModel"/>.
		/// </summary>
		/// <param name="configuration">Конфигурация транслятора.</param>
		/// <param name="isCurrentUserAdmin">Является ли текущий пользователь админом.</param>
		public EgtsTranslationProtocolConfigurationViewModel(EgtsTranslationProtocolConfiguration configuration, bool isCurrentUserAdmin)
		{
			// Only the admin flag from construction is consulted; the guarded setters return
			// silently for non-admins, so their values stay as loaded from the configuration.
			_isCurrentUserAdmin = isCurrentUserAdmin;

			// A null configuration is replaced by a default one, so the fields below are always
			// read from an object.
			configuration = configuration ?? new EgtsTranslationProtocolConfiguration();

			// The period is kept in whole milliseconds; the int cast drops fractions, e.g. 1.5 ms
			// becomes 1.
			_translationPeriod = (int)configuration.TranslationPeriod.TotalMilliseconds;
			_translationBufferLimit = configuration.TranslationMaxBufferSize;
			_repeatTimes = configuration.RepeatTimes;
			// A missing dispatcher ID clears the flag and leaves DispatcherId at 0;
			// GetConfiguration turns the flag back into null.
			if (configuration.DispatcherId.HasValue)
			{
				_dispatcherId = configuration.DispatcherId.Value;
				_useDispatcherId = true;
			}
			else
			{
				_useDispatcherId = false;
			}
			_maxInternalQueueSize = configuration.MaxInternalQueueSize;
			_maxMessagesInPack = configuration.MaxMessagesInPack;
			_tryPutMoreMessagesInPack = configuration.TryPutMoreMessagesInPack;
			_closeConnectionOnEachPack = configuration.CloseConnectionOnEachPack;
		}

		/// <summary>
		/// Является ли текущий пользователь админом.
		/// </summary>
		public bool IsCurrentUserAdmin
		{
			get { return _isCurrentUserAdmin; }
		}

		private string _name;
		/// <summary>
		/// Имя профиля.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		private int? _translationPeriod;
		/// <summary>
		/// Период трансляции.
		/// </summary>
		public int? TranslationPeriod
		{
			get
			{
				return _translationPeriod;
			}
			set
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				// A null value compares false both ways, so null passes through as is. An
				// out-of-range value is stored as null rather than clamped, which makes IsValid
				// false until a valid value is entered.
				if (value < TranslationPeriodMin || TranslationPeriodMax < value)
				{
					value = null;
				}

				_translationPeriod = value;
				RaisePropertyChanged(() => TranslationPeriod);
				// IsValid depends on this property, so its change is announced after each accepted
				// set.
				RaiseIsValidChanged();
			}
		}

		/// <summary>
		/// Минимальное значение для <see cref="TranslationPeriod"/>
		/// </summary>
		public int TranslationPeriodMin
		{
			get { return (int)TimeSpan.Zero.TotalMilliseconds; }
		}

		/// <summary>
		/// Максимальное значение для <see cref="TranslationPeriod"/>
		/// </summary>
		public int TranslationPeriodMax
		{
			// One day is 86,400,000 ms, which fits in an int.
			get { return (int)TimeSpan.FromDays(1).TotalMilliseconds; }
		}

		private int? _translationBufferLimit;
		/// <summary>
		/// Лимит количества байт в трансляционном буфере.
		/// </summary>
		public int? TranslationBufferLimit
		{
			get
			{
				return _translationBufferLimit;
			}
			set
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				// Same rule as TranslationPeriod: values outside 0..1,000,000 become null and
				// invalidate the model.
				if (value < TranslationBufferLimitMin || TranslationBufferLimitMax < value)
				{
					value = null;
				}

				_translationBufferLimit = value;
				RaisePropertyChanged(() => TranslationBufferLimit);
				RaiseIsValidChanged();
			}
		}

		private byte _repeatTimes;
		/// <summary>
		/// Максимальное кол-во повторений пакета. 0 - бесконечное кол-во повторений пока не придет подтверждение.
		/// </summary>
		public byte RepeatTimes
		{
			get
			{
				return _repeatTimes;
			}
			// Every byte value is accepted; 0 has the meaning given in the summary above.
			set
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				_repeatTimes = value;
				RaisePropertyChanged(() => RepeatTimes);
				RaiseIsValidChanged();
			}
		}

		private uint _dispatcherId;
		/// <summary>
		/// ID диспетчера поставщика услуг.
		/// </summary>
		public uint DispatcherId
		{
			get
			{
				return _dispatcherId;
			}
			// Unlike the other limits, this setter and IsDispatcherIdUsed have no admin check.
			set
			{
				_dispatcherId = value;
				RaisePropertyChanged(() => DispatcherId);
			}
		}

		private bool _useDispatcherId;
		/// <summary>
		/// Использовать ли значение <see cref="DispatcherId"/>
		/// </summary>
		public bool IsDispatcherIdUsed
		{
			get
			{
				return _useDispatcherId;
			}
			set
			{
				_useDispatcherId = value;
				RaisePropertyChanged(() => IsDispatcherIdUsed);
			}
		}

		private int _maxInternalQueueSize;
		/// <summary>
		/// Максимальный размер пакетов в очереди на передачу 
		/// </summary>
		public int MaxInternalQueueSize
		{
			get
			{
				return _maxInternalQueueSize;
			}
			set
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				_maxInternalQueueSize = value;
				RaisePropertyChanged(() => MaxInternalQueueSize);
			}
		}

		private int _maxMessagesInPack;
		/// <summary>
		/// Максимальное количество сообщений в одном пакете.
		/// </summary>
		public int MaxMessagesInPack
		{
			get
			{
				return _maxMessagesInPack;
			}
			set 
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				_maxMessagesInPack = value;
				RaisePropertyChanged(() => MaxMessagesInPack);
			}
		}

		private bool _tryPutMoreMessagesInPack;
		/// <summary>
		/// Трансляция будет стараться поместить как можно больше сообщений в один пакет.
		/// </summary>
		public bool TryPutMoreMessagesInPack
		{
			get
			{
				return _tryPutMoreMessagesInPack;
			}
			set 
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				_tryPutMoreMessagesInPack = value;
				RaisePropertyChanged(() => TryPutMoreMessagesInPack);
			}
		}
		
		private bool _closeConnectionOnEachPack;
		/// <summary>
		/// Закрывать соединение после каждой отсылки пакета.
		/// </summary>
		public bool CloseConnectionOnEachPack
		{
			get
			{
				return _closeConnectionOnEachPack;
			}
			set 
			{
				if (!IsCurrentUserAdmin)
				{
					return;
				}

				_closeConnectionOnEachPack = value;
				RaisePropertyChanged(() => CloseConnectionOnEachPack);
			}
		}

		/// <summary>
		/// Минимальное значение для лимита количества байт в трансляционном буфере.
		/// </summary>
		public int TranslationBufferLimitMin
		{
			get { return 0; }
		}

		/// <summary>
		/// Максимальное значение для лимита количества байт в трансляционном буфере.
		/// </summary>
		public int TranslationBufferLimitMax
		{
			get { return 1000000; }
		}

		/// <summary>
		/// Экземпляр <see cref="EgtsTranslationProtocolConfiguration"/> созданный на основе <see cref="EgtsTranslationProtocolConfigurationViewModel"/>.
		/// </summary>
		public EgtsTranslationProtocolConfiguration GetConfiguration()
		{
			// Null period or buffer limit is written as 0, so callers should check IsValid first
			// if 0 must not be saved. Name is not copied into the configuration.
			EgtsTranslationProtocolConfiguration configuration = new EgtsTranslationProtocolConfiguration
			{
				TranslationMaxBufferSize = TranslationBufferLimit ?? 0,
				TranslationPeriod = TimeSpan.FromMilliseconds(TranslationPeriod ?? 0),
				RepeatTimes = RepeatTimes,
				DispatcherId = IsDispatcherIdUsed ? (uint?)DispatcherId : null,
				MaxInternalQueueSize = MaxInternalQueueSize,
				MaxMessagesInPack = MaxMessagesInPack,
				TryPutMoreMessagesInPack = TryPutMoreMessagesInPack,
				CloseConnectionOnEachPack = CloseConnectionOnEachPack,
			};

			return configuration;
		}

		///<inheritdoc />
		public override bool IsValid
		{
			// The model is valid only when the base rules hold and both range-checked values are
			// non-null.
			get { return base.IsValid && TranslationPeriod.HasValue && TranslationBufferLimit.HasValue; }
			protected set { base.IsValid = value; }
		}
	}
}
