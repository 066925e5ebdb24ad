/*
 * Tests BuildBATCH on a fresh SQLite file per test: NewData seeds rolls, movements and order
 * links, UI makes the one-row screen input, and Rows flattens a result table into sorted strings.
 * Each seeded roll falls in or out of the batch for one visible reason.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text;
using ReflectionStudio.Core;
using WPFExcelReport;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class BATCHMOVDataTests
    {
        private static void Insert(IntexReptServBLClient proxy, string strTable, params string[] values)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
            {
                // Placeholders :p0, :p1 and so on bind values by position, so callers list them in
                // the table's column order.
                dicParameter["p" + i] = values[i];
            }
            proxy.QueryData("INSERT INTO " + strTable + " VALUES(" + string.Join(",", dicParameter.Keys.Select(k => ":" + k)) + ")", dicParameter);
        }

        // One movement of a roll; rolls enter the batch by their entry date, not the movement's.
        private static void Move(IntexReptServBLClient proxy, string strRoll, string strType, string strCode,
            string strMtr, string strDate, string strOrder, string strLB)
        {
            string[] order = strOrder.Split('/');
            // Article and colour carry trailing spaces; the expected ARTICLE ART1-RED-V1 shows
            // them trimmed.
            Insert(proxy, "WBBEW", "00", "R1", strRoll, "001", strRoll, strMtr, order[0], order[1], order[2],
                "ART1 ", "RED ", "V1", strType, strCode, "R", strDate, "L1", strLB, "P1");
        }

        private static BATCHMOVData NewData()
        {
            // Each call gets a new empty temp file, so each test has its own database, with its
            // tables created by the client.
            IntexReptServBLClient proxy = new IntexReptServBLClient(Path.GetTempFileName());
            // Rolls with their batch and entry date.
            foreach (string strRoll in "1:B100:20261205 2:B100:20261205 3:B100:20261206 4:B100:20261206 5:B100:20261130 6:C200:20261205".Split(' '))
            {
                string[] roll = strRoll.Split(':');
                // Entries are roll:batch:entry date; roll 5 entered before the range and roll 6 is
                // in batch C200.
                Insert(proxy, "WBBST", "00", "R1", roll[0], "001", roll[1], roll[2]);
            }
            Move(proxy, "1", "01", "", "1500", "20261205", "K1/0012/003", "");
            // Booked on 20261120, outside the range, yet counted on its entry date with roll 1:
            // 1500 + 2000 give QTY 2 and MTR 3.5.
            Move(proxy, "2", "10", "", "2000", "20261120", "K1/0012/003", "");
            Move(proxy, "3", "13", "WB15", "1000", "20261206", "K2/0001/001", "");
            // Differs from roll 3 only in the code WB99; just one of the two is expected, under
            // K2-1-1.
            Move(proxy, "4", "13", "WB99", "1000", "20261206", "K2/0001/001", "");
            Move(proxy, "5", "01", "", "1000", "20261215", "K1/0012/003", "");
            Move(proxy, "6", "01", "", "1000", "20261205", "K1/0012/003", "");
            Move(proxy, "1", "20", "AV10", "1500", "20261210", "K1/0012/003", "");
            // Its expected ORDERNO is location, bin and place, L1-EX-P1, not the order.
            Move(proxy, "2", "21", "WB07", "2000", "20261211", "K1/0012/003", "EX");
            Move(proxy, "3", "20", "AV11", "1000", "20261211", "K2/0001/001", "");
            Move(proxy, "6", "20", "AV10", "1000", "20261212", "K1/0012/003", "");
            // The name is stored as its GB2312 bytes read as ISO-8859-1 characters; the expected
            // rows show it decoded back.
            string strSupplier = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes("江南纺织"));
            Insert(proxy, "ABFOLGE", "00", "S1", "K1", "0012", "003");
            Insert(proxy, "LIEFDAT", "00", "S1", strSupplier);
            // K1/0012/003 links to D1/0005/002, expected as D1-5-2 on receipts; K2's blank link
            // leaves K2-1-1.
            Insert(proxy, "ABAUFM", "K1", "0012", "003", "0001", "D1", "0005", "002");
            Insert(proxy, "ABAUFM", "K2", "0001", "001", "0001", "  ", "0000", "000");
            Insert(proxy, "ABPOS", "K1", "0012", "003", "PR");
            Insert(proxy, "ABPOS", "K2", "0001", "001", "PR");
            BATCHMOVData data = new BATCHMOVData();
            data.OracleDB = new OracleConnection();
            data.proxy = proxy;
            return data;
        }

        private static DataRow UI(string strBatch)
        {
            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("BATCHNO", typeof(string));
            tableUI.Columns.Add("WBSRTDATE", typeof(string));
            tableUI.Columns.Add("WBENTDATE", typeof(string));
            return tableUI.Rows.Add(strBatch, "20261201", "20261231");
        }

        private static string[] Rows(DataSet set, string strTable)
        {
            // Sorting keeps the comparison independent of the query's row order.
            return set.Tables[strTable].Rows.Cast<DataRow>()
                .Select(dw => string.Join("|", "WBBDPART ARTICLE WBEWBUCHDAT QTY MTR ORDERNO LSNAME1".Split(' ').Select(c => dw[c])))
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void BuildBATCHReturnsTheBatchRollsInAndOut()
        {
            BATCHMOVData data = NewData();
            // B1 takes in B100 but not C200; roll 3's issue with AV11 is left out, unlike roll 1's
            // with AV10.
            DataSet set = data.BuildBATCH(UI("B1"));
            Assert.Equal(new[]
            {
                "B100|ART1-RED-V1|20261205|2|3.5|D1-5-2|江南纺织",
                "B100|ART1-RED-V1|20261206|1|1|K2-1-1|"
            }, Rows(set, "INCOMEDATA"));
            Assert.Equal(new[]
            {
                "B100|ART1-RED-V1|20261210|1|1.5|K1-12-3|江南纺织",
                "B100|ART1-RED-V1|20261211|1|2|L1-EX-P1|江南纺织"
            }, Rows(set, "ISSUEDATA"));
        }

        [Fact]
        public void ASecondQueryReturnsOnlyItsOwnRows()
        {
            BATCHMOVData data = NewData();
            DataSet set = data.BuildBATCH(UI("NONE"));
            Assert.Empty(set.Tables["INCOMEDATA"].Rows);
            // The C2 result must hold no B100 rows from this earlier query.
            data.BuildBATCH(UI("B1"));
            set = data.BuildBATCH(UI("C2"));
            Assert.Equal(new[] { "C200|ART1-RED-V1|20261205|1|1|D1-5-2|江南纺织" }, Rows(set, "INCOMEDATA"));
            Assert.Equal(new[] { "C200|ART1-RED-V1|20261212|1|1|K1-12-3|江南纺织" }, Rows(set, "ISSUEDATA"));
        }
    }
}
