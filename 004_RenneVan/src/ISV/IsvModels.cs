/*
 * Data shapes for a licensing service's JSON traffic. ApiResponse<T> wraps any payload with a
 * success flag and error text, while SessionInfo, DeviceRecord and DeviceReport map JSON objects
 * by their Newtonsoft JsonProperty names. ActivationRequest builds an outgoing request with a
 * normalised key and email and the local machine name. ActivationResult is not mapped to JSON: its
 * two factory methods produce either a failure that carries a status and an optional device list,
 * or a success with status Valid. String properties start as "" so that an absent JSON field
 * leaves them empty rather than null.
 */
namespace RenneVan.ISV
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// T is whatever the "data" field holds, and Data stays at default(T) when that field is
    /// absent.
    /// </summary>
    public class ApiResponse<T>
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; } = "";
    }

    public class SessionInfo
    {
        [JsonProperty("date_start")]
        public long DateStart { get; set; }

        [JsonProperty("date_finish")]
        public long DateFinish { get; set; }

        [JsonProperty("type")]
        public string LicenseType { get; set; } = "";

        [JsonProperty("machine")]
        public string Machine { get; set; } = "";

        [JsonProperty("version")]
        public string Version { get; set; } = "";

        /// <summary>
        /// Starts as an empty UserInfo, so User is non-null when the "user" field is absent from
        /// the JSON.
        /// </summary>
        [JsonProperty("user")]
        public UserInfo User { get; set; } = new UserInfo();

        [JsonProperty("devices")]
        public int Devices { get; set; }

        [JsonProperty("is_active")]
        public bool IsActive { get; set; }

        public class UserInfo
        {
            [JsonProperty("email")]
            public string Email { get; set; } = "";

            [JsonProperty("name")]
            public string Name { get; set; } = "";
        }
    }

    public class DeviceRecord
    {
        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("id")]
        public Guid Id { get; set; } = Guid.Empty;

        [JsonProperty("machine")]
        public string Machine { get; set; } = "";

        [JsonProperty("ip")]
        public string IpAddress { get; set; } = "";

        [JsonProperty("version")]
        public string Version { get; set; } = "";

        [JsonProperty("platform")]
        public string Platform { get; set; } = "";

        [JsonIgnore]
        public DateTime? DateUtc => DateTimeOffset.FromUnixTimeMilliseconds(Date).DateTime;
    }

    public class ActivationRequest
    {
        public ActivationRequest(string app, string email, string key, string version)
        {
            this.App = app;
            // The key is trimmed and upper-cased and the email is trimmed and lower-cased, so "
            // ab-12 " becomes "AB-12". A null key or email throws NullReferenceException here.
            this.Key = key.Trim().ToUpper();
            this.Email = email.Trim().ToLower();
            // Machine comes from the environment, not from a parameter, so the request always
            // names the computer it was built on.
            Machine = Environment.MachineName;
            this.Version = version;
        }

        [JsonProperty("app")]
        public string App { get; set; } = "";

        [JsonProperty("key")]
        public string Key { get; set; } = "";

        [JsonProperty("email")]
        public string Email { get; set; } = "";

        [JsonProperty("machine")]
        public string Machine { get; set; } = "";

        [JsonProperty("version")]
        public string Version { get; set; } = "";
    }

    public class ActivationResult
    {
        public bool Succeeded { get; set; }

        public List<DeviceRecord> Records { get; set; } = new List<DeviceRecord>();

        public ActivationStatus Status { get; set; }

        /// <summary>
        /// The object initializer replaces the property's empty-list default with records as
        /// passed, so Records is null when no list is given.
        /// </summary>
        public static ActivationResult CreateFailure(ActivationStatus status, List<DeviceRecord> records = null)
        {
            return new ActivationResult
            {
                Succeeded = false,
                Status = status,
                Records = records
            };
        }

        /// <summary>
        /// Records keeps the empty list from its initializer.
        /// </summary>
        public static ActivationResult CreateSuccess()
        {
            return new ActivationResult
            {
                Succeeded = true,
                Status = ActivationStatus.Valid
            };
        }
        /// <summary>
        /// Declaration order sets the underlying values, so Activated is 0. A result whose Status
        /// is never set therefore reports Activated.
        /// </summary>
        public enum ActivationStatus
        {
            Activated,
            Expired,
            Blocked,
            Unknown,
            Valid,
            Revoked,
        }
    }

    /// <summary>
    /// Has the same JSON fields as DeviceRecord except ip, and no date conversion.
    /// </summary>
    public class DeviceReport
    {
        [JsonProperty("date")]
        public long Date { get; set; }

        [JsonProperty("id")]
        public Guid Id { get; set; } = Guid.Empty;

        [JsonProperty("machine")]
        public string Machine { get; set; } = "";

        [JsonProperty("version")]
        public string Version { get; set; } = "";

        [JsonProperty("platform")]
        public string Platform { get; set; } = "";
    }
}
