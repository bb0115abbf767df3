/*
 * Issues and checks HS256-signed JWTs whose payload holds an email, a user data string and an
 * expiry in seconds since the Unix epoch, both methods decoding the same Base64 key. A token from
 * generateToken is accepted by isTokenValid only with that key and before its expiry.
 */
using System;
using System.Collections.Generic;
using Jose;
using Newtonsoft.Json;

namespace RenneVan
{
    public class TokenHelper
    {
        public static string generateToken(string securityKey, string email, string userData, int expireMinutes = 30)
        {
            // appending the userData on the token
            var payload = new Dictionary<string, object>()
            {
                { "email", email },
                { "exp", (long) (DateTime.Now.AddMinutes(expireMinutes) - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime()).TotalSeconds },
                { "userData", userData }
            };

            // The key must be valid Base64, or Convert throws before any token is built.
            byte[] secretKey = Convert.FromBase64String(securityKey);

            return Jose.JWT.Encode(payload, secretKey, JwsAlgorithm.HS256);
        }

        public static bool isTokenValid(string token, string securityKey, out string email, out string userData)
        {
            email = "";
            userData = "";
            // This decode sits outside the try, so a malformed key throws to the caller instead of
            // returning false.
            byte[] secretKey = Convert.FromBase64String(securityKey);
            try
            {
                string jsonPayload = Jose.JWT.Decode(token, secretKey);
                var payloadData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonPayload);

                // rejecting tokens without a readable expiry or past their expiry
                string expValue;
                long exp;
                if (!payloadData.TryGetValue("exp", out expValue) || !long.TryParse(expValue, out exp))
                {
                    return false;
                }
                // Uses the same local-time epoch formula as generateToken, so both sides measure
                // seconds alike.
                long now = (long) (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime()).TotalSeconds;
                // A token whose exp equals the current second is already rejected.
                if (now >= exp)
                {
                    return false;
                }

                // extracting the elements from the parsed dictionary
                email = payloadData["email"];
                userData = payloadData["userData"];
                return true;
            }
            catch
            {

            }
            // Reached when decoding, the signature check or a missing email or userData key
            // throws.
            return false;

        }



    }
}
