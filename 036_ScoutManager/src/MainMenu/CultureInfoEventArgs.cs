/*
 * Event data that carries one CultureInfo, built either from a culture name or from an existing
 * CultureInfo object.
 */
using System;
using System.Globalization;

namespace Scout.Manager.MainMenu
{
    public class CultureInfoEventArgs : EventArgs
    {
        /// <summary>
        /// The name goes to the CultureInfo constructor, so a name that .NET does not recognise
        /// throws CultureNotFoundException here.
        /// </summary>
        public CultureInfoEventArgs(string culture)
        {
            CultureInfo = new CultureInfo(culture);
        }

        public CultureInfoEventArgs(CultureInfo culture)
        {
            CultureInfo = culture;
        }

        private CultureInfo cultureInfo;
        public CultureInfo CultureInfo
        {
            get { return cultureInfo; }
            set { cultureInfo = value; }
        }
    }
}
