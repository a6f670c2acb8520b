/*
 * Reads identity attributes from the process's entry assembly through reflection: the GUID
 * attribute value, and a title that falls back to the executable's file name when the title
 * attribute is missing or empty. Each property reads the attributes again on every access.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Scout.Infrastructure
{
    /// <summary>
    /// Статический класс, предоставляющий методы для доступа к информации о текущей программе.
    /// </summary>
    public static class ProgramInfo
    {
        /// <summary>
        /// GUID текущей программы.
        /// </summary>
        public static string AssemblyGuid
        {
            get
            {
                // Inherited attributes are excluded. With no GuidAttribute the result is an empty
                // string rather than null.
                object[] attrs = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if (attrs.Length == 0)
                {
                    return String.Empty;
                }
                return ((GuidAttribute)attrs[0]).Value;
            }
        }

        /// <summary>
        /// Заголовок программы.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                object[] attrs = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attrs.Length > 0)
                {
                    AssemblyTitleAttribute titleAttr = (AssemblyTitleAttribute)attrs[0];
                    if (titleAttr.Title != "")
                    {
                        return titleAttr.Title;
                    }
                }
                // CodeBase is a URI string, so ".../App.exe" yields "App".
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            }
        }
    }
}
