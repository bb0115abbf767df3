// The library's example: a program asks the service for a licence with AppLicense.
// dotnet run --project examples/RenneVanExample -- EMAIL KEY [SERVICE_URL] [LICENSE_FILE]
// SERVICE_URL defaults to the service stand-in, http://127.0.0.1:5080/.
using System;
using System.IO;
using RenneVan.AIS;

namespace RenneVanExample
{
    public class Program
    {
        public static void Main(string[] args)
        {
            AppLicense license = AppLicense.GetInstance();
            license.ServerUrl = args.Length > 2 ? args[2] : "http://127.0.0.1:5080/";
            license.LicenseFilePath = args.Length > 3 ? args[3] : Path.Combine(Path.GetTempPath(), "RenneVanExample", "license.dat");

            DataActivationResult result = AppLicense.requestLicenseFile(args[0], args[1], "1.0", "");
            Console.WriteLine("Activation: " + (result.Success ? "accepted" : "refused") + " (" + result.Status + ")");
            Console.WriteLine("IsRegistered: " + license.IsRegistered);
        }
    }
}
