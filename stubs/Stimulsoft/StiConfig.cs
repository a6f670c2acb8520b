// Stands in for Stimulsoft's StiConfig, from which 030 loads the viewer's localization. Nothing is shown here, so the
// file is not read.
using System.IO;

namespace Stimulsoft.Report
{
    public static class StiConfig
    {
        public static void LoadLocalization(Stream stream)
        {
        }
    }
}
