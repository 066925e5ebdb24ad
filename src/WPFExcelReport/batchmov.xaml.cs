/*
 * Runs a two-part query that lists the rolls entering and leaving batches whose WBBDPART starts
 * with a given prefix, within a yyyyMMdd date range, and turns the result into Excel reports.
 * SetUp stores the Oracle connection and proxy, and Window_Loaded creates the single parameter row
 * dwUI. btnQuery_Click then fills that row and passes it to BATCHMOVData.BuildBATCH. BuildBATCH
 * runs an income query and an issue query through Connect2Proxy. It adds a supplier name to every
 * row and, for income rows, may replace ORDERNO with a linked order. It returns one DataSet
 * holding INCOMEDATA and ISSUEDATA, which is merged into the setUI resource and bound to two
 * grids. The report buttons pass that same setUI to BATCHMOVReport, so a query must run before a
 * report has anything to print.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;


namespace WPFExcelReport
{
    /// <summary>
    /// 同缸出入坯情况报表。
    /// </summary>
    public partial class BATCHMOV : ReflectionStudio.Components.UserControls.DocumentBase
    {
        /// <summary>
        /// Taken from the "OracleDB" entry of the SetUp dictionary and handed to m_Data and to each
        /// report-time BATCHMOVData.
        /// </summary>
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        /// <summary>
        /// Kept so that GenerateReport can build a fresh BATCHMOVData and BATCHMOVReport with the
        /// same global parameters.
        /// </summary>
        private Dictionary<string, object> dicParamater;
        /// <summary>
        /// m_Data serves every query and the Right padding helper; m_DataX is rebuilt for each
        /// report only to supply its exAgent.
        /// </summary>
        private BATCHMOVData m_Data;
        private BATCHMOVData m_DataX;

        /// <summary>
        /// Looked up in the control's resources on every access, so the grids, the query and the
        /// report all share one INTEXDataSet instance.
        /// </summary>
        public INTEXDataSet setUI
        {
            get
            {
                return (INTEXDataSet)TryFindResource("iNTEXDataSet");
            }
        }
        /// <summary>
        /// Holds the DataSet from the latest BuildBATCH call, before it is merged into setUI.
        /// </summary>
        public DataSet setResult;
        private int ThreadCount = 0;
        private int finishedcount = 0;
        private int totalrecord = 0;
        /// <summary>
        /// The only row ever made from tableUI; it is never added to the table and just carries
        /// BATCHNO, WBSRTDATE and WBENTDATE into the data layer.
        /// </summary>
        private DataRow dwUI;
        private BATCHMOVReport m_rpt;
        /// <summary>
        /// True only while btnRegenerateLastInv_Click's query runs; copied into m_Data before each
        /// BuildBATCH.
        /// </summary>
        private bool flagRegenerateLastMonthData = false;
        private ExcelX.ExcelLib.ExcelAgent m_exAgent;
        public OracleCommand orlReadCommand = new OracleCommand();
        private DataTable tableUI;
        private DataSet setANINFOR = new DataSet();
        private string LASTINVDATE;
        private DatePicker dateChooser;


        /// <summary>
        /// 构造函数。
        /// </summary>
        public BATCHMOV()
        {
             InitializeComponent();
            this.Name = "同缸出入坯情况";
            this.Title = "同缸出入坯情况";
        }
        /// <summary>
        /// 初始化控件。
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                // A missing "OracleDB" or "proxy" key throws here; the catch only logs it, so the
                // fields stay null and later queries fail.
                base.SetUp(dicParamater);
                InitializeComponent();
                this.dicParamater = dicParamater;
                OracleDB = (OracleConnection)dicParamater["OracleDB"];
                proxy = (IntexReptServBLClient)dicParamater["proxy"];
                orlReadCommand = OracleDB.CreateCommand();
                // This command is set up once here and no query uses it: GetABFOLGE and GetABAUFM
                // build a fresh command in BATCHMOVData's own orlReadCommand on every call.
                orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value ="";

                m_Data = new BATCHMOVData();
                m_Data.OracleDB = OracleDB;
                m_Data.proxy = proxy;

                // Its schema fixes the three string fields that dwUI carries; the row itself is
                // created later, in Window_Loaded.
                tableUI = new DataTable("UIData");
                tableUI.Columns.Add("BATCHNO", typeof(string));
                tableUI.Columns.Add("WBSRTDATE", typeof(string));
                tableUI.Columns.Add("WBENTDATE", typeof(string));

                // The default range runs from today to today. Only the month is padded for
                // display, because btnQuery_Click pads the month and day anyway.
                txtBMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtBYEAR.Text = DateTime.Now.Year.ToString();
                txtBDAY.Text =  DateTime.Now.Day.ToString();
                txtEMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtEYEAR.Text = DateTime.Now.Year.ToString();
                txtEDAY.Text =  DateTime.Now.Day.ToString();


                flagRegenerateLastMonthData = false;
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        /// <summary>
        /// 处理报表查询事件。
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                finishedcount = 0;
                // Emptied first so rows from an earlier query do not stay beside the new ones
                // after Merge.
                setUI.Clear();
                setUI.AcceptChanges();
                string BEYEAR = txtBYEAR.Text;
                // Each part gets "00" in front and is cut to two characters, e.g. month "3"
                // becomes "03" and "12" stays "12"; the year is used as typed.
                string BEMONTH = m_Data.Right("00" + txtBMONTH.Text, 2);
                string BEDAY = m_Data.Right("00" + txtBDAY.Text, 2);
                string EEYEAR = txtEYEAR.Text;
                string EEMONTH = m_Data.Right("00" + txtEMONTH.Text, 2);
                string EEDAY = m_Data.Right("00" + txtEDAY.Text, 2);

                // Dates become yyyyMMdd text such as "20240307"; the SQL compares them as strings,
                // which keeps the right order only because every part has a fixed width.
                string BEDATE = BEYEAR + BEMONTH + BEDAY;
                string EEDATE = EEYEAR + EEMONTH + EEDAY;

                dwUI["WBSRTDATE"] = BEDATE;
                dwUI["WBENTDATE"] = EEDATE;
 
                // Upper-cased and used as a LIKE prefix, so an empty box matches every batch.
                dwUI["BATCHNO"] = txtBATCHNO.Text.ToUpper();

                m_Data.flagRegenerateLastMonthData = this.flagRegenerateLastMonthData;
                using (new LongOperation(this, "读取符合条件的记录"))
                {   
                     // Runs synchronously under the busy indicator; any exception is only logged,
                     // and the grids keep their previous DataContext.
                     setResult = m_Data.BuildBATCH(dwUI);
                     setUI.Merge(setResult);
                    totalrecord = setUI.ABPOS.Rows.Count;
                    // The master grid shows outgoing rows (ISSUEDATA) and SUMDataGrid shows
                    // incoming rows (INCOMEDATA).
                    this.MasterDg.DataContext = setUI.Tables["ISSUEDATA"];
                    this.SUMDataGrid.DataContext  = setUI.Tables["INCOMEDATA"];
 
                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }

 
         
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dateChooser = (DatePicker)this.FindName("DateChooser");
                // dwUI exists only after Loaded; a query started earlier hits a null row, and the
                // catch block logs it.
                dwUI = tableUI.NewRow();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }
        
         
        private void Date_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenerateReport("JustExcel");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnReport_Click, this handler and btnPrintPreview_Click have no try/catch, so
            // report errors reach the WPF dispatcher.
            GenerateReport("DirectPrint");
        }

        private void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            GenerateReport("OpenExcel");
        }
        /// <summary>
        /// PrintType is "JustExcel", "DirectPrint" or "OpenExcel" from the three buttons; the
        /// report reads the current setUI and writes it through a hidden Excel instance.
        /// </summary>
        public void GenerateReport(string PrintType)
        {
           
            Process[] procOrg = Process.GetProcessesByName("EXCEL");
            using (new LongOperation(this, "读取符合条件的记录"))
            {
                // A new data object is built with the global parameters just to get an exAgent,
                // whose Excel application is hidden before the report uses it.
                m_DataX = new BATCHMOVData(dicParamater);
                m_DataX.exAgent._app.Visible = false;
                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;

                m_rpt = new BATCHMOVReport(dicParamater);
                m_rpt.dsSource = setUI;
                m_rpt.PrintType = PrintType;
                m_rpt.exAgent = m_DataX.exAgent;
                m_rpt.WriteExcelReport("EXCEL");
            }

        }


        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            // btnQuery_Click catches every exception itself, so the flag is always reset to false
            // after this single run.
            this.flagRegenerateLastMonthData = true;
            btnQuery_Click(null, null);
            this.flagRegenerateLastMonthData = false;
        } 

        private void SUMDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }

    /// <summary>
    /// 数据集，集中处理界面显示数据。(数据层)
    /// </summary>
    public class BATCHMOVData : BaseFunction
    {
        /// <summary>
        /// Set by BATCHMOV before each BuildBATCH call.
        /// </summary>
        public bool flagRegenerateLastMonthData;
        /// <summary>
        /// Filled only by the parameterless constructor; an instance built with the dictionary
        /// constructor keeps an empty list and an empty TrisInclude.
        /// </summary>
        private ArrayList ListTris = new ArrayList();
        private string TrisInclude = "";
        private List<WGSummary> ListWGSummary;
        public int ThreadCount;


        /// <summary>
        /// Shared by GetIncomeData and GetIssueData and returned by both; it lives as long as the
        /// instance, so tables from earlier runs stay in it unless they are cleared.
        /// </summary>
        private DataSet set4Return = new DataSet();
        private string OrderNum;
        private DataTable tbWGSummary;
        /// <summary>
        /// 类型构造函数。
        /// </summary>
        public BATCHMOVData()
        {
            BuildTrisList();
        }
        /// <summary>
        /// Used for report generation; it leaves the transaction-type list unbuilt.
        /// </summary>
        public BATCHMOVData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }
        /// <summary>
        /// 布卷交易资料摘要。
        /// </summary>
        private void BuildTrisList()
        {
            // A new list is created on each call, so calling it again replaces the entries instead
            // of adding duplicates.
            ListTris = new ArrayList();
            TrisInclude = "01;10;11;13;";
            // Each entry pairs a transaction code with a sign ("+" or "-") and a display label;
            // the list holds 29 entries.
            TrisType ts = new TrisType("01", "+", "净长");
            ListTris.Add(ts);
            ts = new TrisType("10", "+", "货物收入");
            ListTris.Add(ts);
            ts = new TrisType("11", "+", "货物收入");
            ListTris.Add(ts);
            ts = new TrisType("12", "-", "销售返回");
            ListTris.Add(ts);
            ts = new TrisType("13", "+", "产品录入");
            ListTris.Add(ts);
            ts = new TrisType("20", "-", "货物发出");
            ListTris.Add(ts);
            ts = new TrisType("21", "+", "货物进入");
            ListTris.Add(ts);
            ts = new TrisType("26", "-", "旧布卷减少");
            ListTris.Add(ts);
            ts = new TrisType("27", "+", "新布卷增加");
            ListTris.Add(ts);
            ts = new TrisType("31", "-", "发货");
            ListTris.Add(ts);
            ts = new TrisType("32", "+", "退货");
            ListTris.Add(ts);
            ts = new TrisType("36", "-", "生产消耗");
            ListTris.Add(ts);
            ts = new TrisType("40", "-", "等级修改减少");
            ListTris.Add(ts);
            ts = new TrisType("41", "-", "等级修改增加");
            ListTris.Add(ts);
            ts = new TrisType("42", "+", "库存修正减少");
            ListTris.Add(ts);
            ts = new TrisType("43", "+", "库存修正增加");
            ListTris.Add(ts);
            ts = new TrisType("48", "-", "生产差异-");
            ListTris.Add(ts);
            ts = new TrisType("49", "+", "生产差异+");
            ListTris.Add(ts);
            ts = new TrisType("51", "+", "消耗差异");
            ListTris.Add(ts);
            ts = new TrisType("61", "-", "留位");
            ListTris.Add(ts);
            ts = new TrisType("62", "+", "取消留位");
            ListTris.Add(ts);
            ts = new TrisType("64", "+", "留位剪布");
            ListTris.Add(ts);
            ts = new TrisType("65", "+", "锁定");
            ListTris.Add(ts);
            ts = new TrisType("66", "+", "解锁");
            ListTris.Add(ts);
            ts = new TrisType("69", "+", "其他修正");
            ListTris.Add(ts);
            ts = new TrisType("80", "+", "发票数量");
            ListTris.Add(ts);
            ts = new TrisType("88", "-", "价值更改-");
            ListTris.Add(ts);
            ts = new TrisType("89", "+", "价值更改");
            ListTris.Add(ts);
            ts = new TrisType("IN", "+", "系统自动调节");
            ListTris.Add(ts);
        }

        /// <summary>
        /// 查询进入同缸的所有布卷清单。
        /// </summary>
        public DataSet GetIncomeData(DataRow dwUI)
        {

            // Returns set4Return, not dsReturn, so a caller sees both this run's INCOMEDATA and
            // any other tables already in the shared set.
            DataSet dsReturn = new DataSet();
            DataTable dtReturn = null;
            string BEGINDATE = dwUI["WBSRTDATE"].ToString().Trim();
            string ENDDATE = dwUI["WBENTDATE"].ToString().Trim();
            string BATCHNO = dwUI["BATCHNO"].ToString().Trim();
             
            try
            {
                OracleCommand tmpOrlComm = OracleDB.CreateCommand();
                // Joins movement rows to stock rows on the four key columns and keeps codes 01/10,
                // or 13 with WB15, with WAKZ 'R'. It filters the date on WBBEINDAT, aliased
                // WBEWBUCHDAT so both result tables share column names. QTY counts rolls and MTR
                // sums WBEWMTR/1000: rolls of 50000, 48000 and 52000 give QTY 3 and MTR 150.
                // TO_NUMBER drops leading zeros in ORDERNO, so lfd "0012" shows as 12.
                tmpOrlComm.CommandText = " SELECT B.WBBDPART,B.WBBEINDAT AS WBEWBUCHDAT,COUNT(A.WBEWSTKNR) AS QTY,SUM(A.WBEWMTR/1000) AS MTR, " +
                                        "        A.WBEWAUFKRS||'-'||TO_NUMBER(A.WBEWAUFLFD)||'-'||TO_NUMBER(A.WBEWAUFPOS) AS ORDERNO,'' AS LSNAME1, " +
                                        "        TRIM(A.WBEWART)||'-'||TRIM(A.WBEWFARBE)||'-'||A.WBEWVAR AS ARTICLE, " +
                                        "        A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS " +
                                        " FROM WBBEW A ,WBBST B WHERE A.WBEWMANDANT = B.WBBMANDANT " +
                                        " AND A.WBEWRWKRS = B.WBBRWKRS AND A.WBEWRWLFD = B.WBBRWLFD " +
                                        " AND A.WBEWPOS = B.WBBPOS AND (A.WBEWBS IN ('01','10') OR (A.WBEWBS = '13' AND trim(A.WBEWFC) = 'WB15')) " +
                                        " AND A.WBEWWAKZ = 'R' AND B.WBBDPART LIKE :BATCHNO||'%' "+
                                        " AND B.WBBEINDAT>=:BEGINDATE AND B.WBBEINDAT<=:ENDDATE"+
                                        " GROUP BY B.WBBDPART,B.WBBEINDAT,A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS,A.WBEWART,A.WBEWFARBE,A.WBEWVAR "  ;
                tmpOrlComm.Parameters.Add("BATCHNO", OracleType.NVarChar).Value = BATCHNO;
                tmpOrlComm.Parameters.Add("BEGINDATE", OracleType.NVarChar).Value = BEGINDATE;
                tmpOrlComm.Parameters.Add("ENDDATE", OracleType.NVarChar).Value = ENDDATE;

                // Connect2Proxy returns a DataSet; an empty result (no tables) skips the whole
                // block and returns set4Return as it stands.
                dsReturn = Connect2Proxy(tmpOrlComm);

                if (dsReturn.Tables.Count > 0)
                {
                    dtReturn = dsReturn.Tables[0];
                    dtReturn.TableName = "INCOMEDATA";
                    SetDefault(dtReturn);
                    dsReturn.AcceptChanges();
                    foreach (DataTable tb in dsReturn.Tables)
                    {
                        // Each result table is copied into its own DataSet so the lookups below
                        // can add their ABFOLGE table beside it.
                        DataSet ds = new DataSet();
                        ds = ImportDataTable(ds, tb);
                        DataTable tbABPOS = ds.Tables["INCOMEDATA"];
                        foreach (DataRow dwABP in tbABPOS.Rows)
                        {
                            // GetABFOLGE fills LSNAME1 on the row; GetABAUFM then may replace
                            // ORDERNO with the linked order from ABAUFM.
                            ds = GetABFOLGE(ds, dwABP);
                            ds = GetABAUFM(ds, dwABP);
                        }
                        if (set4Return.Tables.Contains("INCOMEDATA"))
                        {
                            // Cleared before merging so INCOMEDATA holds only this run's rows; the
                            // ABFOLGE table in ds is merged in as well.
                            set4Return.Tables["INCOMEDATA"].Clear();
                        }
                        set4Return.Merge(ds); 
                    }


                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                // Logged and rethrown, so BuildBATCH's catch decides what the screen gets.
                throw;
            }
            return set4Return;
        }
        /// <summary>
        /// 查询同缸发出的所有布卷清单。
        /// </summary>
        public DataSet GetIssueData(DataRow dwUI)
        {
            // Returns the same shared set4Return as GetIncomeData, now holding ISSUEDATA as well.
            DataSet dsReturn = new DataSet();
            DataTable dtReturn = null;
            string BEGINDATE = dwUI["WBSRTDATE"].ToString().Trim();
            string ENDDATE = dwUI["WBENTDATE"].ToString().Trim();
            string BATCHNO = dwUI["BATCHNO"].ToString().Trim();

            try
            {
                OracleCommand tmpOrlComm = OracleDB.CreateCommand();
                // Two branches are joined with UNION ALL and filtered on WBEWBUCHDAT. Code 20 with
                // AV10 gives ORDERNO from the order key with leading zeros removed. Code 21 with
                // WB07 and WBEWLB 'EX' gives ORDERNO as WBEWLO-WBEWLB-WBEWLP, with no number
                // conversion.
                tmpOrlComm.CommandText = " SELECT B.WBBDPART,A.WBEWBUCHDAT,COUNT(A.WBEWSTKNR) AS QTY,SUM(A.WBEWMTR/1000) AS MTR, " +
                                         "        A.WBEWAUFKRS||'-'||TO_NUMBER(A.WBEWAUFLFD)||'-'||TO_NUMBER(A.WBEWAUFPOS) AS ORDERNO,'' AS LSNAME1, " +
                                         "        TRIM(A.WBEWART)||'-'||TRIM(A.WBEWFARBE)||'-'||A.WBEWVAR AS ARTICLE, " +
                                         "        A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS " +
                                         " FROM WBBEW A ,WBBST B " +
                                         " WHERE A.WBEWMANDANT = B.WBBMANDANT AND A.WBEWRWKRS = B.WBBRWKRS  "+
                                         " AND A.WBEWRWLFD = B.WBBRWLFD AND A.WBEWPOS = B.WBBPOS " +
                                         " AND A.WBEWWAKZ = 'R' AND A.WBEWBS = '20' AND trim(A.WBEWFC) = 'AV10' AND B.WBBDPART LIKE :BATCHNO||'%' " +
                                         " AND A.WBEWBUCHDAT>=:BEGINDATE AND A.WBEWBUCHDAT<=:ENDDATE" +
                                         " GROUP BY B.WBBDPART,A.WBEWBUCHDAT,A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS,A.WBEWART,A.WBEWFARBE,A.WBEWVAR "  +
                                         " union all "  +
                                         " select B.WBBDPART,A.WBEWBUCHDAT,COUNT(A.WBEWSTKNR) AS QTY,SUM(A.WBEWMTR/1000) AS MTR, " +
                                         "        A.WBEWLO||'-'||A.WBEWLB||'-'||A.WBEWLP AS ORDERNO,'' AS LSNAME1, " +
                                         "        TRIM(A.WBEWART)||'-'||TRIM(A.WBEWFARBE)||'-'||A.WBEWVAR AS ARTICLE, " +
                                         "        A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS " +
                                         " FROM WBBEW A ,WBBST B " +
                                         " WHERE A.WBEWMANDANT = B.WBBMANDANT AND A.WBEWRWKRS = B.WBBRWKRS " +
                                         " AND A.WBEWRWLFD = B.WBBRWLFD AND A.WBEWPOS = B.WBBPOS " +
                                         " AND A.WBEWWAKZ = 'R' AND A.WBEWBS = '21' AND trim(A.WBEWFC) = 'WB07' " +
                                         " AND A.WBEWLB = 'EX' AND B.WBBDPART LIKE :BATCHNO||'%' " +
                                         " AND A.WBEWBUCHDAT>=:BEGINDATE AND A.WBEWBUCHDAT<=:ENDDATE" +
                                         " GROUP BY B.WBBDPART,A.WBEWBUCHDAT,A.WBEWLO,A.WBEWLB,A.WBEWLP,A.WBEWAUFKRS,A.WBEWAUFLFD,A.WBEWAUFPOS,A.WBEWART,A.WBEWFARBE,A.WBEWVAR "  ;
                tmpOrlComm.Parameters.Add("BATCHNO", OracleType.NVarChar).Value = BATCHNO;
                tmpOrlComm.Parameters.Add("BEGINDATE", OracleType.NVarChar).Value = BEGINDATE;
                tmpOrlComm.Parameters.Add("ENDDATE", OracleType.NVarChar).Value = ENDDATE;
                dsReturn = Connect2Proxy(tmpOrlComm);

                if (dsReturn.Tables.Count > 0)
                {
                    dtReturn = dsReturn.Tables[0];
                    dtReturn.TableName = "ISSUEDATA";
                    SetDefault(dtReturn);
                    dsReturn.AcceptChanges();
                    foreach (DataTable tb in dsReturn.Tables)
                    {
                        DataSet ds = new DataSet();
                        ds = ImportDataTable(ds, tb);
                        DataTable tbABPOS = ds.Tables["ISSUEDATA"];
                        // Only the supplier lookup runs for issue rows, so their ORDERNO keeps the
                        // value built in SQL.
                        foreach (DataRow dwABP in tbABPOS.Rows)
                        {
                            ds = GetABFOLGE(ds, dwABP);
                        }
                        if (set4Return.Tables.Contains("ISSUEDATA"))
                        {
                            // Cleared first for the same reason as INCOMEDATA: the shared set must
                            // hold only this run's issue rows.
                            set4Return.Tables["ISSUEDATA"].Clear();
                        }
                        set4Return.Merge(ds); 
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }
            return set4Return;
        }

        /// <summary>
        /// 获取订单的供应商名称。
        /// </summary>
        public DataSet GetABFOLGE(DataSet dsTarget, DataRow dwABPOS)
        {
            // Matches ABFOLGE to LIEFDAT for client '00' and the row's order key (trimmed), and
            // writes the supplier name back into the caller's row.
            string TableName = "ABFOLGE";
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.CommandText =
                    "SELECT DISTINCT B.LSNAME1 " +
                    "FROM ABFOLGE A,LIEFDAT B " +
                    "WHERE A.ABFMANDANT = B.LSMANDANT AND A.ABFLIEFNR = B.LSLIEFNR " +
                    "AND ABFMANDANT = '00' AND ABFAUFKRS = :ABFAUFKRS " +
                    "AND ABFAUFLFD = :ABFAUFLFD " +
                    "AND ABFAUFPOS = :ABFAUFPOS " +
                    "";
                orlReadCommand.Parameters.Add("ABFAUFKRS", OracleType.NVarChar).Value = dwABPOS["WBEWAUFKRS"].ToString().Trim();
                orlReadCommand.Parameters.Add("ABFAUFLFD", OracleType.NVarChar).Value = dwABPOS["WBEWAUFLFD"].ToString().Trim();
                orlReadCommand.Parameters.Add("ABFAUFPOS", OracleType.NVarChar).Value = dwABPOS["WBEWAUFPOS"].ToString().Trim();

                dsResult = Connect2Proxy(orlReadCommand);
                byte[] b;
                string s;

                if (dsResult.Tables.Count > 0)
                {    //调整字符编码
                    dsResult.Tables[0].TableName = TableName;
                    string ColumnName = "";

                    foreach (DataRow dw in dsResult.Tables[TableName].Rows)
                    {
                        ColumnName = "LSNAME1";
                        // Every character becomes one ISO-8859-1 byte (characters above U+00FF
                        // become '?'), and the bytes are then read as GB2312 text.
                        b = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw[ColumnName].ToString().Trim());
                        s = System.Text.Encoding.GetEncoding("gb2312").GetString(b);
                        dw[ColumnName] = s;
                        // With several distinct suppliers, each one overwrites the last, so the
                        // row keeps the name from the final result row; with none, LSNAME1 stays
                        // ''.
                        dwABPOS["LSNAME1"] = dw["LSNAME1"];
                    }
                }
                foreach (DataTable dt in dsResult.Tables)
                {
                    // dsTarget keeps only the suppliers of the most recent row, because the table
                    // is cleared before each import.
                    if (dsTarget.Tables.Contains(TableName))
                    {
                        dsTarget.Tables[TableName].Clear();
                    }
                    dsTarget = ImportDataTable(dsTarget, dt);
                }
                dsTarget.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; dsTarget comes back unchanged and the row keeps
                // whatever LSNAME1 it had.
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsTarget;

        }
        /// <summary>
        /// 获取生产订单主信息。
        /// </summary>
        public DataSet GetABAUFM(DataSet dsTarget, DataRow dwABPOS)
        {
            // Looks up the order on position '0001' whose ABPOS type is 'PR'. Unlike GetABFOLGE,
            // the key values are passed untrimmed.
            string TableName = "ABAUFM"; 
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.CommandText =
                    "SELECT distinct ABADIAUFKRS||'-'||TO_NUMBER(ABADIAUFLFD)||'-'||TO_NUMBER(ABADIAUFPOS) AS DIORDER,ABADIAUFKRS " +
                    "FROM ABAUFM,ABPOS " +
                    "WHERE ABAAUFKRS = ABPAUFKRS AND ABAAUFLFD = ABPAUFLFD  " +
                    " AND ABAAUFPOS = ABPAUFPOS AND ABAAPOS ='0001' AND ABPAUFART = 'PR' " +
                    "and  ABAAUFKRS = :ABAAUFKRS AND ABAAUFLFD=:ABAAUFLFD AND ABAAUFPOS=:ABAAUFPOS";
                orlReadCommand.Parameters.Add("ABAAUFKRS", OracleType.NVarChar).Value = dwABPOS["WBEWAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ABAAUFLFD", OracleType.NVarChar).Value = dwABPOS["WBEWAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("ABAAUFPOS", OracleType.NVarChar).Value = dwABPOS["WBEWAUFPOS"].ToString();
           
                dsResult = Connect2Proxy(orlReadCommand);
                  
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = TableName;
                   

                    foreach (DataRow dw in dsResult.Tables[TableName].Rows)
                    {
                        // Only an ABADIAUFKRS of exactly two spaces is skipped; any other value
                        // replaces ORDERNO with DIORDER, and if several rows qualify the last one
                        // wins.
                        if (dw["ABADIAUFKRS"].ToString() != "  ")
                            dwABPOS["ORDERNO"] = dw["DIORDER"].ToString();
  }


                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            // The lookup result is not imported; only the change to dwABPOS["ORDERNO"] has an
            // effect.
            return dsTarget;
        }


        /// <summary>
        /// 生成同缸的进入及发出交易记录。
        /// </summary>
        public DataSet BuildBATCH(DataRow dwUI)
        {
            // Income is queried before issue; if either throws, the catch returns this possibly
            // empty set and the "查询完成" end status is not raised.
            DataSet dsReturn = new DataSet();
             
            
            try
            {
                EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.Start);
                GetIncomeData(dwUI);
                // GetIncomeData and GetIssueData both fill and return the same instance field
                // set4Return, so the second call returns a set that already holds INCOMEDATA and
                // ISSUEDATA.
                dsReturn.Merge(GetIssueData(dwUI));
                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.End);
            }
            catch (Exception ex)
            {
                Tracer.Error(ABPOS + ex.StackTrace, ex);
            }
            return dsReturn;
        }

    }
}
