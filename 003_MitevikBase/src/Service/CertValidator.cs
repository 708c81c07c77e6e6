using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;

namespace Mitevik.Base.Service
{
    /// <summary>
    /// Accepts the server's own certificate without a trusted chain, as long as it is within its
    /// validity period.
    /// </summary>
    public class CertValidator : X509CertificateValidator
    {
        public override void Validate(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            DateTime now = DateTime.Now;
            if (now < certificate.NotBefore || now > certificate.NotAfter)
                throw new SecurityTokenValidationException("The server certificate is not valid at " + now + ".");
        }
    }
}
