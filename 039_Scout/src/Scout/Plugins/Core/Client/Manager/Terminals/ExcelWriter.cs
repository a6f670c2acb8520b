using System;
using System.IO;

using OfficeOpenXml;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    /// <summary>
    /// Writes one worksheet of text cells into a stream: BeginWrite, any number of WriteCell calls,
    /// then EndWrite, which saves the workbook. Rows and columns are counted from zero, row 0
    /// being the header row of the callers.
    /// </summary>
    public class ExcelWriter
    {
        private readonly Stream _stream;
        private ExcelPackage _package;
        private ExcelWorksheet _sheet;

        public ExcelWriter(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            _stream = stream;
        }

        public void BeginWrite()
        {
            _package = new ExcelPackage();
            _sheet = _package.Workbook.Worksheets.Add("Sheet1");
        }

        public void WriteCell(int row, int column, string value)
        {
            if (_sheet == null) throw new InvalidOperationException("BeginWrite was not called.");
            // EPPlus counts cells from 1.
            _sheet.Cells[row + 1, column + 1].Value = value;
        }

        public void EndWrite()
        {
            if (_package == null) throw new InvalidOperationException("BeginWrite was not called.");
            _package.SaveAs(_stream);
            _package.Dispose();
            _package = null;
            _sheet = null;
        }
    }
}
