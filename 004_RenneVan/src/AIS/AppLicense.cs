/*
 * Keeps the app's license state in one shared instance, reads it from a local file, and asks the
 * activation server for a new license. requestLicenseFile posts the email, key and version, checks
 * the reply, and on success writes an encoded file at LicenseFilePath; LoadLicense later reads
 * that file back by line position, so writer and reader must agree on line order. IsRegistered
 * reloads the file on each read, and userKeysFolder builds on it, so both touch the disk every
 * time. LicenseFilePath and ServerUrl must be set on the shared instance before use.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using static RenneVan.AIS.DataActivationResult;

namespace RenneVan.AIS
{
    public class AppLicense
    {
        private static string _L(string _l)
        {
            return _l;
        }

        /// <summary>
        /// Most of these fields are filled by LoadLicense from the license file; all start empty
        /// and clearLicense resets them.
        /// </summary>
        public string registrationName = "";
        public string Email = "";
        public string VerifiedKey = "";
        public string LicenseKey = "";
        public string ipValue = "";
        public string Version = "";
        public string MachineName = "";
        public string LicenseDate = "";
        public string userId = "";
        public string SerialNumber = "";
        /// <summary>
        /// clearLicense leaves LicenseFilePath and ServerUrl alone, so they survive reloads and
        /// deletes.
        /// </summary>
        public string LicenseFilePath = "";
        public string ServerUrl = "";
        /// <summary>
        /// Finish time in milliseconds since the Unix epoch; zero means no finish date.
        /// </summary>
        private long _finishDate;
        
        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static AppLicense GetInstance()
        {
            if (appLicense == null)
            {
                appLicense = new AppLicense();
            }
            return appLicense;
        }

        public DateTime? FinishDate
        {
            get {
                // Zero yields null; otherwise 86400000 becomes 1970-01-02 00:00 UTC.
                if(_finishDate == 0) return null;
                var dateTimeFinishValueDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                dateTimeFinishValueDate = dateTimeFinishValueDate.AddMilliseconds((double)_finishDate);
                return dateTimeFinishValueDate;
            }
        }

        public void LoadLicense()
        {
            // Starts from empty fields, so a missing file leaves the license unregistered.
            clearLicense();
            registrationName = "";
            // Any failure is swallowed; fields assigned before it stay set, but VerifiedKey is
            // assigned last and so stays empty.
            try
            {
                if (File.Exists(LicenseFilePath))
                {
                    string fileContent = "";
                    using (StreamReader sr = new StreamReader(LicenseFilePath))
                    {
                        fileContent = sr.ReadToEnd();
                    }
                    // Reverses the writing steps: decode first, then decompress from Base64, then
                    // split on newline.
                    fileContent = HashHelper.Decode(fileContent);
                    fileContent = StringHelper.DecompressFromBase64(fileContent);
                    var parseArray = fileContent.Split('\n');
                    LicenseKey = parseArray[5];
                    MachineName = parseArray[6];
                    ipValue = parseArray[7];
                    Version = parseArray[8];
                    Email = parseArray[0];
                    userId = parseArray[1];
                    LicenseDate = parseArray[9];
                    _finishDate = HashHelper.ParseLong(parseArray[10]);

                    // The key counts only when the stored machine name equals this computer's
                    // name; otherwise IsRegistered is false.
                    if (Environment.MachineName == MachineName)
                    {
                        VerifiedKey = LicenseKey;
                    } else
                    {
                        VerifiedKey = "";
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Gives an even result only when the key is 32 characters and the character at index
        /// CharToIndex(key[29]) + 5 equals key[30]. A wrong length gives 159, a mismatch gives 57
        /// (32 * 2 - 7), a match gives 32; the caller tests for evenness. An index past the end
        /// throws.
        /// </summary>
        public int charCount(string appkey)
        {
            if (32 != appkey.Length)
                return 159;
            char x = appkey[29];
            char y = appkey[30];
            int l = HashHelper.CharToIndex(x);
            if ((appkey[l + 5] != y))
                return (((appkey.Length * 2) - 7));
            return (appkey.Length);
        }

        public bool IsRegistered
        {
            get
            {
                LoadLicense();
                // Registered means a non-blank verified key after a fresh load.
                return ("" != VerifiedKey.Trim());
            }
        }

        public string userKeysFolder
        {
            get
            {
                
                // Unregistered users get a name hashed from a fixed string, registered users one
                // hashed from their key.
                if (!IsRegistered) 
                {
                    return HashHelper.Hash(StringDecryptor.Decrypt("zko3PJZ7HPdadTM1VZ0kyA=="));
                }
                return HashHelper.Hash(VerifiedKey);
            }
        }

        private void clearLicense()
        {
            registrationName = "";
            VerifiedKey = "";
            SerialNumber = "";
            LicenseKey = "";
            MachineName = "";
            ipValue = "";
            Version = "";
            Email = "";
            userId = "";
            LicenseDate = "";
            _finishDate = 0;
        }

        /// <summary>
        /// Clears memory, then removes the file, so later IsRegistered reads return false.
        /// </summary>
        public void DeleteLicense()
        {
            clearLicense();
            FileHelper.DeleteFile(LicenseFilePath);
        }

        /// <summary>
        /// Posts the activation request and maps the reply to a status. Only the branch where both
        /// the outer result and the inner message equal the same decrypted text and the key check
        /// passes writes a license file and returns Saved; other matching messages give Activated
        /// with the server's list, AlreadyActivated or Failed, and anything else gives Unknown.
        /// </summary>
        public static DataActivationResult requestLicenseFile(string withEmailString, string appKeyString, string forVersionString, string serverUrlString)
        {
            try
            {
                ApiClient client = new ApiClient("");
                DataActivationRequest dataActivationRequest = new DataActivationRequest(withEmailString, appKeyString, forVersionString);

                string path = StringDecryptor.Decrypt("tRgYDLwjD3MPxt0VWUalJ1C1GnKEyfaN");
                // The URL is the shared ServerUrl, then a fixed path, then the caller's suffix.
                string resultString = client.PostSync(GetInstance().ServerUrl + path + serverUrlString, JsonConvert.SerializeObject(dataActivationRequest));
                // A null or empty reply means the server did not answer.
                if (String.IsNullOrEmpty(resultString)) { return CreateWithStatus(DataActivationResult.ActivationStatus.NoResponse, null); }
                ApiReponse<ApiResponseActivation> apiResponse = JsonConvert.DeserializeObject<ApiReponse<ApiResponseActivation>>(resultString);
                if (StringDecryptor.Decrypt("LUQOP6vsko0=") == apiResponse.resultMessage)
                {
                    if (StringDecryptor.Decrypt("CMQGCXXcmQ3LFaUr+Y/g8JJtB3r594UB") == apiResponse.Data.messageString)
                    {
                        return CreateWithStatus(DataActivationResult.ActivationStatus.Activated, apiResponse.Data.Activations);
                    }
                    else if (StringDecryptor.Decrypt("iIrB/KNukDoYSoib+Af2cQ==") == apiResponse.Data.messageString)
                    {
                        return CreateWithStatus(DataActivationResult.ActivationStatus.AlreadyActivated, null);
                    }
                    else if (StringDecryptor.Decrypt("LUQOP6vsko0=") == apiResponse.Data.messageString)
                    {
                        // Checks the key sent back in the reply's first data entry, not the one
                        // the caller passed in.
                        int charCount = 0;
                        charCount = GetInstance().charCount(apiResponse.Data.dataList[0]);
                        if (0 == charCount % 2)
                        {
                            string releaseVersion = apiResponse.Data.dataList[1];
                            // Only the first activation item is read; an empty list throws and
                            // ends as Unknown.
                            string ipValue = apiResponse.Data.Activations[0].machineNameValue;
                            string ipAddressValue = apiResponse.Data.Activations[0].IpAddress;
                            string orderKeyValue = apiResponse.Data.Activations[0].Version;
                            string emailValue = dataActivationRequest.Email;
                            string dateValue = apiResponse.Data.Activations[0].dateTimeFinishValue.ToString();

                            // These hashes tie the file to the email and key and to this machine's
                            // documents folder, OS version and CPU count.
                            string appKeyEncoded = HashHelper.Hash(dataActivationRequest.Email + dataActivationRequest.AppKey + dataActivationRequest.AppKey);
                            string machineEncoded = HashHelper.Hash(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                            string osValue = HashHelper.Hash(Environment.OSVersion.VersionString);
                            string ncpuValue= HashHelper.Hash(Environment.ProcessorCount.ToString());

                            string CRLF = "\n";

                            // Builds eleven newline-separated lines in the order LoadLicense
                            // expects; the last two are the activation and finish times as number
                            // text.
                            string licenseFileContent = emailValue + CRLF + appKeyEncoded + CRLF + machineEncoded + CRLF + osValue + CRLF + ncpuValue + CRLF;
                            licenseFileContent += releaseVersion + CRLF + ipValue + CRLF + ipAddressValue + CRLF + orderKeyValue + CRLF + apiResponse.Data.Activations[0].dateTimeValue.ToString();
                            licenseFileContent += CRLF + dateValue;
                            // Compress, then encode; LoadLicense undoes these in the opposite
                            // order.
                            licenseFileContent = StringHelper.CompressToBase64(licenseFileContent);
                            licenseFileContent = HashHelper.Encode(licenseFileContent);
                            // Creates the folder if needed and removes any old file before the new
                            // one is written.
                            FileHelper.CreateFolder(Path.GetDirectoryName(GetInstance().LicenseFilePath));
                            FileHelper.DeleteFile(GetInstance().LicenseFilePath);
                            using (StreamWriter sw = new StreamWriter(GetInstance().LicenseFilePath))
                            {
                                sw.Write(licenseFileContent);
                                sw.Close();
                            }
                            return DataActivationResult.CreateSuccess();
                        }
                        else
                        {
                            return CreateWithStatus(DataActivationResult.ActivationStatus.Failed, null);
                        }
                    }
                }
                else if (StringDecryptor.Decrypt("UEu3lJI2OAVpYEHnncDD9A==") == apiResponse.resultMessage)
                {
                    // A second known result text maps to Failed.
                    return CreateWithStatus(DataActivationResult.ActivationStatus.Failed, null);
                }
                // Reached when the result text matches neither, or matches but the inner message
                // matches none of the three.
                return CreateWithStatus(DataActivationResult.ActivationStatus.Unknown, null);
            }
            catch (Exception)
            {
                // Any exception, such as a malformed reply or a failed file write, becomes
                // Unknown.
                return CreateWithStatus(DataActivationResult.ActivationStatus.Unknown, null);
            }
        }
        private static AppLicense appLicense;
    }
}
