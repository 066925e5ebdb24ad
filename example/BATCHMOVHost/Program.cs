using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Windows;
using ReflectionStudio.Core;
using WPFExcelReport;

namespace BATCHMOVHost
{
    /// <summary>
    /// The shell's part, and no more: sets up the batch movement document and shows it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            // The statements only pass through the connection on their way to the report server.
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new IntexReptServBLClient(args.Length > 0 ? args[0] : "intex.db");
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELInventory.xls";
            BATCHMOV document = new BATCHMOV();
            document.SetUp(dicParamater);
            new Application().Run(new Window { Title = document.Title, Content = document });
        }
    }
}
