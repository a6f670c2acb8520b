// Stands in for Stimulsoft's StiReport (report engine) with the members 009, 017 and 030 use. It is not a renderer:
// it keeps the template bytes it loads (and gives them back on save), the data it is given (RegData), the referenced
// assemblies and the dictionary restrictions, and renders, compiles, shows and designs nothing. The template is not
// read, so Pages stays empty.
using System;
using System.Collections.Generic;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Events;

namespace Stimulsoft.Report
{
    public class StiReport : IDisposable
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();
        private readonly List<StiPage> _pages = new List<StiPage>();
        private readonly StiDictionary _dictionary = new StiDictionary();
        private byte[] _template = new byte[0];

        public StiReport()
        {
            ReferencedAssemblies = new string[0];
        }

        // Raised by a click on a component of the shown report; nothing is shown here.
        public event EventHandler Click;

        // Raised before the shown report is exported; nothing is exported here.
        public event StiExportEventHandler Exporting;

        public List<StiPage> Pages
        {
            get { return _pages; }
        }

        public StiDictionary Dictionary
        {
            get { return _dictionary; }
        }

        public string[] ReferencedAssemblies { get; set; }

        public bool ConvertNulls { get; set; }

        // Null until Compile; no code is generated, so the report stands for its compiled form.
        public StiReport CompiledReport { get; private set; }

        #region Loading and saving

        public void Load(byte[] bytes)
        {
            _template = bytes == null ? new byte[0] : (byte[])bytes.Clone();
        }

        // The template as loaded (empty when none was).
        public byte[] SaveToByteArray()
        {
            return (byte[])_template.Clone();
        }

        #endregion

        #region Data

        // Registers the data under the name the template refers to.
        public void RegData(string name, object data)
        {
            _data[name] = data;
        }

        #endregion

        #region Engine

        public void Compile()
        {
            CompiledReport = this;
        }

        public void Render()
        {
        }

        public void RenderWithWpf(bool showProgress)
        {
        }

        // No designer here: nothing is opened and nothing is saved.
        public void Design()
        {
        }

        public bool DesignWithWpf()
        {
            return false;
        }

        #endregion

        public void Dispose()
        {
            _data.Clear();
            CompiledReport = null;
        }
    }
}
