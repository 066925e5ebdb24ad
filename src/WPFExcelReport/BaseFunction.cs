/*
 * Base for the data classes: holds the Oracle connection, report-server client and Excel agent,
 * with helpers that send a command to the server and tidy or merge the DataTables it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core;

namespace WPFExcelReport
{
    /// <summary>
    /// 数据层基类：连接、报表服务代理及公用函数。
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelX.ExcelLib.ExcelAgent exAgent;
        public DataSet dsResult;
        public OracleCommand orlReadCommand;
        public string ABPOS = "";

        public BaseFunction()
        {
        }

        /// <summary>
        /// Only the Excel agent is made; the dictionary is not read here, so proxy and OracleDB
        /// stay null until set.
        /// </summary>
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelX.ExcelLib.ExcelAgent();
        }

        /// <summary>
        /// Gives the last intLength characters: Right("0012", 2) gives "12", and a string no longer
        /// than intLength comes back whole.
        /// </summary>
        public string Right(string strValue, int intLength)
        {
            return strValue.Length <= intLength ? strValue : strValue.Substring(strValue.Length - intLength);
        }

        /// <summary>
        /// Hands the command's text and parameters to the report server and returns its result.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>();
            // A later parameter with the same name overwrites an earlier one; only the text and
            // this map reach the server, not the command's connection.
            foreach (OracleParameter orlParameter in orlCommand.Parameters)
            {
                dicParameter[orlParameter.ParameterName] = orlParameter.Value;
            }
            return proxy.QueryData(orlCommand.CommandText, dicParameter);
        }

        /// <summary>
        /// Fills each DBNull with its column type's empty value.
        /// </summary>
        public void SetDefault(DataTable tbData)
        {
            foreach (DataRow dwData in tbData.Rows)
            {
                foreach (DataColumn dcData in tbData.Columns)
                {
                    if (dwData[dcData] == DBNull.Value)
                    {
                        // Value types get their default, e.g. 0 for an Int32 column; tables from
                        // QueryData have only string columns, so there every null becomes "".
                        dwData[dcData] = dcData.DataType == typeof(string) ? "" : Activator.CreateInstance(dcData.DataType);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the table's rows into the set's table of that name, added when missing.
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable tbSource)
        {
            if (!dsTarget.Tables.Contains(tbSource.TableName))
            {
                dsTarget.Tables.Add(tbSource.Clone());
            }
            DataTable tbTarget = dsTarget.Tables[tbSource.TableName];
            // There is no duplicate check: importing the same table twice doubles its rows.
            foreach (DataRow dwSource in tbSource.Rows)
            {
                tbTarget.ImportRow(dwSource);
            }
            return dsTarget;
        }
    }
}
