/*
 * Provides the editable view model for a discrete logical sensor whose state comes from a formula,
 * working directly on the passed ArbitraryDiscreteSensor. The constructor builds the list of
 * sensors that can be substituted into the formula and restores earlier parameter choices into a
 * name-keyed cache, then sets Formula last. Each formula change is parsed into parameter items.
 * Each parameter selection is written back into the model's formula items and checked for empty
 * slots and for dependency loops among the profile's composite logical sensors. Validity flags for
 * the formula, the name and the selections are combined in IsValid and exposed per column through
 * the indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryAnalog;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryDiscrete;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Explorer.Modules.Units.Properties;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryDiscrete
{
    /// <summary>
    /// В ХАРАКТЕРИСТИКАХ ТЕРМИНАЛА
    /// Модель представления галк.датч. с формулой
    /// </summary>
    public sealed class ArbitraryDiscreteSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>Пустой датчик</summary>
        private static readonly SensorViewModel EmptySensor = new SensorViewModel(null, true);

        /// <summary>Датчик из модели</summary>
        private readonly ArbitraryDiscreteSensor _sensor;

        /// <summary>Анализатор графа датчиков</summary>
        private readonly ComplexSensorsGraphAnalyzer _graphAnalyzer;

        /// <summary>Профиль терминала</summary>
        private readonly TerminalProfileDto _terminalProfile;

        /// <summary>Текст для датчика в активном состоянии</summary>
        private string _activatedDisplayText;

        /// <summary>Текст для датчика в неактивном состоянии</summary>
        private string _deactivatedDisplayText;

        /// <summary>Коллекция подстановочных параметров в формуле</summary>
        private ObservableCollection<FormulaParameterItemVM> _formulaItems;

        /// <summary>Кэш подстановочных датчиков</summary>
        private Dictionary<string, SensorViewModel> _selectedSensorCache;

        /// <summary>Формула</summary>
        private string _formula;

        /// <summary>Текст ошибки по указанным в формуле параметрам</summary>
        private string _parametersErrorText;

        /// <summary>Признак корректности формулы</summary>
        private bool _formulaIsValid;

        /// <summary>Текст ошибки формулы</summary>
        private string _formulaError;

        /// <summary>Признак корректности выбранных датчиков</summary>
        private bool _isSelectedSensorValid;

        /// <summary>Индивидуальное имя</summary>
        private string _individualName;

        /// <summary>Коллекция доступных подстановочных датчиков </summary>
        private ObservableCollection<SensorViewModel> _availableDefiningSensors;

        /// <summary>Модель представления галк.датч. с формулой</summary>
        public ArbitraryDiscreteSensorViewModel(TerminalProfileDto terminalProfile, ArbitraryDiscreteSensor arbSensor)
        {
            // Both arguments are required, because the setters below write straight into the
            // sensor and the candidate list reads the profile's sensor settings.
            if (terminalProfile == null)
                throw new ArgumentNullException();
            if (arbSensor == null)
                throw new ArgumentNullException();

            _graphAnalyzer = new ComplexSensorsGraphAnalyzer();

            _sensor = arbSensor;
            _terminalProfile = terminalProfile;

            // The display texts fall back to resource defaults when the model holds null; each
            // setter call also writes the value back into _sensor.
            IndividualName = arbSensor.IndividualName;
            ActivatedDisplayText = arbSensor.ActivatedDisplayText ?? ActivatedDisplayTextDefaultValue;
            DeactivatedDisplayText = arbSensor.DeactivatedDisplayText ?? DeactivatedDisplayTextDefaultValue;

            // The shared EmptySensor goes first so every parameter has a "nothing selected"
            // choice; UpdateSelectedSensorsValid treats it by reference as an unfilled slot.
            var availableDefiningSensors = new List<SensorViewModel> { EmptySensor }; //добавляем пустой датчик

            // Добавляем датчик скорости
            availableDefiningSensors.Add(new SensorViewModel(terminalProfile.SensorsSettings.SpeedSensor, true));

            //Добавляем логические
            availableDefiningSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors().Where(sensor =>
                sensor != null &&
                (!(sensor is ArbitraryDiscreteSensor) || sensor.Number != arbSensor.Number) &&
                    (sensor is Sensor<double> || sensor is Sensor<bool>)).Select(s => new SensorViewModel(s, true)));

            // Добавляем аналоговые
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetAnalogSensors().Where(sensor => sensor != null).OrderBy(sensor => sensor.Number).Select(s => new SensorViewModel(s, true)));

            //Добавляем унифицированные
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetDiscreteSensors().Where(sensor => sensor != null).OrderBy(sensor => sensor.Number).Select(s => new SensorViewModel(s, true)));

            // The candidates keep their build order: the empty entry, speed, then logical sensors
            // of double or bool type other than an ArbitraryDiscreteSensor with this sensor's
            // number, then analog and then discrete sensors, each sorted by number.
            AvailableDefiningSensors = new ObservableCollection<SensorViewModel>(availableDefiningSensors);

            // Saved choices are keyed by parameter name, and entries with an empty name are
            // dropped; if two items share a name, the later one wins. CreateParameterItem reads
            // this cache, so it must be filled before Formula is assigned.
            _selectedSensorCache = new Dictionary<string, SensorViewModel>();
            foreach (var item in _sensor.FormulaItems)
            {
                if (!string.IsNullOrEmpty(item.ParameterName))
                    _selectedSensorCache[item.ParameterName] = new SensorViewModel(item.Sensor, true);
            }

            // Assigned last because the setter parses at once and needs the cache and
            // AvailableDefiningSensors to be ready.
            Formula = arbSensor.Formula ?? FormulaDefaultValue;
        }

        /// <summary>Текст для датчика в активном состоянии</summary>
        public string ActivatedDisplayText
        {
            get
            {
                return _activatedDisplayText;
            }
            set
            {
                _sensor.ActivatedDisplayText = value;
                _activatedDisplayText = value;
                RaisePropertyChanged(@"ActivatedDisplayText");
                IsChanged = true;
            }
        }

        /// <summary>Значение по умолчанию для ActivatedDisplayText</summary>
        public string ActivatedDisplayTextDefaultValue
        {
            // Shown when the model has no activated text of its own.
            get { return Resources.UniversalSensor_ActivatedText_Default; }
        }

        /// <summary>Текст для датчика в неактивном состоянии</summary>
        public string DeactivatedDisplayText
        {
            get
            {
                return _deactivatedDisplayText;
            }
            set
            {
                _sensor.DeactivatedDisplayText = value;
                _deactivatedDisplayText = value;
                RaisePropertyChanged(@"DeactivatedDisplayText");
                IsChanged = true;
            }
        }

        /// <summary>Значение по умолчанию для DeactivatedDisplayText</summary>
        public string DeactivatedDisplayTextDefaultValue
        {
            get { return Resources.UniversalSensor_DeactivatedText_Default; }
        }

        /// <summary>Признак доступности редактирования подстановочных датчиков и формулы</summary>
        public bool IsEditEnabled
        {
            // Read each time a parameter item is created, so items pick up the config value
            // current at their creation.
            get { return ArbitrarySensorConfig.IsEnabled; } 
        }

        /// <summary>Коллекция подстановочных параметров в формуле</summary>
        public ObservableCollection<FormulaParameterItemVM> FormulaItems
        {
            get { return _formulaItems; }
            set
            {
                _formulaItems = value;
                RaisePropertyChanged(@"FormulaItems");
            }
        }    

        /// <summary>Формула</summary>
        public string Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                // The raw text is always kept so the editor shows what was typed, but the model's
                // Formula is overwritten only when parsing succeeds; an invalid edit leaves the
                // last valid formula in _sensor.
                _formula = value;

                UpdateFormula();

                if (FormulaIsValid)
                {
                    _sensor.Formula = value;
                    IsChanged = true;
                }

                RaisePropertyChanged(@"Formula");
                // Raised after the validity flags are updated, so bindings re-read IsValid with
                // the new state.
                RaiseIsValidChanged();
            }
        }

        /// <summary>
        /// Текст ошибки по указанным в формуле параметрам
        /// </summary>
        public string ParametersErrorText
        {
            get { return _parametersErrorText; }
            set
            {
                _parametersErrorText = value;
                RaisePropertyChanged(@"ParametersErrorText");
            }
        }

        /// <summary>Значение по умолчанию для Formula</summary>
        public string FormulaDefaultValue
        {
            // Used only when the model's Formula is null.
            get { return "E34"; }
        }

        /// <summary>Обновление формулы</summary>
        private void UpdateFormula()
        {
            try
            {
                var parser = new AnalogFormulaParser();
                // A null tree, for example from empty text, counts as a missing formula rather
                // than a parse error.
                ExpressionTree tree = parser.Parse(_formula);
                if (tree == null)
                {
                    _formulaError = "У датчика отсутствует формула для вычисления.";
                    FormulaIsValid = false;
                    return;
                }

                // One parameter item is built per variable the tree reports, each restored from
                // the cache by name.
                var newVariables = tree.GetVariables();

                var newFormulaItems = new ObservableCollection<FormulaParameterItemVM>();
                foreach (var item in newVariables)
                {
                    var itemVM = CreateParameterItem(item.Value.VarName);
                    newFormulaItems.Add(itemVM);
                }

                // On a failed parse this line is not reached, so FormulaItems keeps the items of
                // the last formula that parsed.
                FormulaItems = newFormulaItems;

                // Run again once the whole new collection is in place, because the selection
                // handlers fired during CreateParameterItem saw the previous FormulaItems.
                UpdateLinkedSensors();

                UpdateSelectedSensorsValid();

                _formulaError = null;
                FormulaIsValid = true;
            }
            catch (Exception ex)
            {
                // The exception message becomes the text the indexer returns for the Formula
                // column.
                _formulaError = ex.Message;
                FormulaIsValid = false;
            }
        }

        /// <summary>Признак корректности формулы</summary>
        public bool FormulaIsValid
        {
            get { return _formulaIsValid; }
            // Plain storage with no change notification; callers raise RaiseIsValidChanged
            // themselves.
            set { _formulaIsValid = value; }
        }

        /// <summary>Создает элемент коллекции подстановочных параметров</summary>
        private FormulaParameterItemVM CreateParameterItem(string name)
        {
            var formulaItem = new FormulaParameterItemVM
            {
                AvailableSensors = AvailableDefiningSensors,
                Name = name,
                IsEditEnabled = IsEditEnabled
            };

            SensorViewModel sensor;
            // An unknown name, or one cached as null, falls back to EmptySensor before the
            // selection is made.
            if (!_selectedSensorCache.TryGetValue(name, out sensor) || sensor == null)
                sensor = EmptySensor;

            // Subscribed before the initial selection below. If the item raises a SelectedSensor
            // change, the model is re-synced, the choice is cached so a later formula edit keeps
            // it for the same name, and the selections are rechecked.
            formulaItem.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == @"SelectedSensor")
                    {
                        UpdateLinkedSensors();
                        var formulaSensor = (s as FormulaParameterItemVM)?.SelectedSensor;
                        _selectedSensorCache[name] = formulaSensor;
                        UpdateSelectedSensorsValid();
                    }
                };
            // Candidates are matched through HasSameSensor rather than by reference, because the
            // cache holds separate SensorViewModel wrappers built from the model's items.
            formulaItem.SelectedSensor = formulaItem.AvailableSensors.FirstOrDefault(item => item.HasSameSensor(sensor));

            return formulaItem;
        }

        /// <summary>Обновление списка датчиков, используемых в формуле</summary>
        private void UpdateLinkedSensors()
        {
            // Rebuilds the whole array each time, with one entry per non-null parameter item in
            // display order; an unselected item yields a null Sensor.
            var sensors = new List<FormulaSensorItem>(FormulaItems?.Count ?? 0);

            if (FormulaItems != null)
            {
                foreach (var formulaDefiningSensor in FormulaItems)
                {
                    if (formulaDefiningSensor == null)
                        continue;

                    var item = new FormulaSensorItem
                    {
                        Sensor = formulaDefiningSensor.SelectedSensor?.Sensor,
                        ParameterName = formulaDefiningSensor.Name
                    };

                    sensors.Add(item);
                }
            }

            // Replaces the model's formula items outright, so parameters absent from the current
            // formula are dropped from the model.
            _sensor.FormulaItems = sensors.ToArray();
        }

        /// <summary>
        /// Sets IsSelectedSensorValid and ParametersErrorText in two stages: first every parameter
        /// needs a real selection, then the profile's sensor graph must be free of loops.
        /// </summary>
        private void UpdateSelectedSensorsValid()
        {
            if (FormulaItems == null)
                return;

            foreach (var formulaItem in FormulaItems)
            {
                // The first unfilled parameter stops the check, so the message names only that one
                // parameter.
                if (formulaItem?.SelectedSensor == null || formulaItem.SelectedSensor == EmptySensor)
                {
                    IsSelectedSensorValid = false;
                    ParametersErrorText = string.Format(@"Поля датчика заполнены некорректно: {0}", formulaItem.Name);
                    RaiseIsValidChanged();
                    return;
                }
            }

            // Every logical sensor in the profile that implements IComplexComposeSensor is
            // analyzed, not only the ones this formula uses, so a loop elsewhere in the profile
            // also marks this view model invalid.
            var complexComposeSensors = _terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(sensor => sensor != null && sensor is IComplexComposeSensor)
                .Select(sensor => sensor as IComplexComposeSensor)
                .ToList();

            ComplexSensorsGraphAnalyzeResult analyzeResult = _graphAnalyzer.Analyze(complexComposeSensors);
            // A null result is treated the same as a detected loop; GetLoopText then returns null,
            // leaving the message without a sensor list.
            if (analyzeResult == null || analyzeResult.HasLoop)
            {
                IsSelectedSensorValid = false;
                string loopText = GetLoopText(analyzeResult);
                ParametersErrorText = string.Format(@"Исходные датчики определены циклически: {0}", loopText);
                RaiseIsValidChanged();
                return;
            }
            
            // Clearing the error text happens only after both checks pass.
            ParametersErrorText = null;

            IsSelectedSensorValid = true;

            RaiseIsValidChanged();
        }

        /// <summary>Возвращает описание цикла</summary>
        private string GetLoopText(ComplexSensorsGraphAnalyzeResult analyzeResult)
        {
            if (analyzeResult?.LoopSensors == null)
                return null;

            var builder = new StringBuilder();
            // Despite its name, isFirst is false only while the first sensor is appended, so the
            // separator goes before every later entry; two loop members give "BaseName1 N1 ->
            // BaseName2 N2".
            bool isFirst = false;
            foreach (var loopSensor in analyzeResult.LoopSensors)
            {
                // Each entry is the sensor type's base name plus its number; when no sensor info
                // is found the base name is null and only " " and the number remain.
                string text = SensorManager.Instance.GetSensorInfo(loopSensor.SensorType)?.BaseName + @" " + loopSensor.SensorNumber;
                if (isFirst)
                    text = @" -> " + text;

                builder.Append(text);

                isFirst = true;
            }

            return builder.ToString();
        }

        /// <summary>Индивидуальное название</summary>
        public string IndividualName
        {
            get
            {
                return _individualName;
            }
            set
            {
                _individualName = value;
                // A blank or whitespace name is kept in the view model for display but never
                // written to the model.
                if (IndividualNameIsValid)
                {
                    _sensor.IndividualName = value;
                    IsChanged = true;
                }
                RaisePropertyChanged(@"IndividualName");
                RaiseIsValidChanged();
            }
        }

        /// <summary>Признак корректности индивидуального названия</summary>
        public bool IndividualNameIsValid
        {
            // Whitespace-only names count as empty, matching IndividualNameInvalidText.
            get { return !string.IsNullOrWhiteSpace(_individualName); }
        }

        /// <summary>Признак корректности выбранных датчиков</summary>
        public bool IsSelectedSensorValid
        {
            get { return _isSelectedSensorValid; }
            set { _isSelectedSensorValid = value; }
        }

        /// <summary>Описание ошибки для индивидуального названия</summary>
        public string IndividualNameInvalidText
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_individualName))
                    return Resources.UniversalSensor_IndividualName_NotEmptyValidation;
                return null;
            }
        }

        /// <summary>Коллекция доступных подстановочных датчиков</summary>
        public ObservableCollection<SensorViewModel> AvailableDefiningSensors
        {
            get { return _availableDefiningSensors; }
            set { _availableDefiningSensors = value; }
        }

        #region IDataErrorInfo

        /// <summary>Признак валидности модели представления</summary>
        public override bool IsValid
        {
            get
            {
                // All three flags must hold; FormulaIsValid and IsSelectedSensorValid are set only
                // by UpdateFormula and UpdateSelectedSensorsValid, so they reflect the last edit.
                return FormulaIsValid && IndividualNameIsValid && IsSelectedSensorValid;
            }
        }

        /// <summary>Описание ошибки для колонки</summary>
        public override string this[string columnName]
        {
            get
            {
                // Columns other than IndividualName and Formula return null; a null column name
                // asks about the whole object and gets a generic message when IsValid is false.
                switch (columnName)
                {
                    case @"IndividualName":
                        if (!IndividualNameIsValid)
                            return IndividualNameInvalidText;
                        break;
                    case @"Formula":
                        if (!FormulaIsValid)
                            return _formulaError;
                        break;
                    case null:
                        if (!IsValid)
                            return Resources.UniversalSensor_NotValid;
                        break;
                }

                return null;
            }
        }

        #endregion //IDataErrorInfo
    }
}
