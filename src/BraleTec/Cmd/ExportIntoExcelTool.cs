/*
 * Builds an .xls workbook of opening data and opens it as soon as an instance is constructed,
 * because the constructor calls ExportIntoExcel. The input comes only from the static fields: the
 * project name and time, the opening list, and the row, pipe and remark dictionaries, so callers
 * must fill them before constructing. ExportIntoExcel creates the book and a single sheet, then
 * writes a merged title at row 0, a header at row 2, one row per opening from row 3, a blank row,
 * and a merged footer with the project time. Rows advance through a shared ref counter.
 * CheckFileName saves the book into the user data folder and returns the path that Process.Start
 * opens.
 */
using WelviVio;
using WelviVio.LIB;
using HYOpeningCommon;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using libxl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BraleTec.Cmd
{
    public class ExportIntoExcelTool
    {
        /// <summary>
        /// Running total of reported progress, capped at 100; the steps in ExportIntoExcel add
        /// 0+10+2+2+11 = 25.
        /// </summary>
        private int IntProgressNum;
        private Book m_objBook;
        private Sheet m_objSheet;
        private BackgroundWorker worker;
        public static LinkedList<DbOpeningBase> lstAllDbOpening;
        public static string strProjectName;
        public static string strProjectTime;
        public static Dictionary<string, string> dicRowsMark;                //过滤行
        public static Dictionary<int, string> dicPipeMark;                //表格的管编号和Dic的顺序不一定相同
        public static Dictionary<string, string> dicPipeRemark;              //管编号备注

        public ExportIntoExcelTool()
        {
            this.ExportIntoExcel();
        }

        /// <summary>
        /// Every exception is swallowed and the result becomes false.
        /// </summary>
        public bool ExportIntoExcel()
        {
            bool result = true;
            try
            {
                // Takes the project name up to its first '.', so "Tower.rvt" gives "Tower"; names
                // of length 0 or 1 fall back to the default title, and a null name throws and
                // makes the method return false.
                string text = ((strProjectName.Length > 1) ? strProjectName.Split(new char[]
                {
                    '.'
                })[0] : "换砍洞设计表");
                this.ReportProgress(0, "正在生成Excel表格");
                this.m_objBook = new BinBook();
                this.m_objBook.setKey("YOUR_LIBXL_NAME", "YOUR_LIBXL_KEY");
                this.ReportProgress(10, "开始添加Excel工作薄");
                // The suffixed text becomes the sheet name, the title cell text and, through
                // CheckFileName, the file name.
                text += "-换砍洞设计表";
                this.m_objSheet = this.m_objBook.addSheet(text);
                int num = 0;
                this.ReportProgress(2, "开始添加Excel表头");
                this.ReportProgress(2, "开始添加标题行");
                // Writes the title at row 0 across columns 0–8 and leaves the counter at 1;
                // SetTitleDetails then skips row 1 and writes the header at row 2.
                this.WriteRowTitle(ref num, this.m_objSheet, 0, 8, text);
                this.SetTitleDetails(ref num);
                this.ReportProgress(11, "开始添加孔洞明细");
                this.WriteRows(ref num, ExportIntoExcelTool.lstAllDbOpening);
                // Leaves one empty row between the last opening row and the footer.
                num++;
                this.WriteRowRemark(num, this.m_objSheet, 0, 8);
                // The file is saved only here, after every row is written; an exception from any
                // earlier step ends the export before anything is saved.
                Process.Start(this.CheckFileName(ref text));
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Does nothing without a worker; otherwise adds subProgress to the running total and sends
        /// the text only when it is non-empty.
        /// </summary>
        private void ReportProgress(int subProgress, string str = "")
        {
            if (this.worker == null)
            {
                return;
            }
            this.IntProgressNum += subProgress;
            if (this.IntProgressNum > 100)
            {
                this.IntProgressNum = 100;
            }
            if (string.IsNullOrEmpty(str))
            {
                this.worker.ReportProgress(this.IntProgressNum);
                return;
            }
            this.worker.ReportProgress(this.IntProgressNum, str);
        }

        /// <summary>
        /// Merges the footer row across the same columns as the title and writes the project time
        /// there; any libxl error is ignored, so a bad footer does not fail the export.
        /// </summary>
        private void WriteRowRemark(int rownumber, Sheet sheet, int startcolumn, int endcolumn)
        {
            try
            {
                sheet.setMerge(rownumber, rownumber, startcolumn, endcolumn);
                sheet.writeStr(rownumber, startcolumn, strProjectTime, this.GetCategoryFormat());
            }
            catch (Exception)
            {
            }
        }

        private void WriteRowTitle(ref int rownumber, Sheet sheet, int startcolumn, int endcolumn, string text)
        {
            sheet.setMerge(rownumber, rownumber, startcolumn, endcolumn);
            sheet.writeStr(rownumber, startcolumn, text, this.GetTitleFormat());
            rownumber++;
        }

        /// <summary>
        /// Each call adds a new 12-point font and a centred format to the book, so every data row
        /// gets its own format object.
        /// </summary>
        private Format GetCategoryFormat()
        {
            Font font = this.m_objBook.addFont();
            font.size = 12;
            Format format = this.m_objBook.addFormat();
            try
            {
                format.alignH = AlignH.ALIGNH_CENTER;
                format.alignV = AlignV.ALIGNV_CENTER;
                format.font = font;
            }
            catch (Exception)
            {
            }
            return format;
        }

        private Format GetTitleFormat()
        {
            Font font = this.m_objBook.addFont();
            font.size = 12;
            Format format = this.m_objBook.addFormat();
            format.alignH = AlignH.ALIGNH_LEFT;
            format.alignV = AlignV.ALIGNV_CENTER;
            format.font = font;
            return format;
        }

        private void SetTitleDetails(ref int rownumber)
        {
            Format categoryFormat = this.GetCategoryFormat();
            rownumber++;
            this.m_objSheet.setRow(0, 30.0);
            this.m_objSheet.setCol(0, 9.0);
            this.m_objSheet.setCol(1, 5.0);
            this.m_objSheet.setCol(2, 5.0);
            this.m_objSheet.setCol(3, 9.0);
            this.m_objSheet.setCol(4, 9.0);
            this.m_objSheet.setCol(5, 9.0);
            this.m_objSheet.setCol(6, 11.0);
            this.m_objSheet.setCol(7, 11.0);
            this.m_objSheet.setCol(8, 8.0);
            int num = 0;
            categoryFormat.setBorder(BorderStyle.BORDERSTYLE_THIN);
            this.m_objSheet.writeStr(rownumber, num, "编号", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "X坐标", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "Y坐标", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "洞口地点", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "明细", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "楼层标高", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "砍洞尺寸", categoryFormat);
            this.m_objSheet.setCol(num, 12.0);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "换洞尺寸", categoryFormat);
            num++;
            this.m_objSheet.writeStr(rownumber, num, "备注", categoryFormat);
            rownumber++;
        }

        /// <summary>
        /// Writes one bordered row per opening. The first cell holds its key: the pole type plus a
        /// 1-based index, or the dicPipeMark entry when that dictionary is set.
        /// </summary>
        private void WriteRows(ref int rownumber, LinkedList<DbOpeningBase> lstAllDbOpening)
        {
            List<DbOpeningBase> list = lstAllDbOpening.ToList<DbOpeningBase>();

            for (int i = 0; i < list.Count; i++)
            {
                DbOpeningBase dbOpeningBase = list[i];
                string key = OpeningProfileBase.PublicPageData.strPoleType + (i + 1).ToString();
                if (ExportIntoExcelTool.dicRowsMark != null)
                {
                    // With row marks present, only as many openings as there are marks are
                    // considered; 5 openings and 3 marks stop after the third.
                    if (i + 1 > ExportIntoExcelTool.dicRowsMark.Count)
                    {
                        break;
                    }
                    if (ExportIntoExcelTool.dicPipeMark != null)
                    {
                        // A missing index in dicPipeMark or a missing key in dicRowsMark throws
                        // KeyNotFoundException, which aborts the whole export.
                        key = ExportIntoExcelTool.dicPipeMark[i + 1];
                    }
                    if (ExportIntoExcelTool.dicRowsMark[key] == "不打印")
                    {
                        // A skipped opening does not advance rownumber, so the sheet has no gap
                        // where it would have been.
                        continue;
                    }
                }
                int num = 0;
                Format cellFormat = this.GetCategoryFormat();
                cellFormat.setBorder(BorderStyle.BORDERSTYLE_THIN);
                this.m_objSheet.writeStr(rownumber, num, key, cellFormat);
                num++;
                if (dbOpeningBase.m_strAxisX == null)
                {
                    // Null text fields are replaced with "" on the opening object itself, so the
                    // change stays on the shared list after the export.
                    dbOpeningBase.m_strAxisX = "";
                }
                this.m_objSheet.writeStr(rownumber, num, dbOpeningBase.m_strAxisX, cellFormat);
                num++;
                if (dbOpeningBase.m_strAxisY == null)
                {
                    dbOpeningBase.m_strAxisY = "";
                }
                this.m_objSheet.writeStr(rownumber, num, dbOpeningBase.m_strAxisY, cellFormat);
                num++;
                if (dbOpeningBase.m_eHostObject.Equals(string.Empty))
                {
                    dbOpeningBase.m_eHostObject = HYOpeningCommon.DataEnum.EHostObject.其他物体;
                }
                int eHostObject = (int)dbOpeningBase.m_eHostObject;
                // The enum's integer value is used as an index into the name array, so the array
                // order must match the enum order.
                string hostObjectName = HYOpeningCommon.DataEnum.StrHostObj.m_strHostObj[eHostObject];
                this.m_objSheet.writeStr(rownumber, num, hostObjectName, cellFormat);
                num++;
                if (dbOpeningBase.m_eCutObject.Equals(string.Empty))
                {
                    dbOpeningBase.m_eCutObject = HYOpeningCommon.DataEnum.ECutObject.矩形矩形;
                }
                int eCutObject = (int)dbOpeningBase.m_eCutObject;
                string cutObjectName = HYOpeningCommon.DataEnum.StrCutObj.m_strCutObj[eCutObject];
                this.m_objSheet.writeStr(rownumber, num, cutObjectName, cellFormat);
                num++;
                if (dbOpeningBase.m_strFloorPlan == null)
                {
                    dbOpeningBase.m_strFloorPlan = "";
                }
                this.m_objSheet.writeStr(rownumber, num, dbOpeningBase.m_strFloorPlan, cellFormat);
                num++;
                string cutSize = string.Empty;
                if (dbOpeningBase.m_eCutObject == HYOpeningCommon.DataEnum.ECutObject.矩形异形 || dbOpeningBase.m_eCutObject == HYOpeningCommon.DataEnum.ECutObject.异形矩形 || dbOpeningBase.m_eCutObject == HYOpeningCommon.DataEnum.ECutObject.圆形异形)
                {
                    if (dbOpeningBase is DbRectWallOpening)
                    {
                        // For these three cut shapes on a rectangular wall opening, the cut height
                        // is converted from feet to millimetres with no decimals, e.g. 0.5 ft →
                        // 152.4 → "152".
                        cutSize = Assist.AssistFunc.feetToMM((dbOpeningBase.m_profile as OpeningProfileRect).m_cutHeight).ToString("0");
                    }
                    else
                    {
                        cutSize = dbOpeningBase.GetCutSize(false);
                    }
                }
                else
                {
                    cutSize = dbOpeningBase.GetCutSize(false);
                }
                string openingSize = dbOpeningBase.GetOpeningSize(false, dbOpeningBase.m_eHostObject);
                // Only all-digit sizes such as "152" are written as numbers; "300x200", "1.5",
                // "-5" and "" are written as text.
                if (Regex.IsMatch(cutSize, "^[0-9]+$"))
                {
                    this.m_objSheet.writeNum(rownumber, num, Convert.ToDouble(cutSize), cellFormat);
                }
                else
                {
                    this.m_objSheet.writeStr(rownumber, num, cutSize, cellFormat);
                }
                num++;
                if (Regex.IsMatch(openingSize, "^[0-9]+$"))
                {
                    this.m_objSheet.writeNum(rownumber, num, Convert.ToDouble(openingSize), cellFormat);
                }
                else
                {
                    this.m_objSheet.writeStr(rownumber, num, openingSize, cellFormat);
                }
                num++;
                if (dbOpeningBase.m_strRemark == null)
                {
                    dbOpeningBase.m_strRemark = "";
                }
                // dicPipeRemark is used without a null check, so it must be set; a remark for this
                // key replaces the opening's own remark, and the opening keeps it afterwards.
                if (dicPipeRemark.Keys.Contains(key))
                {
                    dbOpeningBase.m_strRemark = dicPipeRemark[key];
                }
                this.m_objSheet.writeStr(rownumber, num, dbOpeningBase.m_strRemark, cellFormat);
                rownumber++;
            }
        }

        /// <summary>
        /// Saves to the user data folder as Name.xls. FileName is not changed despite being passed
        /// by ref.
        /// </summary>
        private string CheckFileName(ref string FileName)
        {
            string filePath = Path.Combine(Product.UserDataLocation, FileName + ".xls");
            FileInfo fileInfo = new FileInfo(filePath);
            int num = 0;
            string strAttributes = fileInfo.Attributes.ToString();
            if (fileInfo.Exists)
            {
                // The attribute text is exactly "Archive" only when that is the sole flag;
                // anything else, such as a read-only file, is reset to Archive alone before the
                // book is overwritten.
                if (strAttributes != "Archive")
                {
                    fileInfo.Attributes = FileAttributes.Archive;
                }
                try
                {
                    this.m_objBook.save(filePath);
                }
                catch (Exception)
                {
                    // If overwriting fails, tries Name1.xls, Name2.xls and so on until no file has
                    // that name; an exception from this second save reaches ExportIntoExcel and
                    // makes it return false.
                    while (fileInfo.Exists)
                    {
                        num++;
                        filePath = Path.Combine(Product.UserDataLocation, FileName + num.ToString() + ".xls");
                        fileInfo = new FileInfo(filePath);
                    }
                    this.m_objBook.save(filePath);
                    return filePath;
                }
                return filePath;
            }
            this.m_objBook.save(filePath);
            return filePath;
        }
    }
}
