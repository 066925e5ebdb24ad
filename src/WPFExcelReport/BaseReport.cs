/*
 * Base for reports: once a subclass has filled exAgent's workbook, WriteExcelReport saves it,
 * prints it, or saves and shows it, chosen by PrintType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// 报表基类：按 PrintType 保存、打印或打开已填好的工作簿。
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public ExcelX.ExcelLib.ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// Any other PrintType, null included, does nothing, and fileType is not read here. Errors,
        /// such as an unset exAgent, are logged and swallowed, so the caller never sees them.
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            try
            {
                switch (PrintType)
                {
                    case "JustExcel":
                        exAgent.Save();
                        break;
                    case "DirectPrint":
                        exAgent.PrintOut();
                        break;
                    case "OpenExcel":
                        exAgent.Save();
                        exAgent._app.Visible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
