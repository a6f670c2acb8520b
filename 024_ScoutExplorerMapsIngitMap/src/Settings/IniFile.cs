/*
 * Reads and writes single string values in an INI file through the Windows kernel32 profile
 * functions, with every call going to the file named by Path at the moment of the call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
    public class IniFile
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public string Path { get; set; }

        public IniFile(string iniPath)
        {

            Path = iniPath;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, Path);
        }

        public string IniReadValue(string section, string key)
        {
            StringBuilder buffer = new StringBuilder(255);
            // A missing section or key yields the empty default, and the 255-character buffer caps
            // the returned text, so longer values come back cut short.
            GetPrivateProfileString(section, key, "", buffer, 255, Path);
            return buffer.ToString();
        }
    }
}
