/*
 * Serves the web configuration endpoints. Each POST action reads a JSON body from the request
 * stream and deserializes it into a ConfigurationEntry, ConfigurationEntries or LogConfigRequest,
 * and most actions then choose a provider overload by which of the entry's owner and identifier
 * fields are empty. Reads, saves and removals go through the injected IWebConfigurationProvider,
 * and the app setting lookup goes through ConfigurationManager. The two log config actions call
 * the LogServiceModule gRPC service over the GarnovexWebServiceClientChannel singleton. Results
 * are wrapped by GetResult, and a caught failure is logged under LoggingSource and then rethrown,
 * so the caller still gets the exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Threading.Tasks;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Types.Configuration;
using Framework.Web.Types.Logging;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;
using HmiApplication.DataService.Communications;
using HmiApplication.DataService.Configuration.Models;
using HmiApplication.DataService.Helpers;
using Newtonsoft.Json;
using Protobuf.LogConfig;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// Every action is routed under this prefix; for example, the config-value action answers POST
    /// api/web-config/config-value.
    /// </summary>
    [RoutePrefix("api/web-config")]
    public class WebConfigController : WebControllerBase
    {
        /// <summary>
        /// Privilege name passed to WebAuthorize on all eight actions of this controller.
        /// </summary>
        public const string PrivilegeAccess = "WebConfig.AccessApplication";
        
        /// <summary>
        /// Source name for the default logger, and the source argument of every LogError call in
        /// this class.
        /// </summary>
        private const string LoggingSource = "WebConfigController";

        /// <summary>
        /// Configuration store behind all of the get, save and remove actions.
        /// </summary>
        private readonly IWebConfigurationProvider _webConfig;
        private readonly IWebLogger _webLogger;
        /// <summary>
        /// Used only by the two log config actions; the gRPC channel it is given comes from the
        /// shared singleton, not from this client.
        /// </summary>
        private readonly IGenericClient _genericClient;

        /// <summary>
        /// Passes the process-wide configuration provider, a logger named by LoggingSource and a
        /// new GenericClient to the constructor below.
        /// </summary>
        public WebConfigController() : this(ConfigurationSupport.ConfigurationProvider, new Logger(LoggingSource).Instance, new GenericClient())
        {
        }

        /// <summary>
        /// Takes all three dependencies from the caller, so each can be replaced without changing
        /// the actions.
        /// </summary>
        public WebConfigController(IWebConfigurationProvider webConfig, IWebLogger webLogger, IGenericClient genericClient) : base("Web Config Controller")
        {
            _webConfig = webConfig;
            _webLogger = webLogger;
            _genericClient = genericClient;
        }

        /// <summary>
        /// Returns one entry: the owner's value when OwnerIdentityId is set, otherwise the shared
        /// value for ItemType, ItemIdentifier and ItemKey.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("config-value")]
        public ActionResult GetConfigValue()
        {
            var stream = Request.InputStream;

            // The body stream may already have been read earlier in the request, so it is rewound
            // first; left at its end, ReadToEnd would return an empty string, which deserializes
            // to null.
            stream.Seek(0, SeekOrigin.Begin);

            // ReSharper disable once PossibleNullReferenceException
            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            // Returned unchanged when the body deserializes to null, because the null-conditional
            // test below then skips both branches, so an empty body yields an empty entry and no
            // error.
            var configurationValue = new ConfigurationEntry();

            try
            {
                if (!string.IsNullOrEmpty(configurationEntry?.OwnerIdentityId))
                {
                    configurationValue = _webConfig.GetConfigurationValueForIdentity(
                        configurationEntry.OwnerIdentityId,
                        configurationEntry.ItemType,
                        configurationEntry.ItemIdentifier,
                        configurationEntry.ItemKey);
                }
                else if (configurationEntry != null)
                {
                    configurationValue = _webConfig.GetConfigurationValue(
                        configurationEntry.ItemType,
                        configurationEntry.ItemIdentifier,
                        configurationEntry.ItemKey);
                }
            }
            catch (IOException ex)
            {
                // Logs the failure with the entry message before rethrowing, so the exception
                // still reaches the caller after it is recorded.
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue, ex);
                throw;
            }
            
            return GetResult(configurationValue);
        }
        
        /// <summary>
        /// Returns a list chosen by two tests: owner set or not, and identifier set or not. For
        /// example, a body with only ItemType gets every value of that type, while one with an
        /// owner and an identifier gets that owner's values for the type and identifier. ItemKey is
        /// not used in any branch.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("config-values")]
        public ActionResult GetConfigValues()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);

            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            var configurationValues = new List<ConfigurationEntry>();

            try
            {
                // The entry is read here without a null check; because this is inside the try, a
                // null body raises an exception that is logged and rethrown.
                if (string.IsNullOrEmpty(configurationEntry.OwnerIdentityId))
                {
                    if (string.IsNullOrEmpty(configurationEntry.ItemIdentifier))
                    {
                        configurationValues = _webConfig.GetConfigurationValues(configurationEntry.ItemType).ToList();
                    }
                    else
                    {
                        configurationValues = _webConfig.GetConfigurationValues(
                            configurationEntry.ItemType,
                            configurationEntry.ItemIdentifier).ToList();
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(configurationEntry.ItemIdentifier))
                    {
                        configurationValues = _webConfig.GetConfigurationValuesForIdentity(
                            configurationEntry.OwnerIdentityId,
                            configurationEntry.ItemType).ToList();
                    }
                    else
                    {
                        configurationValues = _webConfig.GetConfigurationValuesForIdentity(
                            configurationEntry.OwnerIdentityId,
                            configurationEntry.ItemType,
                            configurationEntry.ItemIdentifier).ToList();
                    }
                }

            }
            catch (Exception ex)
            {
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Enteries_Issue, ex);
                throw;
            }
            
            return GetResult(configurationValues);
        }
        
        /// <summary>
        /// Hands the deserialized entry to the provider as it stands; on success the response is
        /// the no-exceptions message.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("save-config-value")]
        public ActionResult SaveConfigValue()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);
            
            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            var result = Constants.ResponseMsg_NoExceptions;
            
            try
            {
                _webConfig.SaveConfigurationValue(configurationEntry);
            }
            catch (Exception ex)
            {
                result = Constants.ResponseMsg_ExceptionsEncountered;
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue_Saving, ex);
                throw;
            }
            
            return GetResult(result);
        }
        
        /// <summary>
        /// Saves a batch: the body is a ConfigurationEntries object whose Entries collection goes
        /// to the provider in a single call.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("save-config-values")]
        public ActionResult SaveConfigValues()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);
            
            var configurationEntries = JsonConvert.DeserializeObject<ConfigurationEntries>(new StreamReader(stream).ReadToEnd());
            var result = Constants.ResponseMsg_NoExceptions;
            
            try
            {
                // A null body leaves configurationEntries null, so reading Entries throws inside
                // the try and is logged and rethrown.
                _webConfig.SaveConfigurationValues(configurationEntries.Entries);
            }
            catch (Exception ex)
            {
                result = Constants.ResponseMsg_ExceptionsEncountered;
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entries_Issue_Saving, ex);
                throw;
            }
            
            return GetResult(result);
        }
        
        /// <summary>
        /// Removes one value with the owner-specific overload when OwnerIdentityId is set and with
        /// the shared overload otherwise.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("remove-config-value")]
        public ActionResult RemoveConfigValue()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);
            
            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            var result = Constants.ResponseMsg_NoExceptions;
            
            try
            {
                // A null entry matches neither branch, so nothing is removed and the no-exceptions
                // message is still returned.
                if (configurationEntry != null && !string.IsNullOrEmpty(configurationEntry.OwnerIdentityId))
                {
                    _webConfig.RemoveConfigurationValue(
                        configurationEntry.OwnerIdentityId,
                        configurationEntry.ItemType,
                        configurationEntry.ItemIdentifier,
                        configurationEntry.ItemKey);
                }
                else if (configurationEntry != null)
                {
                    _webConfig.RemoveConfigurationValue(
                        configurationEntry.ItemType,
                        configurationEntry.ItemIdentifier,
                        configurationEntry.ItemKey);
                }
            }
            catch (Exception ex)
            {
                result = Constants.ResponseMsg_ExceptionsEncountered;
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue_Removing, ex);
                throw;
            }
            
            return GetResult(result);
        }
        /// <summary>
        /// Remove all web config values that matches the given item type and identifier.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("remove-config-values")]
        public ActionResult RemoveConfigValues()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);
            
            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            var result = Constants.ResponseMsg_NoExceptions;
            
            try
            {
                // An empty ItemIdentifier widens the removal to every value of ItemType.
                // OwnerIdentityId and ItemKey play no part in this action, and a null body throws
                // here inside the try.
                if (string.IsNullOrEmpty(configurationEntry.ItemIdentifier))
                {
                    _webConfig.RemoveConfigurationValues(configurationEntry.ItemType);
                }
                else
                {
                    _webConfig.RemoveConfigurationValues(
                        configurationEntry.ItemType, 
                        configurationEntry.ItemIdentifier);
                }
            }
            catch (Exception ex)
            {
                result = Constants.ResponseMsg_ExceptionsEncountered;
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entries_Issue_Removing, ex);
                throw;
            }
            
            return GetResult(result);
        }

        private static bool ConfigIsValidToSave(ConfigurationEntry entry)
        {
            if (entry == null || string.IsNullOrEmpty(entry.ItemIdentifier) ||
                string.IsNullOrEmpty(entry.ItemKey) || string.IsNullOrEmpty(entry.ItemType) || 
                string.IsNullOrEmpty(entry.OwnerIdentityId) || string.IsNullOrEmpty(entry.Value))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Gets the value of the application setting whose key is the given item key.
        /// </summary>
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("webconfig-appkey-value")]
        public ActionResult GetWebConfigAppKeyValue()
        {
            var stream = Request.InputStream;

            stream.Seek(0, SeekOrigin.Begin);

            // ReSharper disable once PossibleNullReferenceException
            var configurationEntry = JsonConvert.DeserializeObject<ConfigurationEntry>(new StreamReader(stream).ReadToEnd());
            // Returned empty when the body is null or carries no ItemKey.
            var configurationValue = new ConfigurationEntry();

            try
            {
                // Only ItemKey is read. AppSettings returns null for a key that is absent, so an
                // unknown key gives an entry with ItemKey set and Value null.
                if (!string.IsNullOrEmpty(configurationEntry?.ItemKey))
                {
                    configurationValue.ItemKey =  configurationEntry?.ItemKey;
                    configurationValue.Value = ConfigurationManager.AppSettings[configurationEntry?.ItemKey];
                }
            }
            catch (IOException ex)
            {
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue, ex);
                throw;
            }
            
            return GetResult(configurationValue);
        }

        /// <summary>
        /// Called by Client Side to update the log config
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("set-log-config")]
        [CompressFilter]
        public async Task<ActionResult> SetLogConfig()
        {
            var stream = Request.InputStream;
            // Rewound for the same reason as in the other actions; the body here is a
            // LogConfigRequest, not a configuration entry.
            stream.Seek(0, SeekOrigin.Begin);

            // ReSharper disable once PossibleNullReferenceException
            var configurationEntry = JsonConvert.DeserializeObject<LogConfigRequest>(new StreamReader(stream).ReadToEnd());

            // A null request returns an empty string result without contacting the log service.
            if (configurationEntry == null)
            {
                return GetResult(string.Empty);
            }
            
            try
            {
                // Calls the SetConfig method of LogServiceModule over the shared channel. The
                // returned LogResponse is awaited but not used, and the action answers with
                // GetResult(null).
                await _genericClient.InvokeAsync<LogConfigRequest, Protobuf.LogConfig.LogResponse>(
                    GarnovexWebServiceClientChannel.Instance.ClientChannel,
                    "LogServiceModule",
                    "SetConfig",
                    configurationEntry);
            }
            catch (Exception ex)
            {
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue_Saving, ex);
                throw;
            }

            return GetResult(null);
        }
        
        /// <summary>
        /// Called by Client Side to get the log config
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        [HttpPost, WebAuthorize(PrivilegeAccess), Route("get-log-config")]
        [CompressFilter]
        public async Task<ActionResult> GetLogConfig()
        {
            // This action reads no request body, so the response is the only data it handles.
            LogConfigResponse response;
            
            try
            {
                // Sends a new, empty LogConfigRequest to the GetConfig method of LogServiceModule
                // and passes the LogConfigResponse it gets back to GetResult.
                response = await _genericClient.InvokeAsync<LogConfigRequest, LogConfigResponse>(
                    GarnovexWebServiceClientChannel.Instance.ClientChannel,
                    "LogServiceModule",
                    "GetConfig",
                    new LogConfigRequest());
            }
            catch (Exception ex)
            {
                _webLogger.LogError(LoggingSource, Constants.WebConfig_Entry_Issue_Saving, ex);
                throw;
            }
            
            return GetResult(response);
        }
    }
}
