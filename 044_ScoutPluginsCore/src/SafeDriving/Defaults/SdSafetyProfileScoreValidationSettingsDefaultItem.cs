/*
 * Holds one default pair: whether a score validation is enabled, and its limit value.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults
{
    public struct SdSafetyProfileScoreValidationSettingsDefaultItem
    {
        public bool IsEnabled { get; private set; }
        public double ValidationLimitValue { get; private set; }

        /// <summary>
        /// Chaining to this() zero-initialises the struct, so its auto-properties can be assigned
        /// under older C# rules.
        /// </summary>
        public SdSafetyProfileScoreValidationSettingsDefaultItem(bool isEnabled, double validationLimitValue)
            : this()
        {
            IsEnabled = isEnabled;
            ValidationLimitValue = validationLimitValue;
        }
    }
}
