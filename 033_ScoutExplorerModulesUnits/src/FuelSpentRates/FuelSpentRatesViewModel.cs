/*
 * Exposes a terminal profile's summer and winter fuel consumption rates for editing in a bound
 * view. Each rate property reads and writes straight through to
 * TerminalProfile.FuelConsumptionRates, so the profile passed to the constructor and its rates
 * object must be non-null before the view binds. Setters clamp the input to MinValue..MaxValue,
 * round it to SignsAfterPoint decimals, mark the model changed and raise a notification so the
 * view shows the corrected value. DefaultCommand resets the rates in place and refreshes every
 * binding, and the two season headers mark whichever season the season manager reports for the
 * current time.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Fuel;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.FuelSpentRates
{
    /// <summary>
    /// View model of fuel spent rates of consumption info tab.
    /// </summary>
    public class FuelSpentRatesViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Unit owns of tab.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// Unit fuel spent rates.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; set; }
        
        #endregion Properties

        #region .ctor

        /// <summary>
        /// Creates a view model of fuel spent rates of consumption info tab.
        /// </summary>
        public FuelSpentRatesViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            // Unit may be null; CanEdit then reports false and the view is read-only.
            Unit = unit;
            TerminalProfile = terminalProfile;
            DefaultCommand = new DelegateCommand(OnDefault);
        }

        #endregion .ctor

        #region IsReadOnly

        /// <summary>
        /// Returns whether the controls is read only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get { return !CanEdit; }
        }

        #region CanEdit

        /// <summary>
        /// Say whether edit form or not.
        /// </summary>
        public bool CanEdit
        {
            // Editing needs an owning unit; a null Unit yields false rather than throwing.
            get { return Unit != null && Unit.CanEdit; }
        }

        #endregion CanEdit

        #endregion //IsReadOnly

        #region ValidateValue

        /// <summary>
        /// Clamping runs before rounding, so a clamped bound is rounded too; with MaxValue
        /// 999999999 and one decimal the bound survives unchanged, e.g. 1e10 becomes 999999999 and
        /// -5 becomes 0.
        /// </summary>
        private double ValidateValue(double value)
        {
            value = ValidateByMaxMinValue(value);
            value = ValidateByDecimalValue(value);

            return value;
        }

        private double ValidateByMaxMinValue(double value)
        {
            if (value > MaxValue)
            {
                value = MaxValue;
            }
            if (value < MinValue)
            {
                value = MinValue;
            }

            return value;
        }

        private double ValidateByDecimalValue(double value)
        {
            return Convert.ToDouble(string.Format(string.Format("{{0:0.{0}}}", SignsAfterPoint), value));
        }

        #endregion

        #region Spent fuels rates region

        #region Increment / Decrement values

        /// <summary>
        /// A step of 0.1 changes only the one decimal kept by SignsAfterPoint.
        /// </summary>
        public double IncrementDelta
        {
            get { return 0.1; }
        }

        public int SignsAfterPoint
        {
            get { return 1; }
        }

        public int MinValue
        {
            get { return 0; }
        }

        public int MaxValue
        {
            get { return 999999999; }
        }

        #endregion

        #region Summer

        /// <summary>
        /// Each setter below follows the same order: correct the value, store it in the profile
        /// DTO, flag IsChanged, then notify so a binding that pushed 12.34 reads back 12.3.
        /// IsChanged is set even when the stored value did not change.
        /// </summary>
        public double SummerMoveRate
        {
            get { return TerminalProfile.FuelConsumptionRates.SummerMoveLitersPer100Km; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.SummerMoveLitersPer100Km = value;
                IsChanged = true;
                RaisePropertyChanged("SummerMoveRate");
            }
        }

        public double SummerWorkRate
        {
            get { return TerminalProfile.FuelConsumptionRates.SummerActiveWorkLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.SummerActiveWorkLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("SummerWorkRate");
            }
        }

        public double SummerIdleRate
        {
            get { return TerminalProfile.FuelConsumptionRates.SummerIdleLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.SummerIdleLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("SummerIdleRate");
            }
        }

        public double SummerAdditionalRate
        {
            get { return TerminalProfile.FuelConsumptionRates.SummerAdditionalLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.SummerAdditionalLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("SummerAdditionalRate");
            }
        }

        #endregion //Summer

        #region Winter

        /// <summary>
        /// Winter rates mirror the summer ones field for field and go through the same validation.
        /// </summary>
        public double WinterMoveRate
        {
            get { return TerminalProfile.FuelConsumptionRates.WinterMoveLitersPer100Km; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.WinterMoveLitersPer100Km = value;
                IsChanged = true;
                RaisePropertyChanged("WinterMoveRate");
            }
        }

        public double WinterWorkRate
        {
            get { return TerminalProfile.FuelConsumptionRates.WinterActiveWorkLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.WinterActiveWorkLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("WinterWorkRate");
            }
        }

        public double WinterIdleRate
        {
            get { return TerminalProfile.FuelConsumptionRates.WinterIdleLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.WinterIdleLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("WinterIdleRate");
            }
        }

        public double WinterAdditionalRate
        {
            get { return TerminalProfile.FuelConsumptionRates.WinterAdditionalLitersPerHour; }
            set
            {
                value = ValidateValue(value);
                TerminalProfile.FuelConsumptionRates.WinterAdditionalLitersPerHour = value;
                IsChanged = true;
                RaisePropertyChanged("WinterAdditionalRate");
            }
        }

        #endregion

        #region DefaultCommand

        /// <summary>
        /// Sets fuel consumption default values.
        /// </summary>
        public DelegateCommand DefaultCommand { get; private set; }

        private void OnDefault()
        {
            // Defaults are written into the existing rates object, so the getters see them without
            // replacing TerminalProfile; the bulk notification makes every bound rate and header
            // re-read.
            TerminalProfile.FuelConsumptionRates.SetDefaults();
            RaiseAllPropertiesChanged();
        }

        #endregion

        #region Season Headers region

        private bool isWinterSeason()
        {
            // Asked on each header read, so a header reflects the season at the moment the binding
            // last read it.
            return FuelConsumptionSeasonManager.Instance.GetSeason(DateTimeHelper.Now) == FuelConsumptionSeason.Winter;
        }

        public string WinterSeasonHeader
        {
            get
            {
                // At any one moment only one of the two headers carries the current-season suffix,
                // since both branch on the same season test in opposite directions.
                if (!isWinterSeason())
                    return Resources.FuelSpentRates_WinterSeasonLabel;
                return Resources.FuelSpentRates_WinterSeasonLabel
                       + Resources.FuelSpentRates_CurrentSeasonLabel;
            }
        }

        public string SummerSeasonHeader
        {
            get
            {
                if (!isWinterSeason())
                    return Resources.FuelSpentRates_SummerSeasonLabel
                       + Resources.FuelSpentRates_CurrentSeasonLabel;
                return Resources.FuelSpentRates_SummerSeasonLabel;
            }
        }
        #endregion Season Headers region

        #endregion Spent fuels rates region
    }
}
