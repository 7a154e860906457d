// Stand-in for Microsoft.Office.Interop.Excel (plain, no Excel here): Application, Workbooks, Workbook, Worksheet,
// Range with the Cells[row, column] indexer (1-based), and the Font/Interior/Borders/alignment setters the program calls.
// The sheet keeps the cell values; SaveAs writes them to the given file name as plain CSV text (one line per row,
// whatever the file's extension) - not a real .xlsx. Formatting (bold, colours, borders, alignment, AutoFit) is
// accepted and not written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlLineStyle
    {
        xlContinuous = 1,
    }

    public enum XlHAlign
    {
        xlHAlignLeft = -4131,
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
    }

    public class Application
    {
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        public Range Cells => Workbooks.Active.ActiveSheet.Cells;

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> _books = new List<Workbook>();

        internal Workbook Active => _books.LastOrDefault() ?? throw new InvalidOperationException("No workbook is open.");

        /// <summary>
        /// The template argument is ignored, so each call adds an empty workbook; in Excel it can
        /// name a file or a sheet type that the new workbook is built from.
        /// </summary>
        public Workbook Add(object template = null)
        {
            var book = new Workbook();
            _books.Add(book);
            return book;
        }

        public void Close()
        {
            _books.Clear();
        }
    }

    public interface _Workbook
    {
        void SaveAs(object filename, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, XlSaveAsAccessMode accessMode = XlSaveAsAccessMode.xlNoChange,
            object conflictResolution = null, object addToMru = null, object textCodepage = null, object textVisualLayout = null, object local = null);

        void Close(object saveChanges = null, object filename = null, object routeWorkbook = null);
    }

    public class Workbook : _Workbook
    {
        internal Workbook()
        {
        }

        public Worksheet ActiveSheet => Worksheets[1];

        public Sheets Worksheets { get; } = new Sheets();

        public void SaveAs(object filename, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, XlSaveAsAccessMode accessMode = XlSaveAsAccessMode.xlNoChange,
            object conflictResolution = null, object addToMru = null, object textCodepage = null, object textVisualLayout = null, object local = null)
        {
            ActiveSheet.SaveAs(filename);
        }

        /// <summary>
        /// This stub's Close does nothing, so the workbook stays in Workbooks and remains the
        /// active one; in Excel, Close closes the workbook and removes it from the collection.
        /// </summary>
        public void Close(object saveChanges = null, object filename = null, object routeWorkbook = null)
        {
        }
    }

    public class Sheets
    {
        private readonly Worksheet _sheet = new Worksheet();

        /// <summary>
        /// Only index 1 exists here, and any other index throws; in Excel, Worksheets can hold
        /// several sheets and can grow with Add.
        /// </summary>
        public Worksheet this[int index] => index == 1 ? _sheet : throw new ArgumentOutOfRangeException(nameof(index), "The workbook has one sheet.");
    }

    public class Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int Row, int Column), object>();

        internal Worksheet()
        {
            Cells = new Range(this, 1, 1, int.MaxValue, int.MaxValue);
        }

        public string Name { get; set; } = "Sheet1";

        public Range Cells { get; }

        public Range Range => Cells;

        public void SaveAs(object filename, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, object addToMru = null, object textCodepage = null,
            object textVisualLayout = null, object local = null)
        {
            int rows = Values.Keys.Select(k => k.Row).DefaultIfEmpty(0).Max();
            int columns = Values.Keys.Select(k => k.Column).DefaultIfEmpty(0).Max();
            var text = new StringBuilder();
            for (int row = 1; row <= rows; row++)
            {
                var fields = Enumerable.Range(1, columns).Select(column =>
                    Values.TryGetValue((row, column), out var value) ? Quote(Convert.ToString(value, CultureInfo.InvariantCulture)) : string.Empty);
                text.AppendLine(string.Join(",", fields));
            }
            File.WriteAllText((string)filename, text.ToString());
        }

        private static string Quote(string field)
        {
            return field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }

    public class Range
    {
        private readonly Worksheet _sheet;
        private readonly int _row;
        private readonly int _column;
        private readonly int _lastRow;
        private readonly int _lastColumn;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
        }

        public Range Cells => this;

        public Range EntireColumn => new Range(_sheet, 1, _column, int.MaxValue, _lastColumn);

        public Font Font { get; } = new Font();

        public Interior Interior { get; } = new Interior();

        public Borders Borders { get; } = new Borders();

        public object HorizontalAlignment { get; set; }

        public object this[int row, int column]
        {
            get => new Range(_sheet, _row + row - 1, _column + column - 1, _row + row - 1, _column + column - 1);
            set => _sheet.Values[(_row + row - 1, _column + column - 1)] = value;
        }

        /// <summary>
        /// Both arguments are cast to Range, so address strings such as "A1", which Excel accepts
        /// here, fail in this stub with an InvalidCastException.
        /// </summary>
        public Range this[object cell1, object cell2]
        {
            get
            {
                var first = (Range)cell1;
                var last = (Range)cell2;
                return new Range(_sheet, Math.Min(first._row, last._row), Math.Min(first._column, last._column),
                    Math.Max(first._lastRow, last._lastRow), Math.Max(first._lastColumn, last._lastColumn));
            }
        }

        public void AutoFit()
        {
        }
    }

    public class Font
    {
        public object Bold { get; set; }

        public object Color { get; set; }
    }

    public class Interior
    {
        public object Color { get; set; }
    }

    public class Borders
    {
        public object LineStyle { get; set; }
    }
}
