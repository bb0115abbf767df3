using RenneVan.AIS;

namespace RenneVan
{
    /// <summary>
    /// The program's view of AppLicense: valid only while its licence file names this machine.
    /// </summary>
    public class LicenseStatus
    {
        public bool IsValid
        {
            get { return AppLicense.GetInstance().IsRegistered; }
        }

        public string LicenseKey
        {
            get { return AppLicense.GetInstance().LicenseKey; }
        }
    }
}
