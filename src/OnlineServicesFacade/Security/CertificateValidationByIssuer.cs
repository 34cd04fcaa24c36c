using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BelneVel.OnlineServicesFacade.Security
{
    /// <summary>
    /// Accepts a client certificate only when it chains to a trusted root and its issuer
    /// distinguished name equals the configured string.
    /// </summary>
    public class CertificateValidationByIssuer : X509CertificateValidator
    {
        private readonly string issuer;
        private static readonly string ServicesSecurityCategory = "BelneVel.Services.Security";

        public CertificateValidationByIssuer(string issuer)
        {
            this.issuer = issuer;
        }

        public override void Validate(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }
            string issuerName;
            try
            {
                // A failure while reading the issuer is turned into a token validation failure, so
                // the client is rejected.
                issuerName = certificate.IssuerName.Name;
            }
            catch (CryptographicException e)
            {
                throw new SecurityTokenValidationException("Client certificate is not valid!", e);
            }
            // Ordinal, case-sensitive comparison: the configured issuer must match the
            // certificate's formatted name character for character.
            if (issuerName != issuer)
            {
                throw new SecurityTokenValidationException("Client certificate is not valid.");
            }
            // The name alone proves nothing: signatures, validity periods and revocation are
            // checked along the chain to a trusted root.
            using (var chain = new X509Chain())
            {
                if (!chain.Build(certificate))
                {
                    throw new SecurityTokenValidationException("Client certificate is not valid.");
                }
            }
        }
    }
}
