// Stand-in for the Excel library the reports write through. It writes real .xls workbooks with
// NPOI; Excel's application and the printer are plain stand-ins: the application only keeps its
// visibility, and printing writes the sheet's rows to standard output.
using System;
using System.IO;
using System.Text;
using Microsoft.Office.Interop.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelX.ExcelLib
{
    public class ExcelApplication : _Application
    {
        public bool Visible { get; set; }
    }

    public class ExcelAgent
    {
        public _Application _app = new ExcelApplication();
        public string Company;
        public string strExcelFile;
        private IWorkbook workbook;
        private ISheet sheet;
        private string strSaveFile;

        /// <summary>
        /// Resolves a Windows path under the program's own folder: the drive letter dropped,
        /// backslashes made separators.
        /// </summary>
        private static string LocalPath(string strPath)
        {
            if (strPath.Length > 1 && strPath[1] == ':')
            {
                strPath = strPath.Substring(2);
            }
            strPath = strPath.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strPath);
        }

        public void Open(string strPath)
        {
            strSaveFile = LocalPath(strPath);
            using (FileStream stream = File.OpenRead(strSaveFile))
            {
                workbook = new HSSFWorkbook(stream);
            }
            sheet = workbook.GetSheetAt(0);
        }

        /// <summary>
        /// Copies the sheet sheetName to a new sheet named newSheetName, which the next calls write;
        /// the workbook is then saved to strFile.
        /// </summary>
        public void CreateNewSheet(string strFile, string sheetName, string newSheetName)
        {
            sheet = workbook.CloneSheet(workbook.GetSheetIndex(sheetName));
            int intSheetIndex = workbook.GetSheetIndex(sheet);
            workbook.SetSheetName(intSheetIndex, newSheetName);
            workbook.SetActiveSheet(intSheetIndex);
            strSaveFile = LocalPath(strFile);
        }

        private ICell GetCell(int intRow, int intColumn)
        {
            IRow row = sheet.GetRow(intRow - 1) ?? sheet.CreateRow(intRow - 1);
            return row.GetCell(intColumn - 1) ?? row.CreateCell(intColumn - 1);
        }

        /// <summary>
        /// Writes the text into the 1-based cell. Its one caller passes false for blnNumber, and
        /// every value is written as text.
        /// </summary>
        public void SetCellValue(int intRow, int intColumn, string strValue, bool blnNumber)
        {
            GetCell(intRow, intColumn).SetCellValue(strValue);
        }

        public object GetCellValue(int intRow, int intColumn)
        {
            return GetCell(intRow, intColumn).ToString();
        }

        public string GetRangeValue(int intStartRow, int intEndRow, int intStartColumn, int intEndColumn)
        {
            StringBuilder sb = new StringBuilder();
            for (int intRow = intStartRow; intRow <= intEndRow; intRow++)
            {
                for (int intColumn = intStartColumn; intColumn <= intEndColumn; intColumn++)
                {
                    sb.Append(GetCellValue(intRow, intColumn));
                }
            }
            return sb.ToString();
        }

        public void HideRows(int intStartRow, int intStartColumn, int intEndRow, int intEndColumn)
        {
            for (int intRow = intStartRow; intRow <= intEndRow; intRow++)
            {
                GetCell(intRow, intStartColumn).Row.ZeroHeight = true;
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strSaveFile));
            using (FileStream stream = File.Create(strSaveFile))
            {
                workbook.Write(stream);
            }
        }

        /// <summary>
        /// The printer: writes the sheet's rows to standard output, cells split by tabs.
        /// </summary>
        public void PrintOut()
        {
            for (int intRow = 0; intRow <= sheet.LastRowNum; intRow++)
            {
                IRow row = sheet.GetRow(intRow);
                StringBuilder sb = new StringBuilder();
                for (int intColumn = 0; row != null && intColumn < row.LastCellNum; intColumn++)
                {
                    sb.Append(intColumn > 0 ? "\t" : "").Append(row.GetCell(intColumn));
                }
                Console.WriteLine(sb.ToString());
            }
        }
    }
}
