/*
 * Runs the report's three PrintType paths on one received and one issued row: Write builds both
 * tables, takes the Excel agent from a BATCHMOVData, and writes. Each test then checks the saved
 * workbook, the agent's visibility or the printed text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WPFExcelReport;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class BATCHMOVReportTests
    {
        // Writes the report as GenerateReport joins it: the agent of a BATCHMOVData made from the
        // host's parameters, the report from the same parameters, over the merged query tables.
        private static BATCHMOVReport Write(string strPrintType)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>
            {
                { "Company", "ZENVAREL" },
                { "ExcelFile", "ZENVAREL\\ZENVARELInventory.xls" }
            };
            DataSet setUI = new DataSet();
            foreach (string strTable in new[] { "INCOMEDATA", "ISSUEDATA" })
            {
                DataTable tbData = setUI.Tables.Add(strTable);
                foreach (string strColumn in "WBBDPART ARTICLE WBEWBUCHDAT QTY MTR ORDERNO LSNAME1".Split(' '))
                {
                    tbData.Columns.Add(strColumn);
                }
                // Only the date differs between the tables, 20261205 against 20261210, which tells
                // the received columns from the issued ones.
                tbData.Rows.Add("B100", "ART1-RED-V1", strTable == "INCOMEDATA" ? "20261205" : "20261210", "2", "3.5", "D1-5-2", "江南纺织");
            }
            BATCHMOVData data = new BATCHMOVData(dicParamater);
            BATCHMOVReport rpt = new BATCHMOVReport(dicParamater);
            rpt.dsSource = setUI;
            rpt.PrintType = strPrintType;
            rpt.exAgent = data.exAgent;
            rpt.WriteExcelReport("EXCEL");
            return rpt;
        }

        [Fact]
        public void JustExcelSavesReceivedAndIssuedRowsFromRowFour()
        {
            // Taken before writing; the file and sheet names carry the day's stamp.
            string strStamp = DateTime.Now.ToString("yyyyMMdd");
            Write("JustExcel");
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Warehouse", "同缸进出仓" + strStamp + ".xls");
            using (FileStream stream = File.OpenRead(strFile))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheet(strStamp);
                // Index 3 is the fourth row; received goods fill columns 0 to 6 and issued goods 8
                // to 14, leaving 7 empty.
                IRow row = sheet.GetRow(3);
                Assert.Equal("B100", row.GetCell(0).StringCellValue);
                Assert.Equal("20261205", row.GetCell(2).StringCellValue);
                Assert.Equal("江南纺织", row.GetCell(6).StringCellValue);
                Assert.Equal("B100", row.GetCell(8).StringCellValue);
                Assert.Equal("20261210", row.GetCell(10).StringCellValue);
                Assert.Equal("江南纺织", row.GetCell(14).StringCellValue);
            }
        }

        // _app is of an embedded interop type that a test assembly cannot name (CS1748).
        private static bool Visible(BATCHMOVReport rpt)
        {
            // The cast to the concrete class reaches Visible without naming the interface type.
            return ((ExcelX.ExcelLib.ExcelApplication)typeof(ExcelX.ExcelLib.ExcelAgent).GetField("_app").GetValue(rpt.exAgent)).Visible;
        }

        [Fact]
        public void OpenExcelShowsTheWorkbookAndDirectPrintPrintsIt()
        {
            // Each Write makes a new BATCHMOVData, and DirectPrint's agent is expected to stay
            // hidden.
            Assert.True(Visible(Write("OpenExcel")));
            // Kept so the console can be restored in finally, even if an assertion fails.
            TextWriter outBefore = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Assert.False(Visible(Write("DirectPrint")));
            }
            finally
            {
                Console.SetOut(outBefore);
            }
            // Rows print tab-separated, so the empty column 7 appears as two tabs between the
            // received and issued parts.
            Assert.Contains("B100\tART1-RED-V1\t20261205\t2\t3.5\tD1-5-2\t江南纺织\t\tB100\tART1-RED-V1\t20261210", printed.ToString());
        }
    }
}
