using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.DataSourceReports
{
    /// <summary>
    /// Only Data is marked as a data member.
    /// </summary>
    [DataContract]
    public class ReportRenderTemplate
    {
        /// <summary>
        /// Raw template bytes, returned exactly as the server sent them.
        /// </summary>
        [DataMember]
        public byte[] Data { get; private set; }

        public ReportRenderTemplate(byte[] data)
        {
            Data = data;
        }
    }
}
