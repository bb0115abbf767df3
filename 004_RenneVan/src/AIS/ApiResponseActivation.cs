/*
 * Holds the data part of an activation reply: a message string, a list of strings, a raw
 * activation object and a list of activation items, with the finish time kept both as a raw number
 * and as a UTC date.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenneVan.AIS
{
    public class ApiResponseActivation
    {
        [JsonProperty(PropertyName = "message")]
        public string messageString { get; set; }
        [JsonProperty(PropertyName = "data")]
        public List<string> dataList { get; set; }

        [JsonProperty(PropertyName = "activation")]
        public object activationObject { get; set; }

        [JsonProperty(PropertyName = "activations")]
        public List<DataActivationItem> Activations { get; set; }

        /// <summary>
        /// The number is read as milliseconds since 1970-01-01 UTC, so 86400000 gives 1970-01-02
        /// 00:00 UTC; every set also recomputes FinishDate.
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
                FinishDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                FinishDate = FinishDate.AddMilliseconds(value);
            }
        }

        [JsonIgnore]
        public DateTime FinishDate { get; set; }
        private double _dateTimeFinishValue;
    }
}
