/*
 * Describes one activation record from the server: id, status, start and finish times, machine, IP
 * address and version. Each time number, when set, is stored and also turned into a UTC DateTime
 * kept beside it, so JSON carries the raw millisecond numbers while callers can use the dates,
 * which JSON skips.
 */
using Newtonsoft.Json;
using System;

namespace RenneVan.AIS
{
    public class DataActivationItem
    {
        private double _dateTimeValue;
        private double _dateTimeFinishValue;

        [JsonProperty(PropertyName = "id")]
        public string idString { get; set; } = "";

        [JsonProperty(PropertyName = "status")]
        public int statusValue { get; set; }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; a value of 1000 sets DateTimeValueUtc to 00:00:01 on
        /// that day.
        /// </summary>
        [JsonProperty(PropertyName = "date_time")]
        public double dateTimeValue
        {
            get
            {
                return _dateTimeValue;
            }
            set
            {
                _dateTimeValue = value;
                DateTimeValueUtc = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                DateTimeValueUtc = DateTimeValueUtc.AddMilliseconds(value);
            }
        }
        [JsonIgnore]
        public DateTime DateTimeValueUtc { get; set; }

        /// <summary>
        /// Same conversion as above, feeding FinishDateUtc.
        /// </summary>
        [JsonProperty(PropertyName = "finish_date")]
        public double dateTimeFinishValue
        {
            get
            {
                return _dateTimeFinishValue;
            }
            set
            {
                _dateTimeFinishValue = value;
                FinishDateUtc = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                FinishDateUtc = FinishDateUtc.AddMilliseconds(value);
            }
        }

        [JsonIgnore]
        public DateTime FinishDateUtc { get; set; }

        [JsonProperty(PropertyName = "machine")]
        public string machineNameValue { get; set; } = "";
        [JsonProperty(PropertyName = "ip")]
        public string IpAddress { get; set; } = "";
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; } = "";
    }
}
