/*
 * View model for editing an arbitrary analog logical sensor. It writes accepted edits straight
 * into the wrapped ArbitraryAnalogSensor. Setting Formula parses the text and rebuilds one
 * parameter item per variable, then writes the parameter-to-sensor links back into the sensor. A
 * cache keyed by parameter name remembers each choice, so reparsing keeps earlier selections.
 * IsValid needs a parsed formula, a non-blank individual name, a real sensor for every parameter,
 * and a loop-free graph of the profile's complex sensors.
 */
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Scout.Plugins.Core.TerminalProfiles;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryAnalog
{
    public sealed class ArbitraryAnalogSensorViewModel : LogicalSensorViewModel
    {
        #region fields
        /// <summary>
        /// Shared placeholder with no sensor, placed first in the choice list; validation compares
        /// against this exact instance to detect a parameter with nothing chosen.
        /// </summary>
        private static readonly SensorViewModel EmptySensor = new SensorViewModel(null, true);

        private readonly ArbitraryAnalogSensor _sensor;

        private readonly ComplexSensorsGraphAnalyzer _graphAnalyzer;

        private readonly TerminalProfileDto _terminalProfile;

        private ObservableCollection<FormulaParameterItemVM> _formulaItems;

        /// <summary>
        /// Seeded from the sensor's saved links and updated on every selection change, so it
        /// outlives reparsing: after "A=B+C" becomes "A=B+D", B keeps its sensor and D starts on
        /// the placeholder.
        /// </summary>
        private Dictionary<string, SensorViewModel> _selectedSensorCache;


        private string _measureName;

        private string _formula;

        private string _parametersErrorText;

        private bool _formulaIsValid;

        private string _formulaError;

        private bool _isSelectedSensorValid;

        private string _individualName;

        private ObservableCollection<SensorViewModel> _availableDefiningSensors;
        #endregion

        #region ctor

        public ArbitraryAnalogSensorViewModel(TerminalProfileDto terminalProfile, ArbitraryAnalogSensor arbSensor) 
        {
            if (terminalProfile == null)
                throw new ArgumentNullException("terminalProfile");

            if (arbSensor == null)
                throw new ArgumentNullException("arbSensor");

            _sensor = arbSensor;
            _graphAnalyzer = new ComplexSensorsGraphAnalyzer();
            _terminalProfile = terminalProfile;

            IndividualName = arbSensor.IndividualName;
            MeasureName = arbSensor.MeasureName;

            // Order of choices: placeholder, speed sensor, logical sensors, then analog and
            // discrete sensors sorted by number. Logical sensors are limited to double or bool
            // sensors and exclude the ArbitraryAnalogSensor with this sensor's number, so a
            // parameter cannot point at itself directly.
            List<SensorViewModel> sensors = new List<SensorViewModel>() { EmptySensor };
            sensors.Add(new SensorViewModel(terminalProfile.SensorsSettings.SpeedSensor, true));
            sensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(s => 
                    s != null && 
                    (!(s is ArbitraryAnalogSensor) || s.Number != arbSensor.Number) && 
                    (s is Sensor<double> || s is Sensor<bool>))
                .Select(s=> new SensorViewModel(s, true)));
            sensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Where(sensor => sensor != null).OrderBy(sensor => sensor.Number).Select(s => new SensorViewModel(s, true)));
            sensors.AddRange(terminalProfile.SensorsSettings.GetDiscreteSensors().Where(sensor => sensor != null).OrderBy(sensor => sensor.Number).Select(s => new SensorViewModel(s, true)));
            AvailableDefiningSensors = new ObservableCollection<SensorViewModel>(sensors);

            // The cache and AvailableDefiningSensors must both be ready before Formula is set
            // below, because that setter builds parameter items from them.
            _selectedSensorCache = new Dictionary<string, SensorViewModel>();
            foreach (var item in _sensor.FormulaItems)
            {
                // Links without a parameter name are dropped and so cannot be restored.
                if (!string.IsNullOrEmpty(item.ParameterName))
                {
                    _selectedSensorCache[item.ParameterName] = new SensorViewModel(item.Sensor, true);
                }
            }

            // A null stored formula falls back to the default text, which then goes through the
            // same parse and validation as user input.
            Formula = arbSensor.Formula ?? FormulaDefaultValue;
        }
        #endregion

        #region properties

        public bool IsEditEnabled => ArbitrarySensorConfig.IsEnabled;

        public ObservableCollection<FormulaParameterItemVM> FormulaItems
        {
            get => _formulaItems;
            set 
            { 
                _formulaItems = value;
                RaisePropertyChanged(nameof(FormulaItems));
            }
        }

        public string MeasureName
        {
            get => _measureName;
            set
            {
                _measureName = value;

                // Unlike Formula and IndividualName, the measure name is written to the sensor
                // without any check.
                _sensor.MeasureName = value;

                IsChanged = true;

                RaisePropertyChanged(nameof(MeasureName));

                RaiseIsValidChanged();
            }
        }

        public string Formula
        {
            get => _formula; 
            set
            {
                _formula = value;
                // Parsing runs first because it sets FormulaIsValid. Invalid text stays in
                // _formula so the indexer can report it, but it never reaches the sensor.
                UpdateFormula();

                if (FormulaIsValid)
                {
                    _sensor.Formula = value;
                    IsChanged = true;
                }

                RaisePropertyChanged(nameof(Formula));

                RaiseIsValidChanged();
            }
        }

        public string ParametersErrorText
        {
            get { return _parametersErrorText; }
            set 
            { 
                _parametersErrorText = value;
                RaisePropertyChanged(nameof(ParametersErrorText));
            }
        }

        public string FormulaDefaultValue => "A=B+C";

        /// <summary>
        /// Any exception from parsing or item creation becomes the Formula error text. On failure
        /// FormulaItems and the sensor's links keep their previous values.
        /// </summary>
        private void UpdateFormula()
        {
            try
            {
                AnalogFormulaParser analogFormulaParser = new AnalogFormulaParser();
                var tree = analogFormulaParser.Parse(_formula);
                if (tree == null)
                {
                    _formulaError = "null tree";
                    FormulaIsValid = false;
                    return;
                }

                Dictionary<string, VarNode> formulaParameters = tree.GetVariables();

                var parameters = new ObservableCollection<FormulaParameterItemVM>();
                foreach (var parameterName in formulaParameters)
                {
                    var formulaParameter = CreateParameterItem(parameterName.Value.VarName);
                    parameters.Add(formulaParameter);
                }
                FormulaItems = parameters;
                // CreateParameterItem's handler may run while FormulaItems still holds the old
                // collection, so this call makes sure the sensor's links match the new parameter
                // set.
                UpdateLinkedSensors();

                UpdateSelectedSensorsValid();

                _formulaError = null;
                FormulaIsValid = true;

            }
            catch (Exception ex)
            {
                _formulaError = ex.Message;
                FormulaIsValid = false;
            }
        }

        /// <summary>
        /// No change notification is raised here; bound views learn of changes through the
        /// RaiseIsValidChanged call in the Formula setter.
        /// </summary>
        public bool FormulaIsValid
        {
            get => _formulaIsValid;
            set
            {
                _formulaIsValid = value;
            }
        }

        private FormulaParameterItemVM CreateParameterItem(string name)
        {
            FormulaParameterItemVM result = new FormulaParameterItemVM();
            result.AvailableSensors = AvailableDefiningSensors;
            result.Name = name;
            result.IsEditEnabled = IsEditEnabled;

            SensorViewModel sensor = null;
            // A name with no cache entry, or a cached null, starts on the placeholder.
            if (!_selectedSensorCache.TryGetValue(name, out sensor) || sensor == null)
            {
                sensor = EmptySensor;
            }

            // On each selection change the links are rewritten first, the choice is stored under
            // the parameter name, and validity is rechecked against the updated links.
            result.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(FormulaParameterItemVM.SelectedSensor))
                {
                    UpdateLinkedSensors();

                    SensorViewModel selectedSensor = (s as FormulaParameterItemVM)?.SelectedSensor;
                    _selectedSensorCache[name] = selectedSensor;

                    UpdateSelectedSensorsValid();
                }
            };
            // Matching uses HasSameSensor rather than reference equality, because cached view
            // models are separate instances from the list entries. If the cached sensor is no
            // longer offered, the result is null, which validation treats as empty.
            result.SelectedSensor = result.AvailableSensors.FirstOrDefault(item=>item.HasSameSensor(sensor));
            

            return result;
        }

        private void UpdateLinkedSensors()
        {
            // A parameter with no selection still gets an entry, with a null Sensor.
            var linkedSensors = new List<FormulaSensorItem>(FormulaItems?.Count ?? 0);
            if (FormulaItems != null)
            {
                foreach (var formulaParameter in FormulaItems)
                {
                    if (formulaParameter != null)
                    {
                        linkedSensors.Add(new FormulaSensorItem()
                        {
                            Sensor = formulaParameter.SelectedSensor?.Sensor,
                            ParameterName = formulaParameter.Name,
                        });
                    }
                }
            }
            // The sensor's link array is replaced as a whole on every call.
            _sensor.FormulaItems = linkedSensors.ToArray();
        }

        /// <summary>
        /// Stops at the first parameter that is unset or on the placeholder and names it in the
        /// message. Only when all parameters are set does it run the loop check.
        /// </summary>
        private void UpdateSelectedSensorsValid()
        {
            if (FormulaItems == null)
            {
                return;
            }

            //parameters empty
            foreach (var formulaItem in FormulaItems)
            {
                if (formulaItem?.SelectedSensor == null || formulaItem.SelectedSensor == EmptySensor)
                {
                    IsSelectedSensorValid = false;
                    ParametersErrorText = string.Format(Properties.Resources.ArbitrarySensor_ConfigView_ParameterEmpty, formulaItem.Name);
                    RaiseIsValidChanged();
                    return;
                }
            }

            //use all complex sensor for check complex depends graph.
            var checkSensors = _terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(s => s != null && s is IComplexComposeSensor)
                .Select(sensor => sensor as IComplexComposeSensor)
                .ToList();

            //analyze
            var analyzeResult = _graphAnalyzer.Analyze(checkSensors);

            //show message if graph not valid.
            if (analyzeResult == null || analyzeResult.HasLoop)
            {
                IsSelectedSensorValid = false;

                var loopText = GetLoopText(analyzeResult);
                ParametersErrorText = string.Format(Properties.Resources.ArbitrarySensor_ConfigView_LoopMessage, loopText);
                RaiseIsValidChanged();
                return;
            }

            // Success clears the error text.
            ParametersErrorText = null;
            IsSelectedSensorValid = true;
            RaiseIsValidChanged();
        }

        /// <summary>
        /// Joins the loop sensors as base name, underscore and number, separated by arrows. For
        /// example, entries with base name X and numbers 2 and 4 give "X_2-&gt;X_4". A missing
        /// sensor info leaves only "_2".
        /// </summary>
        private string GetLoopText(ComplexSensorsGraphAnalyzeResult analyzeResult)
        {
            if (analyzeResult?.LoopSensors == null)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            bool separaterFlag = false;
            foreach (var item in analyzeResult.LoopSensors)
            {
                var text = $"{SensorManager.Instance.GetSensorInfo(item.SensorType)?.BaseName}_{item.SensorNumber}";
                if (separaterFlag)
                {
                    text = "->" + text;
                }
                sb.Append(text);
                separaterFlag = true;
            }

            return sb.ToString();
        }

        public string IndividualName
        {
            get => _individualName;
            set
            {
                _individualName = value;

                // A blank name is kept here so it can be shown and reported, but it is not written
                // to the sensor.
                if (IndividualNameIsValid)
                {
                    _sensor.IndividualName = value;
                    IsChanged = true;
                }

                RaisePropertyChanged(nameof(IndividualName));

                RaiseIsValidChanged();
            }
        }

        public bool IndividualNameIsValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(_individualName);
            }
        }

        /// <summary>
        /// Set only by UpdateSelectedSensorsValid, which raises the validity notification itself.
        /// </summary>
        public bool IsSelectedSensorValid
        {
            get => _isSelectedSensorValid;
            set
            {
                _isSelectedSensorValid = value;
            }
        }

        public string IndividualNameInvalidText
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_individualName))
                {
                    return Resources.UniversalSensor_IndividualName_NotEmptyValidation;
                }
                return null;
            }
        }

        public ObservableCollection<SensorViewModel> AvailableDefiningSensors
        {
            get { return _availableDefiningSensors; }
            set { _availableDefiningSensors = value; }
        }

        public override bool IsValid => FormulaIsValid && IndividualNameIsValid && IsSelectedSensorValid;

        /// <summary>
        /// Per-field error lookup: a null column name asks for the overall error, and MeasureName
        /// never reports one. Any other column returns null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case (nameof(MeasureName)):
                        return null;
                    case nameof(IndividualName):
                        if (!IndividualNameIsValid)
                            return IndividualNameInvalidText;
                        break;
                    case (nameof(Formula)):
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
        #endregion
    }
}
