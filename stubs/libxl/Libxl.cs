// Stand-in for the libxl .NET wrapper (namespace libxl): the few calls ExportIntoExcelTool makes, writing a real .xls through NPOI's HSSF.
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace libxl
{
    public enum AlignH { ALIGNH_LEFT, ALIGNH_CENTER }
    public enum AlignV { ALIGNV_CENTER }
    public enum BorderStyle { BORDERSTYLE_THIN }

    /// <summary>A font of the book; changes show in every cell whose format uses it.</summary>
    public class Font
    {
        internal readonly IFont m_font;

        internal Font(IFont font) { m_font = font; }

        /// <summary>Size in points.</summary>
        public int size
        {
            get { return (int)m_font.FontHeightInPoints; }
            set { m_font.FontHeightInPoints = value; }
        }
    }

    /// <summary>A cell format of the book (one HSSF cell style).</summary>
    public class Format
    {
        internal readonly ICellStyle m_style;
        private Font m_font;

        internal Format(ICellStyle style) { m_style = style; }

        public AlignH alignH
        {
            get { return m_style.Alignment == HorizontalAlignment.Center ? AlignH.ALIGNH_CENTER : AlignH.ALIGNH_LEFT; }
            set { m_style.Alignment = value == AlignH.ALIGNH_CENTER ? HorizontalAlignment.Center : HorizontalAlignment.Left; }
        }

        public AlignV alignV
        {
            get { return AlignV.ALIGNV_CENTER; }
            set { m_style.VerticalAlignment = VerticalAlignment.Center; }
        }

        public Font font
        {
            get { return m_font; }
            set { m_font = value; m_style.SetFont(value.m_font); }
        }

        /// <summary>Sets the same border on all four sides.</summary>
        public void setBorder(BorderStyle style)
        {
            m_style.BorderTop = m_style.BorderBottom = m_style.BorderLeft = m_style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
        }
    }

    /// <summary>A sheet; rows and columns are 0-based.</summary>
    public class Sheet
    {
        private readonly ISheet m_sheet;

        internal Sheet(ISheet sheet) { m_sheet = sheet; }

        private ICell GetCell(int row, int col)
        {
            IRow r = m_sheet.GetRow(row) ?? m_sheet.CreateRow(row);
            return r.GetCell(col) ?? r.CreateCell(col);
        }

        public void setMerge(int rowFirst, int rowLast, int colFirst, int colLast)
        {
            m_sheet.AddMergedRegion(new CellRangeAddress(rowFirst, rowLast, colFirst, colLast));
        }

        public void writeStr(int row, int col, string value, Format format)
        {
            ICell cell = GetCell(row, col);
            cell.SetCellValue(value);
            if (format != null) cell.CellStyle = format.m_style;
        }

        public void writeNum(int row, int col, double value, Format format)
        {
            ICell cell = GetCell(row, col);
            cell.SetCellValue(value);
            if (format != null) cell.CellStyle = format.m_style;
        }

        /// <summary>Row height in points.</summary>
        public void setRow(int row, double height)
        {
            (m_sheet.GetRow(row) ?? m_sheet.CreateRow(row)).HeightInPoints = (float)height;
        }

        /// <summary>Column width in characters.</summary>
        public void setCol(int col, double width)
        {
            m_sheet.SetColumnWidth(col, (int)(width * 256));
        }
    }

    /// <summary>A workbook.</summary>
    public class Book
    {
        protected IWorkbook m_book;

        /// <summary>Licence key of the real library: nothing to do here.</summary>
        public void setKey(string name, string key) { }

        public Sheet addSheet(string name) { return new Sheet(m_book.CreateSheet(name)); }

        public Font addFont() { return new Font(m_book.CreateFont()); }

        public Format addFormat() { return new Format(m_book.CreateCellStyle()); }

        /// <summary>Writes the workbook to the file (overwriting it); throws when it cannot be written, leaving a file in use as it was.</summary>
        public void save(string filename)
        {
            // Mono truncates a file opened with FileMode.Create before it finds it in use: empty it only once it is open.
            using (FileStream stream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write))
            {
                stream.SetLength(0);
                m_book.Write(stream);
            }
        }
    }

    /// <summary>.xls workbook.</summary>
    public class BinBook : Book
    {
        public BinBook() { m_book = new HSSFWorkbook(); }
    }
}
