/*
 * Reads and writes single key values in a Windows INI file through the kernel32 private-profile
 * functions. Every call uses the file path held in the settable Path property.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Scout.Explorer.Maps.CityGuideMap.Settings
{
    public class IniFile
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(
            string section, 
            string key,
            string val,
            string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
            string section,
            string key,
            string def, 
            StringBuilder retVal,
            int size, 
            string filePath);
        
        /// <summary>
        /// Changing Path sends later reads and writes to another file.
        /// </summary>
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
            StringBuilder stringBuilderValue = new StringBuilder(255);
            // A missing key returns the empty default, and values longer than the 255-character
            // buffer come back cut short.
            GetPrivateProfileString(section, key, "", stringBuilderValue, 255, Path);
            return stringBuilderValue.ToString();
        }
    }
}
