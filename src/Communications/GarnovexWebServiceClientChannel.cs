using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Grpc.Core;
using System.Web;
using CredentialsManager.Framework.Credentials;
using CredentialsManager.Framework.Registry;

namespace HmiApplication.DataService.Communications
{
    /// <summary>
    /// Holds the one gRPC channel that every caller shares. The Lazy is thread-safe (true), so the
    /// constructor runs once, on first access to Instance. If the constructor throws, Lazy caches
    /// that exception and rethrows it on every later access.
    /// </summary>
    public class GarnovexWebServiceClientChannel
    {
        public Channel ClientChannel { get; set; }

        //Singleton
        private static readonly Lazy<GarnovexWebServiceClientChannel> _instance = new Lazy<GarnovexWebServiceClientChannel>(() =>
        {
            // create a client
            return new GarnovexWebServiceClientChannel();
        }, true);

        //Prevent instance creation
        private GarnovexWebServiceClientChannel()
        {
            // Create max receive and reconnect channels
            List<ChannelOption> channelOptions = new List<ChannelOption>()
            {
                new ChannelOption("grpc.initial_reconnect_backoff_ms", 100),
                new ChannelOption("grpc.max_receive_message_length", 128 * 1024 * 1024),
                new ChannelOption("grpc.max_send_message_length", 128 * 1024 * 1024)
            };

            // Outside an HTTP request HttpContext.Current is null, so this throws
            // NullReferenceException and root ends up empty.
            string root;
            try
            {
                // Gets the current directory that the application is in. This should be HmiApplication.DataService,
                // but it can vary depending on the type of application using CredentialFramework
                root = Path.Combine(HttpContext.Current.Server.MapPath("~"), "Certificates");
            }
            catch (ArgumentNullException)
            {
                // If the directory can't be found, root should just be empty
                root = string.Empty;
            }
            catch (ArgumentException)
            {
                root = string.Empty;
            }
            catch (NullReferenceException)
            {
                root = string.Empty;
            }

            // Get the Certificate location from the registry.
            //
            // NOTE: This is with the assumption that it is set properly during the 
            // installation of the service.
            //
            var registry = new RegistryReader();
            var location = registry.GetThumbprint();

            var credentialManager = new CredentialManagerRouter(root, location);
            var channelCredentials = credentialManager.GetChannelCredentials();
            // The default applies only when the key is absent. An empty setting is passed through
            // as the endpoint.
            var endPoint = ConfigurationManager.AppSettings["GarnovexWebService"] ?? "localhost:23200";
            
            // With no credentials from the router the channel is insecure. Otherwise the returned
            // credentials are used.
            if (channelCredentials == null)
            {
                // Both branches pass the same options: a 100 ms initial reconnect backoff and a
                // 134,217,728-byte (128 MiB) send and receive limit.
                ClientChannel = new Channel(
                    endPoint,
                    ChannelCredentials.Insecure,
                    channelOptions);
            }
            else
            {
                ClientChannel = new Channel(
                    endPoint,
                    channelCredentials,
                    channelOptions);
            }
        }
        
        /// <summary>
        /// Gets the singleton instance of the channel.
        /// </summary>
        public static GarnovexWebServiceClientChannel Instance => _instance.Value;
    }
}
