// Stand-in for the report server's service client. The real client sends each statement to a
// server that runs it on the company's Oracle database; this one runs it on a local SQLite file,
// whose path stands where the server's address would.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace ReflectionStudio.Core
{
    public class IntexReptServBLClient
    {
        // The tables the statements read, with only the columns they name. Metres are REAL so
        // that they divide as Oracle's NUMBER does.
        private static readonly string[] Tables =
        {
            "WBBEW(WBEWMANDANT TEXT,WBEWRWKRS TEXT,WBEWRWLFD TEXT,WBEWPOS TEXT,WBEWSTKNR TEXT,WBEWMTR REAL," +
                "WBEWAUFKRS TEXT,WBEWAUFLFD TEXT,WBEWAUFPOS TEXT,WBEWART TEXT,WBEWFARBE TEXT,WBEWVAR TEXT," +
                "WBEWBS TEXT,WBEWFC TEXT,WBEWWAKZ TEXT,WBEWBUCHDAT TEXT,WBEWLO TEXT,WBEWLB TEXT,WBEWLP TEXT)",
            "WBBST(WBBMANDANT TEXT,WBBRWKRS TEXT,WBBRWLFD TEXT,WBBPOS TEXT,WBBDPART TEXT,WBBEINDAT TEXT)",
            "ABFOLGE(ABFMANDANT TEXT,ABFLIEFNR TEXT,ABFAUFKRS TEXT,ABFAUFLFD TEXT,ABFAUFPOS TEXT)",
            "LIEFDAT(LSMANDANT TEXT,LSLIEFNR TEXT,LSNAME1 TEXT)",
            "ABAUFM(ABAAUFKRS TEXT,ABAAUFLFD TEXT,ABAAUFPOS TEXT,ABAAPOS TEXT,ABADIAUFKRS TEXT,ABADIAUFLFD TEXT,ABADIAUFPOS TEXT)",
            "ABPOS(ABPAUFKRS TEXT,ABPAUFLFD TEXT,ABPAUFPOS TEXT,ABPAUFART TEXT)"
        };

        private readonly string strConnection;

        static IntexReptServBLClient()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
        }

        public IntexReptServBLClient(string databasePath)
        {
            strConnection = "Data Source=" + databasePath;
            foreach (string strTable in Tables)
            {
                QueryData("CREATE TABLE IF NOT EXISTS " + strTable, new Dictionary<string, object>());
            }
        }

        /// <summary>
        /// Runs the statement with its named parameters and returns its result as the first table,
        /// every column as text.
        /// </summary>
        public DataSet QueryData(string strSQL, Dictionary<string, object> dicParameter)
        {
            DataSet dsResult = new DataSet();
            DataTable tbResult = dsResult.Tables.Add();
            using (SqliteConnection connection = new SqliteConnection(strConnection))
            {
                connection.Open();
                connection.CreateFunction("TO_NUMBER", (string strValue) => long.Parse(strValue, CultureInfo.InvariantCulture));
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "PRAGMA case_sensitive_like = ON";
                command.ExecuteNonQuery();
                command.CommandText = strSQL;
                foreach (KeyValuePair<string, object> parameter in dicParameter)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        tbResult.Columns.Add(reader.GetName(i), typeof(string));
                    }
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            values[i] = reader.IsDBNull(i) ? DBNull.Value : (object)Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                        }
                        tbResult.Rows.Add(values);
                    }
                }
            }
            return dsResult;
        }
    }
}
