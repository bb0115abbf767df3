/*
 * Holds one release's version, date, size, description and download location, and compares its
 * version against a running one using System.Version.
 */
namespace RenneVan
{
    using System;

    public class UpdateInfo
    {
        public string version { get; set; }
        public string date { get; set; }
        public string size { get; set; }

        public bool IsNewerThan(Version current)
        {
            // version is parsed on every call, and a null or malformed string throws.
            if (new Version(version) > current)
            {
                return true;
            }
            return false;
        }

        public bool IsSameMajorAndNewer(Version current)
        {
            Version v = new Version(version);
            // A different major version returns false even when it is higher, so 2.0 checked
            // against 1.5 is false.
            if (v.Major != current.Major)
            {
                return false;
            }
            if (v > current)
            {
                return true;
            }
            return false;
        }

        public string Description { get; set; }

        /// <summary>
        /// Where the installer of this release is downloaded from.
        /// </summary>
        public string installUrl { get; set; }
    }
}
