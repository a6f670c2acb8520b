/*
 * A binding converter that swaps line breaks between the environment newline and the fixed
 * sequence "\n\r". Convert replaces Environment.NewLine with "\n\r", and ConvertBack reverses it.
 * Both then coerce the string to targetType with Convert.ChangeType. A null value or any exception
 * yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager
{
    public class StringNewLineValueConverter : IValueConverter
    {
        #region Fields

        private static readonly string NewLine;

        private static readonly string ValueNewLine;

        #endregion

        #region Constructors

        static StringNewLineValueConverter()
        {
            NewLine = Environment.NewLine;
            // On Windows NewLine is "\r\n", so Convert turns "a\r\nb" into "a\n\rb" and
            // ConvertBack restores "a\r\nb".
            ValueNewLine = "\n\r";
        }

        #endregion

        #region IValueConverter

        /// <inheritdoc />
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            try
            {
                if ( value == null )
                {
                    return null;
                }

                string stringValue = value.ToString();

                stringValue = ConvertToValueNewLine( stringValue );

                // ChangeType throws for a targetType a string cannot convert to; the catch below
                // turns that into null.
                return System.Convert.ChangeType( stringValue, targetType );
            }
            catch
            {
                // Every failure is swallowed, so the binding receives null instead of an
                // exception.
                return null;
            }
        }

        /// <inheritdoc />
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            try
            {
                if ( value == null )
                {
                    return null;
                }

                string stringValue = value.ToString();

                stringValue = ConvertToNewLine( stringValue );

                return System.Convert.ChangeType( stringValue, targetType );
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Helpers

        private string ConvertToValueNewLine( string value )
        {
            return value.Replace( NewLine, ValueNewLine );
        }

        private string ConvertToNewLine( string value )
        {
            return value.Replace( ValueNewLine, NewLine );
        }

        #endregion
    }
}
