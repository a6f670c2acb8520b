using System;
using System.Globalization;
using System.Threading;
using JetBrains.Annotations;

namespace Scout.Infrastructure.Client.Globalization
{
    /// <summary>
    /// The culture of formatting (dates, numbers) and of the interface language, set for the
    /// whole client; views that show localized texts follow CurrentUiCultureChanged.
    /// </summary>
    public class GlobalizationController
    {
        #region Singleton

        [NotNull]
        private static readonly Lazy<GlobalizationController> InstanceFactory = new Lazy<GlobalizationController>(() => new GlobalizationController(), true);

        [NotNull]
        public static GlobalizationController Instance => InstanceFactory.Value;

        private GlobalizationController()
        {
            CurrentCulture = Thread.CurrentThread.CurrentCulture;
            CurrentUiCulture = Thread.CurrentThread.CurrentUICulture;
        }

        #endregion

        public event EventHandler CurrentCultureChanged;

        public event EventHandler CurrentUiCultureChanged;

        public CultureInfo CurrentCulture { get; private set; }

        public CultureInfo CurrentUiCulture { get; private set; }

        /// <summary>
        /// Also the default of threads started later, so background callbacks format alike.
        /// </summary>
        public void SetCulture(CultureInfo culture)
        {
            if (culture == null || culture.Equals(CurrentCulture))
            {
                return;
            }

            CurrentCulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;

            CurrentCultureChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetUiCulture(CultureInfo culture)
        {
            if (culture == null || culture.Equals(CurrentUiCulture))
            {
                return;
            }

            CurrentUiCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            CurrentUiCultureChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
