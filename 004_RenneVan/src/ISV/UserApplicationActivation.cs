/*
 * Manages a per-machine activation. Activate posts a key to the server, fetches the resulting
 * session and writes it as an encrypted ActivationRecord to StoragePath. ActivationManager is used
 * as a lazily created shared instance whose Load reads that file back, decrypts it with a key
 * built from the user name and drops it if the machine name differs. StoragePath and ApiBaseUrl
 * are static and should be set before GetInstance or any server call. The task-returning methods
 * catch exceptions and report failure as null or a failure result.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.IO;

namespace RenneVan.ISV
{
    public class ActivationManager
    {
        /// <summary>
        /// Path of the encrypted activation file; Load, Deactivate and Activate all use it.
        /// </summary>
        public static string StoragePath = "";
        /// <summary>
        /// Prefix of every server URL; each call appends a path produced by StringDecryptor.
        /// </summary>
        public static string ApiBaseUrl = "";
        private static ActivationManager instance = null;

        /// <summary>
        /// Null whenever no valid activation is loaded; Load and IsActivated replace it.
        /// </summary>
        public ActivationRecord Record;

        public ActivationManager()
        {
        }

        /// <summary>
        /// The first call creates and loads the instance; later calls return it without rereading
        /// the file, so use Load or IsActivated to refresh it.
        /// </summary>
        public static ActivationManager GetInstance()
        {
            if (instance == null)
            {
                instance = new ActivationManager();
                instance.Load();
            }
            return instance;
        }

        public DateTime? ActivationDate
        {
            get
            {
                // A DateFinish of 0 is treated as having no finish date.
                if (Record == null || Record.Activation.DateFinish == 0L)
                    return null;

                // DateFinish is Unix time in milliseconds; the resulting DateTime is UTC clock
                // time with Kind Unspecified.
                var finish = DateTimeOffset.FromUnixTimeMilliseconds(Record.Activation.DateFinish);
                return finish.DateTime;
            }
        }

        public string GetActivationId()
        {
            if (Record != null)
                return Record.ActivationId.ToString();

            // Without a record the all-zero GUID string is returned, so callers always get a
            // well-formed id.
            return Guid.Empty.ToString();
        }

        public string GetHashedActivationId()
        {
            // Hashes the same string that GetActivationId returns.
            if (Record != null)
                return HashHelper.GetHash(Record.ActivationId.ToString());

            return HashHelper.GetHash(Guid.Empty.ToString());
        }

        public ActivationManager Load()
        {
            // Clearing first means a missing or unreadable file leaves Record null rather than
            // stale.
            ClearRecord();
            try
            {
                if (File.Exists(StoragePath))
                {
                    string content = "";
                    using (var reader = new StreamReader(StoragePath))
                    {
                        content = reader.ReadToEnd();
                    }
                    // Activate builds the key the same way when it writes the file, so the two
                    // derivations must change together.
                    string key = StringHelper.RepeatToLength(Environment.UserName, 16);
                    Record = JsonConvert.DeserializeObject<ActivationRecord>(Cipher.Decrypt(content, key));
                    // A record whose stored session machine differs from MachineName is discarded.
                    if (Record != null && Environment.MachineName != Record.Activation.Machine)
                    {
                        Record = null;
                    }
                }
            }
            catch (Exception)
            {
            }
            return this;
        }

        public bool IsActivated
        {
            get
            {
                // Rereads the file on every access, so this property replaces Record and touches
                // the disk each time.
                Load();
                return Record != null;
            }
        }

        private void ClearRecord()
        {
            Record = null;
        }

        public void Deactivate()
        {
            ClearRecord();
            // Later Load calls then find no file and leave Record null.
            FileHelper.DeleteFile(StoragePath);
        }

        /// <summary>
        /// Fetches the session for a server-issued activation id. It returns null when the call
        /// fails, the response is not successful, or an exception occurs; in that case the message
        /// is printed to the console.
        /// </summary>
        public static Task<SessionInfo> FetchActivation(Guid id)
        {
            return Task.Run<SessionInfo>(() =>
            {
                try
                {
                    var client = new ApiClient("");
                    // The id sits between two decrypted path pieces; .Result blocks this pool
                    // thread until the upload finishes.
                    var ret = client.uploadStringAsync(ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPbhNqHbgTEU1a7NqWS5vxe5") + id.ToString() + StringDecryptor.Decrypt("VTvABVoUqdY="), null).Result;
                    var r = JsonConvert.DeserializeObject<ApiResponse<SessionInfo>>(ret);
                    if (r != null && r.Success)
                    {
                        return r.Data;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message ?? "");
                }
                return null;
            });
        }

        /// <summary>
        /// Registers the key for this machine and version, and stores the new record locally.
        /// Returns success once the file is written and a mapped failure for known server errors.
        /// Returns Unknown for other errors or exceptions. Returns null when success is reported
        /// but there is no id, no session, or no directory in StoragePath.
        /// </summary>
        public static Task<ActivationResult> Activate(string activationKey, string machineName, string applicationVersion, string applicationCodeName)
        {
            return Task.Run<ActivationResult>(() =>
            {
                try
                {
                    var client = new ApiClient("");
                    var request = new ActivationRequest(applicationCodeName, machineName, activationKey, applicationVersion);
                    string ret = client.uploadJson(ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPYPy6oo+PEn7lC1GnKEyfaN"), JsonConvert.SerializeObject(request));
                    if (ret == null)
                    {
                        return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Activated, null);
                    }

                    // Parsed first with object data only to read Success and Error, since the
                    // payload type depends on the outcome.
                    var r = JsonConvert.DeserializeObject<ApiResponse<object>>(ret);
                    if (r.Success)
                    {
                        // On success the body is parsed again, this time with string data holding
                        // the new activation id.
                        var idResponse = JsonConvert.DeserializeObject<ApiResponse<string>>(ret);
                        if (!string.IsNullOrEmpty(idResponse.Data))
                        {
                            // new Guid throws on a malformed id, which ends in the Unknown failure
                            // from the catch.
                            var id = new Guid(idResponse.Data);
                            string userName = Environment.UserName;
                            string key = StringHelper.RepeatToLength(userName, 16);
                            // Waits for the session lookup inside this task; without a session
                            // nothing is stored.
                            var session = FetchActivation(id).Result;
                            if (session != null)
                            {
                                string data = JsonConvert.SerializeObject(new ActivationRecord()
                                {
                                    ActivationId = id,
                                    Activation = session,
                                    UserName = userName,
                                    AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                    CpuCount = Environment.ProcessorCount
                                });
                                data = Cipher.Encrypt(data, key);
                                // If StoragePath has no directory part, nothing is written and the
                                // task falls through to return null.
                                string directory = Path.GetDirectoryName(StoragePath);
                                if (!string.IsNullOrEmpty(directory))
                                {
                                    FileHelper.CreateDirectory(directory);
                                    FileHelper.DeleteFile(StoragePath);
                                    File.WriteAllText(StoragePath, data);
                                    return ActivationResult.CreateSuccess();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each known error string selects a status. Only this one carries data: a
                        // device list read by parsing the body a third time.
                        if (StringDecryptor.Decrypt("CMQGCXXcmQ2IZaZ7ft4vflC1GnKEyfaN") == r.Error)
                        {
                            var devices = JsonConvert.DeserializeObject<ApiResponse<List<DeviceRecord>>>(ret);
                            return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Blocked, devices.Data);
                        }
                        if (StringDecryptor.Decrypt("UEu3lJI2OAVpYEHnncDD9A==") == r.Error)
                        {
                            return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Expired, null);
                        }
                        if (StringDecryptor.Decrypt("iIrB/KNukDoYSoib+Af2cQ==") == r.Error)
                        {
                            return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Revoked, null);
                        }
                        if (StringDecryptor.Decrypt("CThjk8OkK8snO/KfrCH+L1C1GnKEyfaN") == r.Error)
                        {
                            return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Revoked, null);
                        }
                        // Unrecognised errors are printed and reported as Unknown.
                        Console.WriteLine(r.Error);
                        return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Unknown, null);
                    }
                }
                catch (Exception)
                {
                    return ActivationResult.CreateFailure(ActivationResult.ActivationStatus.Unknown, null);
                }
                return null;
            });
        }

        /// <summary>
        /// Takes the id as text. An unparseable or all-zero id yields null, while the Guid overload
        /// returns false for the all-zero id.
        /// </summary>
        public static Task<bool?> CheckActivation(string id, SessionInfo activation)
        {
            return Task.Run<bool?>(() =>
            {
                try
                {
                    Guid guid = Guid.Empty;
                    if (Guid.TryParse(id, out guid))
                    {
                        if (!Guid.Empty.Equals(guid))
                        {
                            // Blocks on the Guid overload, which runs in its own task.
                            return CheckActivation(guid, activation).Result;
                        }
                    }
                }
                catch
                {
                }
                return null;
            });
        }

        public static Task<bool?> CheckActivation(Guid id, SessionInfo activation)
        {
            return Task.Run<bool?>(() =>
            {
                try
                {
                    // No request is made without a real id and session.
                    if (Guid.Empty == id || activation == null)
                    {
                        return false;
                    }
                    // Reports the session's start date, machine and version with a fixed windows
                    // platform tag.
                    var report = new DeviceReport()
                    {
                        Id = id,
                        Date = activation.DateStart,
                        Machine = activation.Machine,
                        Version = activation.Version,
                        Platform = "windows"
                    };
                    var client = new ApiClient("");
                    string url = ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPZe2J8Uof1I9ZTgpqyF0f8z");
                    // The result is the response's Data. Null arises only from a failed call, a
                    // parse failure, or a body that parses to null.
                    var r = JsonConvert.DeserializeObject<ApiResponse<bool>>(client.uploadJson(url, JsonConvert.SerializeObject(report)));
                    if (r != null)
                    {
                        return r.Data;
                    }
                }
                catch
                {
                }
                return null;
            });
        }

        /// <summary>
        /// Asks the server about the loaded record's id. It returns null when there is no record,
        /// when the answer is empty or unsuccessful, or on any exception; otherwise it returns the
        /// server's flag.
        /// </summary>
        public Task<bool?> CheckRemoteActivation()
        {
            return Task.Run<bool?>(() =>
            {
                bool? result = null;
                try
                {
                    if (Record != null)
                    {
                        var client = new ApiClient("");
                        // Shares FetchActivation's path prefix but uses a different suffix.
                        string url = ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPbhNqHbgTEU1a7NqWS5vxe5") + GetActivationId() + StringDecryptor.Decrypt("OT6fIys0d3c=");
                        string ret = client.uploadStringAsync(url, new NameValueCollection()).Result;
                        if (!string.IsNullOrEmpty(ret))
                        {
                            var r = JsonConvert.DeserializeObject<ApiResponse<bool>>(ret);
                            if (r != null && r.Success)
                            {
                                result = r.Data;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return result;
            });
        }

        /// <summary>
        /// Not wrapped in a task: it blocks the caller on the upload and catches nothing.
        /// </summary>
        public static bool IsServerReachable()
        {
            var client = new ApiClient("");
            // The d parameter carries the current tick count, so every request differs.
            string ret = client.uploadStringAsync(ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPYfFX77tPz0pA=="), new NameValueCollection() { { "d", DateTime.Now.Ticks.ToString() } }).Result;
            // Only the exact body OK counts as reachable.
            return "OK" == ret;
        }
    }

    /// <summary>
    /// The data that Activate serializes and encrypts into StoragePath and that Load decrypts back.
    /// </summary>
    public class ActivationRecord
    {
        /// <summary>
        /// ID подключения у разработчика.
        /// </summary>
        [JsonProperty(PropertyName = "activation_id")]
        public System.Guid ActivationId { get; set; } = Guid.Empty;
        /// <summary>
        /// Данные о подключении
        /// </summary>
        [JsonProperty(PropertyName = "activation")]
        public SessionInfo Activation { get; set; } = new SessionInfo();
        /// <summary>
        /// Логин компьютера активировавшего подключение.
        /// </summary>
        [JsonProperty(PropertyName = "user_name")]
        public string UserName { get; set; } = "";

        /// <summary>
        /// ИД куда сохраняется
        /// </summary>
        [JsonProperty(PropertyName = "app_data")]
        public string AppData { get; set; } = "";

        [JsonProperty(PropertyName = "cpu_count")]
        public int CpuCount { get; set; } = 0;
    }
}
