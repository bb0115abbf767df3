/*
 * Wraps one SQLite connection, which callers reach either through the shared instance from
 * GetInstance or through a directly created object. Open must run before any query method, because
 * each query method builds its command from the stored connection; Close ends that connection.
 * Every query method catches all exceptions and reports failure by returning false or null instead
 * of throwing. Values from a NameValueCollection are bound as named parameters. The blob helpers
 * read column 0 of each result row in chunks and write byte arrays as a separate parameter.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace PasswordManager.Services
{
    public class SqliteDatabase
    {
        /// <summary>
        /// Created on the first GetInstance call and then kept for the life of the process.
        /// </summary>
        static   SqliteDatabase instance = null;
        string databaseName = "";
        /// <summary>
        /// Set only by Open and QueryTable when they fail. Each query method clears it when it
        /// starts.
        /// </summary>
        string error = "";
        SQLiteConnection connection = null;

        public string Error
        {
            get { return error; }
        }

        public SqliteDatabase()
        {
        }
        public static SqliteDatabase GetInstance()
        {
            if (instance == null)
            {
                instance = new SqliteDatabase();
            }
            return instance;
        }
        /// <summary>
        /// Changes the process working directory to the database's folder before connecting, so
        /// relative paths resolved later in the process start from that folder. A failure is
        /// recorded in Error and not thrown, so callers learn of it only by checking Error.
        /// </summary>
        public void Open(string dbName)
        {
            databaseName = dbName;
            try
            {
                // GetFullPath resolves a relative dbName against the current directory first, so
                // the directory set here is the one that already holds the file.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetFullPath(databaseName)));
                connection = new SQLiteConnection("Data Source=" + databaseName + ";Version=3;New=True;Compress=True;");
                connection.Open();
            }
            catch (Exception ex)
            {
                error = ex.Message + ": " + databaseName;
                LogError(error);
            }
        }
        public void Close()
        { 
            connection?.Close(); 
        }

        /// <summary>
        /// Runs a statement without parameters. It returns false on any exception, including the
        /// case where Open never created a connection.
        /// </summary>
        public bool ExecuteSql(string SQLcommand)
        {
            try
            {
                error = "";
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = SQLcommand;
                    LogCommand(command);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogError(ex.Message + ": " + SQLcommand);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns the blobs of column 0 from all result rows joined into one array, an empty array
        /// when no rows match, and null on failure. Unlike QueryTable, it needs a non-null
        /// parameters collection; a null collection throws inside the try, so the method also
        /// returns null.
        /// </summary>
        public byte[] selectBlobWithReader(string SQLcommand, System.Collections.Specialized.NameValueCollection parameters)
        {
            try
            {
                error = "";
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = SQLcommand;
                    foreach (string pName in parameters.AllKeys)
                    {
                        // A NameValueCollection holds strings, so each parameter is bound as text.
                        // A key added more than once yields its values joined with commas.
                        command.Parameters.AddWithValue(pName, parameters[pName]);
                    }
                    LogCommand(command);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            while (reader.Read())
                            {
                                byte[] b = readBlobData(reader);
                                ms.Write(b, 0, b.Length);
                            }
                            reader.Close();
                            return ms.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex.Message + ": " + SQLcommand);
                return null;
            }
            
        }
        /// <summary>
        /// Binds the text parameters first and then blobBytes under blobParameterName. It returns
        /// true only when at least one row changed, so an update that matches no row also returns
        /// false.
        /// </summary>
        internal bool updateBlob(string SQLcommand, System.Collections.Specialized.NameValueCollection parameters, string blobParameterName, byte[] blobBytes)
        {
            try
            {
                error = "";
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = SQLcommand;
                    foreach (string pName in parameters.AllKeys)
                    {
                        command.Parameters.AddWithValue(pName, parameters[pName]);
                    }
                    command.Parameters.AddWithValue(blobParameterName, blobBytes);

                    LogCommand(command);
                        return (command.ExecuteNonQuery() > 0);
                    
                }
            }
            catch (Exception ex)
            {
                LogError(ex.Message + ": " + SQLcommand);
                return false;
            }

        }
        /// <summary>
        /// Reads column 0 of the current row in 2048-byte pieces, moving offset forward by what
        /// GetBytes returned, until GetBytes returns 0. A 5000-byte blob is read as 2048, 2048 and
        /// 904 bytes, and a read of 0 then ends the loop.
        /// </summary>
        private byte[] readBlobData(SQLiteDataReader dataReader)
        {
            // create a buffer to read the data into
            byte[] buffer = new byte[2048];

            // manage the stream position manually
            long bytesRead = 0;
            long offset = 0;

            // this is the stream that will hold the blob
            using (MemoryStream stream = new MemoryStream())
            {
                while ((bytesRead = dataReader.GetBytes(0, offset, buffer, 0, buffer.Length)) > 0)
                {
                    // write the data to the stream
                    stream.Write(buffer, 0, (int)bytesRead);

                    // set the new offset
                    offset += bytesRead;
                }

                // return the stream as a byte array
                return stream.ToArray();
            }
        }
        /// <summary>
        /// Works like ExecuteSql but binds text parameters. The count of affected rows is not
        /// checked, so true means only that no exception was thrown.
        /// </summary>
        public bool ExecuteSqlWithParameters(string SQLcommand, System.Collections.Specialized.NameValueCollection parameters)
        {
            try
            {
                error = "";
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = SQLcommand;
                    foreach (string pName in parameters.AllKeys)
                    {
                        command.Parameters.AddWithValue(pName, parameters[pName]);
                    }
                    LogCommand(command);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogError(ex.Message + ": " + SQLcommand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a DataSet through an adapter and returns its first table, and parameters may be
        /// null here. On failure it returns null and stores in Error the message, the SQL text, the
        /// stack trace, and the inner exception's message and trace when there is one.
        /// </summary>
        public DataTable QueryTable(string SQLcommand, System.Collections.Specialized.NameValueCollection parameters)
        {

            try
            {
                error = "";
                DataTable table = new DataTable();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = SQLcommand;
                    if (parameters != null)
                    {
                        foreach (string pName in parameters.AllKeys)
                        {
                            command.Parameters.AddWithValue(pName, parameters[pName]);
                        }
                    }
                    LogCommand(command);
                    SQLiteDataAdapter scriptAdapter = new SQLiteDataAdapter(command);
                    DataSet scriptParamsDataSet = new DataSet();
                    scriptAdapter.Fill(scriptParamsDataSet);

                    // A statement that produces no result set leaves the DataSet with no tables.
                    // This index then throws, and the method returns null.
                    table = scriptParamsDataSet.Tables[0];
                  

                }
                return table;
}

            catch (Exception ex)
            {
                error = ex.Message + ": " + SQLcommand + "\r\n" + ex.StackTrace;
              if(ex.InnerException != null)
                {
                    error += ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace;
                }
                LogError(error);
                return null;
            }
        }

        /// <summary>
        /// Writes only the command text to the console, and parameter values are not printed.
        /// </summary>
        public void LogCommand(SQLiteCommand command)
        {
            string sql = command.CommandText;
            System.Console.WriteLine(sql);
        }
        public void LogError(string message)
        {
        }

    }
}
