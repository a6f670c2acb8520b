using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Firmware parser
    /// </summary>
    public class FirmwareParser : IFirmwareParser
    {
        /// <summary>
        /// Tries to parse the firmware version.
        /// </summary>
        /// <param name="s">Text</param>
        /// <param name="result">Result</param>
        /// <returns>True if parse operation is successful; false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryParse(string s, out FirmwareInfo result)
        {
            result = null;

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            var chunks = s.Split('.');
            
            if (chunks.Length != 4)
            {
                return false;
            }

            int r;
            if (!chunks.All(p => int.TryParse(p, out r)))
            {
                return false;
            }

            result = new FirmwareInfo(s, chunks[0], chunks[1], string.Format("{0}{1}", chunks[2], chunks[3]));
            return true;
        }
    }
}
