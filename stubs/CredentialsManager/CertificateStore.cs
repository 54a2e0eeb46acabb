// Stand-in for the CredentialsManager library's certificate store, which isn't on this machine:
// it holds no certificate, so the gRPC channel takes its insecure branch.
namespace CredentialsManager.Framework
{
    /// <summary>
    /// The machine's certificate store: empty here.
    /// </summary>
    public static class CertificateStore
    {
        /// <summary>
        /// Gets the thumbprint of the installed service certificate: none.
        /// </summary>
        public static string InstalledThumbprint => null;
    }
}

namespace CredentialsManager.Framework.Registry
{
    /// <summary>
    /// Reads the certificate location that the installation writes to the registry.
    /// </summary>
    public class RegistryReader
    {
        /// <summary>
        /// Gets the certificate's thumbprint: none here.
        /// </summary>
        /// <returns>Null.</returns>
        public string GetThumbprint()
        {
            return CertificateStore.InstalledThumbprint;
        }
    }
}

namespace CredentialsManager.Framework.Credentials
{
    using Grpc.Core;

    /// <summary>
    /// Builds the gRPC channel credentials from the installed certificate.
    /// </summary>
    public class CredentialManagerRouter
    {
        /// <summary>
        /// Initializes a new instance of the CredentialManagerRouter class.
        /// </summary>
        /// <param name="root">The folder that holds the certificates.</param>
        /// <param name="location">The certificate's thumbprint.</param>
        public CredentialManagerRouter(string root, string location)
        {
        }

        /// <summary>
        /// Gets the channel credentials: none, as no certificate is installed here.
        /// </summary>
        /// <returns>Null.</returns>
        public ChannelCredentials GetChannelCredentials()
        {
            return null;
        }
    }
}
