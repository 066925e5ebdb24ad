/*
 * Builds the batch movement inventory sheet. The constructor reads the company and sets the column
 * list. WriteExcelReport then opens the template workbook, creates a dated sheet, writes the
 * incoming and issued rows side by side, and hands off to the base report. The columns must be
 * assigned before FillInExcelData runs, because it reads each row by those names.
 */
using System;
using System.Collections;
using System.Data;
using Microsoft.Office.Interop.Excel;
using ReflectionStudio.Core.Events;
using System.Data.OleDb;
using System.Collections.Generic;

namespace WPFExcelReport
{
    public class BATCHMOVReport : WPFExcelReport.BaseReport
    {
        string strCompany = "ZENVAREL";
        string strExcelFile = "";
        string sheetName = "";
        string Standard = "BATCHMOV";
        string filePath = "C:\\intex.w\\Report\\ZENVAREL\\ZENVARELInventory.xls";

        public BATCHMOVReport()
        {
            
        }

        /// <summary>
        /// Needs both Company and ExcelFile keys in the dictionary; a missing key throws
        /// KeyNotFoundException before the columns are set.
        /// </summary>
        public BATCHMOVReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";
            AssignColumns();
        }

        /// <summary>
        /// This order is the sheet column order within each block: WBBDPART lands in the block's
        /// first column and LSNAME1 in its seventh.
        /// </summary>
        private void AssignColumns()
        {
            columns.Clear();
            columns.Add("WBBDPART");
            columns.Add("ARTICLE");
            columns.Add("WBEWBUCHDAT");
            columns.Add("QTY");
            columns.Add("MTR");
            columns.Add("ORDERNO");
            columns.Add("LSNAME1");
        }

        /// <summary>
        /// Writes INCOMEDATA from row xStart, column yStart, one sheet row per data row, then
        /// ISSUEDATA as a block starting at row 4, column 9. Every listed column must exist in both
        /// tables, or the row lookup throws.
        /// </summary>
        public void FillInExcelData(ArrayList columns, DataSet setSource, int xStart = 2, int yStart = 1)
        {
            try
            {
                int intRowIndex = xStart;
                int intColumnIndex = yStart;
                DataTable dtblData = setSource.Tables["INCOMEDATA"];

                foreach (DataRow row in dtblData.Rows)
                {
                    intColumnIndex = yStart;

                    foreach (string strColumnName in columns)
                    {
                        exAgent.SetCellValue(intRowIndex, intColumnIndex, row[strColumnName].ToString(), false);
                        intColumnIndex++;
                    }
                    intRowIndex++;
                }

                // With seven columns, the issue block spans columns 9 to 15 and leaves column 8
                // blank beside the income block in columns 1 to 7.
                intRowIndex = 4;
                yStart = 9;
                dtblData = setSource.Tables["ISSUEDATA"];

                foreach (DataRow row in dtblData.Rows)
                {
                    intColumnIndex = yStart;

                    foreach (string strColumnName in columns)
                    {
                        exAgent.SetCellValue(intRowIndex, intColumnIndex, row[strColumnName].ToString(), false);
                        intColumnIndex++;
                    }
                    intRowIndex++;
                }
            }
            catch (Exception exp)
            {
                // Any failure, such as a missing table or column, is traced and passed on, so the
                // partly filled sheet is not saved or printed.
                Tracer.Error(exp.StackTrace, exp);
                throw;
            }
        }


        /// <summary>
        /// Scans rows 5 to 500 and hides a row when the text read across columns 6 and 7 trims to
        /// "0". Errors are only traced, so a failure ends the scan without failing the report.
        /// </summary>
        void HideNullRows()
        {
            int i, intStartRow, intEndRow, intStartColumn, intEndColumn, intRow;
            try
            {
                i = 0;
                intStartRow = 1;
                intEndRow = 1;
                object strValue = exAgent.GetCellValue(1, 1);
                intStartRow = 5;
                intEndRow = 500;
                intStartColumn = 6;
                intEndColumn = 7;
                for (intRow = intStartRow; intRow <= intEndRow; intRow++)
                {
                    strValue = exAgent.GetRangeValue(intRow, intRow, intStartColumn, intEndColumn).Trim();
                    if ((string)strValue == "0")
                    {
                        i++;
                        exAgent.HideRows(intRow, intStartColumn, intRow, intEndColumn);
                    }
                }
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }

        public override void WriteExcelReport(string fileType)
        {
            string filePath0 = "";
            string strOriExcelFileName = "";
            string sheetName = "BATCHMOV";

            strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";
            string filePath = "C:\\intex.w\\Report\\" + strExcelFile;
            exAgent.Open(filePath);
            exAgent.Company = strCompany;
            exAgent.strExcelFile = strExcelFile;

            // Month and day are zero-padded, so each day's stamp is its own.
            string strExportDate = System.DateTime.Now.ToString("yyyyMMdd");
            // The dated name goes under the Warehouse folder, and the bare stamp is passed as the
            // original file name.
            filePath0 = "Warehouse\\同缸进出仓" + strExportDate + ".xls";
            strOriExcelFileName = strExportDate;
            exAgent.CreateNewSheet(filePath0, sheetName, strOriExcelFileName);
            // Passing xStart 4 lines up the first income row with the issue block, which always
            // begins at row 4.
            FillInExcelData(columns, dsSource,4);

            base.WriteExcelReport(fileType);
        }
    }
}
