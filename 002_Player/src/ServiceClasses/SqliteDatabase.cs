/*
 * Wraps one SQLite database file behind a connection that is opened and closed around each command
 * or query. SetConnection must be called first, since the other instance methods use the
 * connection it creates. Failures are recorded in Error together with the SQL text, shown in a
 * message box, and reported as false or null instead of being thrown. The static Get helpers read
 * one cell as a string, pass it through TextTransformer.Transform and convert it to the needed
 * type.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows;
using System.Data;
using System.Linq;
using DataClasses = Player.DataClasses;
using RenneVan;
using System.Windows.Media;

namespace Player.ServiceClasses
{
    // SQLite db 
    public class SqliteDatabase
    {
        string dbFilePath;
        string _error;
        SQLiteConnection m_dbConnection;

        public string Error { get { return _error; } }

        // Constructor
        public SqliteDatabase()
        {
        }

        // Set connection to db file
        public void SetConnection(string dbName)
        {
            dbFilePath = dbName;
            // Changes the process-wide current directory to the database's folder, which affects
            // every relative path resolved afterwards anywhere in the application.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetFullPath(dbFilePath)));
            m_dbConnection = new SQLiteConnection(@"Data Source=" + dbFilePath + ";Version=3;New=False;");
        }

        // Execute non-query command
        // Create table, insert data etc
        public bool ExecuteCommand(string sql)
        {
            try
            {
                // Error is reset at the start of each call, so it only describes the most recent
                // failure.
                _error = "";
                m_dbConnection.Open();

                using (var cmd = m_dbConnection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }

                m_dbConnection.Close();

            }
            catch (Exception ex)
            {
                // Closing in the catch keeps the connection from staying open after a failed
                // statement, so the next call can open it again.
                m_dbConnection.Close();
                _error = ex.Message + ": " + sql;
                MessageBox.Show(_error);
                return false;
            }

            return true;
        }

        // Retrieve data from db and return as DataTable
        public DataTable ExecuteQuery(string sql)
        {
            try
            {
                _error = "";
                m_dbConnection.Open();

                DataTable dt = new DataTable();
                using (var cmd = m_dbConnection.CreateCommand())
                {
                    SQLiteDataAdapter da = new SQLiteDataAdapter(sql, m_dbConnection);
                    DataSet ds = new DataSet();
                    // Fill loads the results into a DataSet, and only its first table is returned.
                    da.Fill(ds);                    
                    dt = ds.Tables[0];                   
                }

                m_dbConnection.Close();

                return dt;
            }
            catch (Exception ex)
            {
                m_dbConnection.Close();
                _error = ex.Message + ": " + sql;
                MessageBox.Show(_error, "SQLite");
                // Null on failure, so callers must check the result before reading Rows.
                return null;
            }
        }

        // max value of id field in table, 0 when table is empty
        public int GetMaxId(string tableName)
        {
            int idx = 0;
            // The count runs first: a count of zero means an empty table, no max query is made and
            // 0 is returned.
            DataTable dt = ExecuteQuery("select count(id) as 'cnt' from " + tableName);
            if (
                dt != null
                && 0 < dt.Rows.Count
                && 0 < dt.Rows[0].ItemArray[0].GetHashCode())
            {
                DataTable dt1 = ExecuteQuery("select max(id) as 'maxid' from " + tableName);               
                if (0 < dt1.Rows.Count)
                {
                    idx = dt1.Rows[0].ItemArray[0].GetHashCode();
                }
            }
            return idx;
        }

        public static int GetInt(DataTable dataTable, int row, int col)
        {
            return ConversionHelper.ToInt(TextTransformer.Transform(dataTable.Rows[row].ItemArray[col].ToString()));
        }

        public static Int64 GetLong(DataTable dataTable, int row, int col)
        {
            return ConversionHelper.ToLong(TextTransformer.Transform(dataTable.Rows[row].ItemArray[col].ToString()));
        }

        public static bool GetBool(DataTable dataTable, int row, int col)
        {
            int i = GetInt(dataTable, row, col);
            // Any nonzero value, not only 1, reads as true.
            return (i == 0 ? false : true);
        }

        public static float GetFloat(DataTable dataTable, int row, int col)
        {
            return ConversionHelper.ToFloat(TextTransformer.Transform(dataTable.Rows[row].ItemArray[col].ToString()));
        }

        public static string GetString(DataTable dataTable, int row, int col)
        {
            return TextTransformer.Transform(dataTable.Rows[row].ItemArray[col].ToString());
        }

        public static double GetDouble(DataTable dataTable, int row, int col)
        {
            return ConversionHelper.ToDouble(TextTransformer.Transform(dataTable.Rows[row].ItemArray[col].ToString()));
        }

        public static Color GetColor(DataTable dataTable, int row, int col)
        {
            // The text must be a form ColorConverter accepts, such as "#FF0000" or a color name;
            // anything else throws.
            return (Color)ColorConverter.ConvertFromString(GetString(dataTable, row, col));
        }
    }
}
