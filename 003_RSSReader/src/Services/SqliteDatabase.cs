/*
 * Runs SQL against one SQLite connection held by a lazily created shared instance, sqlite.
 * setConnection must open the connection before any query method is called, and closeConnection
 * releases it and its pooled handles. Each query method builds a command, binds named parameters,
 * prints the SQL with values filled in to the console, and runs it. An exception is caught inside
 * the method, logged to standard error and turned into a failure value: false, null or -1.
 * executeSqlString, executeSqlWithParams, executeSqlSelect and executeScalar also keep the message
 * in Error.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace RSSReader.Services
{
    public class SqliteDatabase
    {
        private static SqliteDatabase _sqliteDb;

        private string strDbName;

        private string strError;

        /// <summary>
        /// Null until setConnection and again after closeConnection; a query method called then
        /// throws inside its try and returns its failure value.
        /// </summary>
        private SQLiteConnection sqlConnection;

        /// <summary>
        /// Each query method first resets this to empty, but only executeSqlString,
        /// executeSqlWithParams, executeSqlSelect and executeScalar fill it on failure; the others
        /// log only, so it stays empty after they fail.
        /// </summary>
        public string Error
        {
            get { return strError; }
        }
        #region открытие и закрытие функции с sqlite

        public SqliteDatabase()
        {
        }
        /*
            Экземпляр класса в виде одиночки
        */
        public static SqliteDatabase sqlite
        {
            // Created on first access without opening anything; setConnection has to be called on
            // this shared instance before queries.
            get
            {
                if (_sqliteDb == null)
                {
                    _sqliteDb = new SqliteDatabase();
                }
                return _sqliteDb;
            }
        }
        /*
            открыть соединение
        */
        public void setConnection(string dbName)
        {
            this.strDbName = dbName;
            // SQLite creates the file at dbName when it is missing, so the folder that holds it
            // has to exist already.
            this.sqlConnection = new SQLiteConnection("Data Source=" + this.strDbName + ";Version=3;New=True;Compression=True;");
            this.sqlConnection.Open();

        }
        /*
            закрыть соединение
        */
        public void closeConnection()
        {
            // Must follow setConnection; afterwards the connection is null, so a second call
            // throws.
            this.sqlConnection.Close();
            this.sqlConnection.Dispose();
            this.sqlConnection = null;
            // Clearing the pools and running pending finalizers lets pooled or unfinalized SQLite
            // objects release their handles on the database file.
            SQLiteConnection.ClearAllPools();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion
        /// <summary>
        /// Runs the text as given and reports only whether it threw; a statement that changes no
        /// rows still returns true.
        /// </summary>
        public bool executeSqlString(string query)
        {
            try
            {
                this.strError = "";
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    this.debugQuery(command);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                this.strError = ex.Message + ": " + query;
                this.debugError(this.strError);
                return false;
            }
            return true;
        }
        /*
            Выполнить запрос sqlite, возвращает результат о выполнении
        */
        public bool executeSqlWithParams(string query, NameValueCollection paramsValue)
        {
            try
            {
                this.strError = "";
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    // Every value binds as a string, since NameValueCollection holds strings; a
                    // key added twice binds its values joined with commas, and names must match
                    // the placeholders, e.g. "@id".
                    string[] allKeys = paramsValue.AllKeys;
                    for (int i = 0; i < allKeys.Length; i++)
                    {
                        string name = allKeys[i];
                        command.Parameters.AddWithValue(name, paramsValue[name]);
                    }
                    this.debugQuery(command);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                this.strError = ex.Message + ": " + query;
                this.debugError(this.strError);
                return false;
            }
            return true;
        }
        /*
            Выполнить запрос SELECT
        */
        public DataTable executeSqlSelect(string query, NameValueCollection paramsValue = null)
        {
            // Parameters may be null here; on failure the result is null.
            DataTable result;
            try
            {
                this.strError = "";
                DataTable dataTable = new DataTable();
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    if (paramsValue != null)
                    {
                        string[] allKeys = paramsValue.AllKeys;
                        for (int i = 0; i < allKeys.Length; i++)
                        {
                            string name = allKeys[i];
                            command.Parameters.AddWithValue(name, paramsValue[name]);
                        }
                    }
                    this.debugQuery(command);
                    // The adapter fills a DataSet and its first table is returned; a SELECT
                    // matching no rows still gives a table with its columns and zero rows.
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet dataSet = new DataSet();
                    adapter.Fill(dataSet);
                    dataTable = dataSet.Tables[0];
                }
                result = dataTable;
            }
            catch (Exception ex)
            {
                this.strError = ex.Message + ": " + query;
                this.debugError(this.strError);
                result = null;
            }
            return result;
        }
        /*
            Выполнить запрос COUNT
        */
        public int executeScalar(string query, NameValueCollection paramsValue)
        {
            int result;
            try
            {
                this.strError = "";

                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    string[] allKeys = paramsValue.AllKeys;
                    for (int i = 0; i < allKeys.Length; i++)
                    {
                        string name = allKeys[i];
                        command.Parameters.AddWithValue(name, paramsValue[name]);
                    }
                    this.debugQuery(command);
                    // The scalar goes through its string form: a COUNT of 5 gives 5, while a
                    // non-numeric value, a NULL or a missing row throws into the catch and gives
                    // -1.
                    result = Convert.ToInt32(command.ExecuteScalar().ToString());
                    return result;
                }
            }
            catch (Exception ex)
            {
                this.strError = ex.Message + ": " + query;
                this.debugError(this.strError);
                result = -1;
            }
            return result;
        }
        /*
            Выполнить SQL запрос с BLOB. Возвращает объект byte[]
        */
        public byte[] selectBlobWithReader(string query, NameValueCollection paramsValue)
        {
            // Joins column 0 of every result row into one array: NULL or empty blobs add nothing,
            // no rows give an empty array, and a failure gives null.
            byte[] blobData = new byte[0];
            try
            {
                this.strError = "";
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    string[] allKeys = paramsValue.AllKeys;
                    for (int i = 0; i < allKeys.Length; i++)
                    {
                        string name = allKeys[i];
                        command.Parameters.AddWithValue(name, paramsValue[name]);
                    }
                    this.debugQuery(command);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            while (reader.Read())
                            {
                                byte[] blob = this.readBlobData(reader);
                                if (blob.Length != 0)
                                {
                                    memoryStream.Write(blob, 0, blob.Length);
                                }
                            }
                            reader.Close();
                            blobData = memoryStream.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {

                this.debugError(e.Message + ": " + query);
                return null;
            }
            return blobData;
        }
        /*
            Чтение BLOB объекта из SQLite
            Определить смещение при чтении байтов из поля в базе
        */
        private byte[] readBlobData(SQLiteDataReader reader)
        {
            // A NULL column gives an empty array without calling GetBytes.
            if (reader.IsDBNull(0))
            {
                return new byte[0];
            }
            // GetBytes copies up to 2048 bytes from offset and returns how many it copied, and 0
            // ends the loop; a 5000-byte blob is read as 2048, 2048 and 904 bytes.
            int chunkSize = 2048;
            byte[] buffer = new byte[chunkSize];
            long bytesRead = 0L;
            long offset = 0L;
            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                while ((bytesRead = reader.GetBytes(0, offset, buffer, 0, buffer.Length)) > 0L)
                {
                    memoryStream.Write(buffer, 0, (int)bytesRead);
                    offset += bytesRead;
                }
                result = memoryStream.ToArray();
            }
            return result;
        }

        /*
            Обновить BLOB 
        */
        internal bool updateBlob(string query, NameValueCollection paramsValue, string blobField, byte[] blobBytes)
        {
            try
            {
                this.strError = "";
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    string[] allKeys = paramsValue.AllKeys;
                    for (int i = 0; i < allKeys.Length; i++)
                    {
                        string name = allKeys[i];
                        command.Parameters.AddWithValue(name, paramsValue[name]);
                    }
                    // The blob parameter, named by blobField, goes in after the text ones and
                    // binds the byte array as a blob; the result is true only when a row changed.
                    command.Parameters.AddWithValue(blobField, blobBytes);
                    this.debugQuery(command);
                    return command.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {

                this.debugError(e.Message + ": " + query);
                return false;
            }
        }
        /*
            Вывод в консоль дебага по выполаемому запросу sqlite
        */
        public void debugQuery(SQLiteCommand command)
        {
            // Builds a readable copy for the console only by replacing each parameter name with
            // its value, strings in single quotes and null as nothing; the command still runs with
            // bound parameters, e.g. `id`=@id with "abc" prints `id`='abc'.
            string sql = command.CommandText;
            foreach (SQLiteParameter parameter in command.Parameters)
            {
                string quote = parameter.Value is string ? "'" : "";
                sql = sql.Replace(parameter.ParameterName.ToString(), quote + parameter.Value?.ToString() + quote);
            }
            Console.WriteLine(string.Format("{0} SQL QUERY:\r\n{1}", DateTime.Now, sql));
        }
        /*
         * ошибка выполнения запроса
        */
        public void debugError(string message)
        {
            Console.Error.WriteLine("> > > > > > > > > > > > > > \r\nSQL ERROR:\r\n" + message);
        }
        /*
            Проверяет существует ли запись в таблице
        */
        public bool isItemExists(Guid itemId, string tableName)
        {
            // Backticks in the table name are doubled so it stays one quoted identifier; the id
            // binds as its string form, and the count runs on the shared sqlite instance rather
            // than this one.
            string query = "SELECT COUNT(`id`) FROM `" + (tableName ?? "").Replace("`", "``") + "` WHERE `id`=@id";
            NameValueCollection paramsValue = new NameValueCollection
            {
                {
                    "@id",
                    itemId.ToString()
                }
            };
            int count = SqliteDatabase.sqlite.executeScalar(query, paramsValue);
            return count != 0;
        }

        /// <summary>
        /// Values keep their types here, such as numbers or byte arrays, unlike the
        /// NameValueCollection methods; true only when a row changed, so an UPDATE that matches
        /// nothing returns false just as a failure does.
        /// </summary>
        public bool execSql(string query, System.Collections.Generic.Dictionary<string, object> paramsValue)
        {
            try
            {
                this.strError = "";
                using (SQLiteCommand command = this.sqlConnection.CreateCommand())
                {
                    command.CommandText = query;
                    foreach (var paramName in paramsValue.Keys)
                    {
                        command.Parameters.AddWithValue(paramName, paramsValue[paramName]);
                    }
                    this.debugQuery(command);
                    return command.ExecuteNonQuery() > 0;

                }
            }
            catch (Exception e)
            {

                this.debugError(e.Message + ": " + query);
                return false;
            }
        }
    }
}
