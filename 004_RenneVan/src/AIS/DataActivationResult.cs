/*
 * Outcome of an activation request: a success flag, a status and any activation items, built
 * through two factory methods that set the flag.
 */
using System.Collections.Generic;

namespace RenneVan.AIS
{
    public class DataActivationResult
    {
        public enum ActivationStatus
        {
            NoResponse,
            Failed,
            Activated,
            Unknown,
            Saved,
            AlreadyActivated,
        }
        public bool Success { get; set; }
        public string resultMessage { get; set; } = "";
        public ActivationStatus Status { get; set; }
        public List<DataActivationItem> Activations { get; set; } = new List<DataActivationItem>();

        /// <summary>
        /// Sets Success to false for every status, including Activated; a null list replaces the
        /// default empty one.
        /// </summary>
        public static DataActivationResult CreateWithStatus(DataActivationResult.ActivationStatus result, List<DataActivationItem> activations = null)
        {
            return new DataActivationResult() { Success = false, Status = result, Activations = activations };
        }
        /// <summary>
        /// The only factory here that sets Success to true, always with the Saved status.
        /// </summary>
        public static DataActivationResult CreateSuccess()
        {
            return new DataActivationResult() { Success = true, Status = DataActivationResult.ActivationStatus.Saved };
        }
    }
}
