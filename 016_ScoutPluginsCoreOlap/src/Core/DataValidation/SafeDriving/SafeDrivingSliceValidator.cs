/*
 * Validates a safe-driving slice in four sections: analysis periods, defiances keyed by type,
 * per-profile speed defiances with their own analysis periods, and default speed-profile
 * defiances. Each collection and element first goes through the null-reference check and is
 * skipped when null, so a missing part adds an error without stopping the rest. Ordered sequences
 * are checked by passing the previous element's range to AssertSlicedPeriod. AssertDefiances
 * applies this to each defiance list, then AssertDefiance checks the value against bounds chosen
 * by defiance type. All findings go into one list that becomes the result, and a slice of another
 * type yields null.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving;
using Scout.Plugins.Core.Olap.Core.SafeDriving;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.SafeDriving
{
    /// <summary>
    /// Валидатор среза данных по безопасности вождения.
    /// </summary>
    public class SafeDrivingSliceValidator: ISliceValidator
    {
        /// <summary>
        /// Возвращает информацию о валидации переданного среза данных.
        /// </summary>
        public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
        {
            // The as-cast gives null for a slice of another type, and the validator then returns
            // null rather than an empty result.
            var productionSlice = slice as SafeDrivingSlice;
            if (productionSlice == null)
            {
                return null;
            }

            var errors = new List<SliceValidationErrorInfo>();

            // Top-level checks pass no context, so their errors carry only the data name.
            CoreValidationHelper.AssertNullReference(
                "AnalyzePeriods", productionSlice.AnalyzePeriods, errors);

            if (productionSlice.AnalyzePeriods != null)
            {
                // This holds the previous non-null period's range for the next AssertSlicedPeriod
                // call. It starts null, so the first period has no predecessor. With periods A,
                // null, B, B is compared to A, because the null entry is skipped and does not
                // reset the value.
                DateTimeRange? lastPeriodUtc = null;
                foreach (var analyzePeriod in productionSlice.AnalyzePeriods)
                {
                    CoreValidationHelper.AssertNullReference(
                        "AnalyzePeriods.Period", analyzePeriod, errors);

                    if (analyzePeriod != null)
                    {
                        // Analysis periods pass both their begin time and their part range, while
                        // defiances pass only a range.
                        CoreValidationHelper.AssertSlicedPeriod(
                            "AnalyzePeriods.Period", analyzePeriod.BeginTimeUtc, analyzePeriod.PartRangeUtc, lastPeriodUtc, errors);

                        // The value is updated after the check, so each period is compared with
                        // the one before it and never with itself.
                        lastPeriodUtc = analyzePeriod.PartRangeUtc;
                    }
                }
            }

            CoreValidationHelper.AssertNullReference(
                "Defiances", productionSlice.Defiances, errors);

            if (productionSlice.Defiances != null)
            {
                foreach (var pair in productionSlice.Defiances)
                {
                    // The key's ToString becomes the context for every error in this defiance
                    // list.
                    var context = pair.Key.ToString();

                    // The value is not null-checked here, because AssertDefiances performs that
                    // check itself and attaches this context.
                    AssertDefiances("Defiances.Type", pair.Value, errors, context);
                }
            }

            CoreValidationHelper.AssertNullReference(
                "SpeedProfiles", productionSlice.SpeedProfileDefiances, errors);

            if (productionSlice.SpeedProfileDefiances != null)
            {
                foreach (var profile in productionSlice.SpeedProfileDefiances)
                {
                    // The context is built only after this check, so a null profile's error does
                    // not say which key it came from.
                    CoreValidationHelper.AssertNullReference(
                        "SpeedProfiles.Profile", profile.Value, errors);

                    if (profile.Value != null)
                    {
                        // Key 5 gives "profile_5".
                        var context = string.Format("profile_{0}", profile.Key);

                        var speedDefiances = profile.Value.SpeedDefiances;
                        CoreValidationHelper.AssertNullReference(
                            "SpeedProfiles.Profile.SpeedDefiances", speedDefiances, errors, context);
                        if (speedDefiances != null)
                        {
                            // A null Profile is reported, but the two defiance lists after it are
                            // still checked.
                            CoreValidationHelper.AssertNullReference(
                                "SpeedProfiles.Profile.SpeedDefiances.Profile", speedDefiances.Profile, errors, context);
                            AssertDefiances(
                                "SpeedProfiles.Profile.SpeedDefiances.AllowedSpeed", speedDefiances.AllowedSpeedDefiances, errors, context);
                            AssertDefiances(
                                "SpeedProfiles.Profile.SpeedDefiances.CriticalSpeed", speedDefiances.CriticalSpeedDefiances, errors, context);
                        }

                        var profileAnalyzePeriods = profile.Value.AnalyzePeriods;
                        CoreValidationHelper.AssertNullReference(
                            "SpeedProfiles.Profile.AnalyzePeriods", profileAnalyzePeriods, errors, context);
                        if (profileAnalyzePeriods != null)
                        {
                            // This starts fresh for each profile, so a profile's first period is
                            // never compared with the last period of the previous profile or with
                            // the top-level periods.
                            DateTimeRange? lastPeriodUtc = null;
                            foreach (var analyzePeriod in profileAnalyzePeriods)
                            {
                                CoreValidationHelper.AssertNullReference(
                                    "SpeedProfiles.Profile.AnalyzePeriods.AnalyzePeriod", analyzePeriod, errors, context);

                                if (analyzePeriod != null)
                                {
                                    CoreValidationHelper.AssertSlicedPeriod(
                                        "SpeedProfiles.Profile.AnalyzePeriods.AnalyzePeriod", analyzePeriod.BeginTimeUtc,
                                        analyzePeriod.PartRangeUtc, lastPeriodUtc, errors, context);

                                    lastPeriodUtc = analyzePeriod.PartRangeUtc;
                                }
                            }
                        }
                    }
                }
            }

            CoreValidationHelper.AssertNullReference(
                "DefaultSpeedProfiles", productionSlice.DefaultSpeedProfileDefiances, errors);

            if (productionSlice.DefaultSpeedProfileDefiances != null)
            {
                foreach (var profile in productionSlice.DefaultSpeedProfileDefiances)
                {
                    // As in the per-profile loop, this null check runs before the context exists
                    // and so carries no key.
                    CoreValidationHelper.AssertNullReference(
                        "DefaultSpeedProfiles.Profile", profile.Value, errors);

                    if (profile.Value != null)
                    {
                        // The "def_profile_" prefix keeps these errors apart from per-profile
                        // errors that share the same key.
                        var context = string.Format("def_profile_{0}", profile.Key);

                        // Here the value holds Profile and both defiance lists directly, with no
                        // SpeedDefiances level in between.
                        CoreValidationHelper.AssertNullReference(
                            "DefaultSpeedProfiles.Profile.Profile", profile.Value.Profile, errors, context);
                        
                        AssertDefiances(
                            "DefaultSpeedProfiles.Profile.SpeedDefiances.AllowedSpeed", profile.Value.AllowedSpeedDefiances, errors, context);
                        AssertDefiances(
                            "DefaultSpeedProfiles.Profile.SpeedDefiances.CriticalSpeed", profile.Value.CriticalSpeedDefiances, errors, context);
                    }
                }
            }

            // The result is always a new object once the type matches, even with zero errors.
            return new SliceValidationInfo(errors);
        }

        /// <summary>
        /// Проверяет нарушения.
        /// </summary>
        private static void AssertDefiances(
            string dataName, IReadOnlyList<SafeDrivingSliceDefiance> defiances, IList<SliceValidationErrorInfo> errors = null, string context = null)
        {
            // A null list is reported under dataName and then skipped by the guard below.
            CoreValidationHelper.AssertNullReference(
                dataName, defiances, errors, context);

            // For example, "Defiances.Type" becomes "Defiances.Type.Defiance", and its period
            // errors use "Defiances.Type.Defiance.Period".
            var defianceName = dataName + ".Defiance";

            if (defiances != null)
            {
                // This carries the previous non-null defiance's range, so consecutive defiances in
                // one list are checked against each other. The chain restarts for every list.
                DateTimeRange? lastPeriodUtc = null;
                foreach (var defiance in defiances)
                {
                    CoreValidationHelper.AssertNullReference(
                        defianceName, defiance, errors, context);

                    if (defiance != null)
                    {
                        CoreValidationHelper.AssertSlicedPeriod(
                            defianceName + ".Period", defiance.PeriodUtc, lastPeriodUtc, errors, context);

                        // AssertDefiance narrows the name further with the defiance type before
                        // checking the value.
                        AssertDefiance(defianceName, defiance, errors, context);

                        // The range is recorded after both checks, so the next defiance is
                        // compared with this one.
                        lastPeriodUtc = defiance.PeriodUtc;
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет нарушение.
        /// </summary>
        private static void AssertDefiance(
            string dataName, SafeDrivingSliceDefiance defiance, IList<SliceValidationErrorInfo> errors = null, string context = null)
        {
            // Callers in this class already skip null defiances, so this guard only matters for
            // other callers.
            if (defiance == null)
            {
                return;
            }

            // With the type Braking, "Defiances.Type.Defiance" becomes
            // "Defiances.Type.Defiance(Braking)".
            dataName = string.Format("{0}({1})", dataName, defiance.DefianceType);

            // The period's start serves as the moment attached to value errors.
            var periodBeginUtc = defiance.PeriodUtc.Begin;
            // The type's byte value is checked against the DefianceType bounds. No context or time
            // is passed to this call.
            CoreValidationHelper.AssertInteger(
                dataName + ".Type", (byte)defiance.DefianceType, CoreValdiationSliceDataBounds.DefianceType, errors);

            // Types not listed here get no value check, and a null Value is skipped for every
            // listed type.
            switch (defiance.DefianceType)
            {
                case DefianceOlapType.Acceleration:
                    if (defiance.Value != null)
                    {
                        CoreValidationHelper.AssertDouble(
                            dataName, defiance.Value.Value, CoreValdiationSliceDataBounds.Acceleration, errors, periodBeginUtc, context);
                    }
                    break;
                case DefianceOlapType.Braking:
                    if (defiance.Value != null)
                    {
                        CoreValidationHelper.AssertDouble(
                            dataName, defiance.Value.Value, CoreValdiationSliceDataBounds.Braking, errors, periodBeginUtc, context);
                    }
                    break;
                case DefianceOlapType.AllowedSpeedOverdraft:
                    if (defiance.Value != null)
                    {
                        // Both speed overdraft types use the speed helper instead of an entry in
                        // the bounds class.
                        CoreValidationHelper.AssertSpeedKmh(
                            dataName, defiance.Value.Value, periodBeginUtc, errors, context);
                    }
                    break;
                case DefianceOlapType.CriticalSpeedOverdraft:
                    if (defiance.Value != null)
                    {
                        CoreValidationHelper.AssertSpeedKmh(
                            dataName, defiance.Value.Value, periodBeginUtc, errors, context);
                    }
                    break;
                case DefianceOlapType.EngineRevolutionOverdraft:
                    if (defiance.Value != null)
                    {
                        // Convert.ToInt32 rounds to the nearest integer with halves going to even,
                        // so 2500.5 gives 2500 and 2501.5 gives 2502 before the bounds check.
                        CoreValidationHelper.AssertInteger(
                            dataName, Convert.ToInt32(defiance.Value.Value), CoreValdiationSliceDataBounds.EngineRevolutionOverdraft, errors, periodBeginUtc, context);
                    }
                    break;
                case DefianceOlapType.RotationLeft:
                    if (defiance.Value != null)
                    {
                        // Left and right rotation each have their own bounds entry.
                        CoreValidationHelper.AssertDouble(
                            dataName, defiance.Value.Value, CoreValdiationSliceDataBounds.RotationLeft, errors, periodBeginUtc, context);
                    }
                    break;
                case DefianceOlapType.RotationRight:
                    if (defiance.Value != null)
                    {
                        CoreValidationHelper.AssertDouble(
                            dataName, defiance.Value.Value, CoreValdiationSliceDataBounds.RotationRight, errors, periodBeginUtc, context);
                    }
                    break;
            }
        }
    }
}
