using System;
using System.Security.Cryptography;
using System.Text;

namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// The platform's registration check. A registration code is the suite's signature over the
    /// company name and the expiry date ("name|yyyy-MM-dd", SHA-256, base64); only the public half
    /// of the signing key is here, so this program can check a code but can't make one.
    /// </summary>
    public class clsAuthenticationOps
    {
        private const string CON_REGISTRATION_KEY = "<RSAKeyValue><Modulus>0sghGPCPEH4VXhWn7bkQA8lpxNUB/F3/RA4YnlInI5Cwab6XPsQvp4MxXt5ZH4nUeydokK7iLOD3NMgqeJZjsgf/zFjRFFj4hLY0J0bI3QA2mN4MJDcn0oLboY9rVI5o4HLNAsUZd4dTZy8qlZYBIaAjmieLp6EyvdJ99PFVoANhVy5KOYvtO7FtKKaYgIRzHoILPoLBcK3OcGpiKWQAluXZimfQQHFVJsrJYvJLQkMda/VEbcJXIV6Nl6TV6HnPHSaQsvu3ROHLNQmodfQKXwobeIVZu8zlpFSOiXYsRhka/CWm5/FZONjd3wuqeqyCKxGqkHxPjS2qi7pJuM6GaQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// True when the code is the suite's signature for this company and expiry date and the
        /// date has not passed.
        /// </summary>
        public bool ValidateRegistration(string companyName, string expiredDate, string authenticatedCode)
        {
            DateTime expiry;
            if (string.IsNullOrWhiteSpace(companyName) || string.IsNullOrWhiteSpace(authenticatedCode)
                || !DateTime.TryParse(expiredDate, out expiry) || expiry.Date < DateTime.Today)
            {
                return false;
            }
            byte[] signature;
            try
            {
                signature = Convert.FromBase64String(authenticatedCode.Trim());
            }
            catch (FormatException)
            {
                return false;
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(CON_REGISTRATION_KEY);
                byte[] data = Encoding.UTF8.GetBytes(companyName.Trim() + "|" + expiry.ToString("yyyy-MM-dd"));
                return rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA256"), signature);
            }
        }
    }
}
