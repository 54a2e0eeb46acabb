/*
 * Exposes realtime data-point reads and control writes over POST: each action reads the JSON body
 * into a request model, passes it to the realtime data service and returns the service's result
 * via GetResult. Reads also pass the caller's session ID and a process-wide timestamp cache, so
 * the service can keep per-session state between polls; failures from the service are logged and
 * rethrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Web.Mvc;
using Framework.Dependencies;
using Framework.Web.Base;
using Framework.Web.Exceptions;
using Framework.Web.Filters;
using Framework.Web.Types.Logging;
using HmiApplication.DataService.Interfaces.Services;
using HmiApplication.DataService.Models;
using Protobuf.RealtimeData;
using Protobuf.Controls;

namespace HmiApplication.DataService.Controllers
{
    [RoutePrefix("api/realtime-data")]
    public class RealtimeDataController : WebControllerBase   
    {
        #region Privileges
        public const string PrivilegeAccess = "RealtimeData.AccessApplication";
        #endregion

        private const string LoggingSource = nameof(RealtimeDataController);

        private readonly IRealtimeDataService _realtimeDataService;
        private readonly IWebLogger _webLogger;

        /// <summary>
        /// Static, so one cache instance is shared by every request and session in the application
        /// domain, while controller instances are created per request.
        /// </summary>
        private static readonly RealtimeTimestampSessionCache bindingsCache = new RealtimeTimestampSessionCache();

        public RealtimeDataController() 
            : this(ObjectFactory.Resolve<IRealtimeDataService>(), new Logger(nameof(RealtimeDataController)).Instance)
        {
        }

        public RealtimeDataController(IRealtimeDataService realtimeDataService, IWebLogger webLogger) : base("Realtime Data Controller")
        {
            _realtimeDataService = realtimeDataService;
            _webLogger = webLogger;
        }

        [HttpPost]
        [WebAuthorize(RealtimeDataController.PrivilegeAccess)]
        [Route("read-data-points")]
        [CompressFilter]
        public async Task<ActionResult> ReadDataPoints()
        {
            // Storing any value in session makes ASP.NET keep the session, so the SessionID read
            // below stays the same across requests instead of changing each time.
            Session["init"] = 0;

            var inputStream = Request.InputStream;
            inputStream.Seek(0, SeekOrigin.Begin);
            var json = new StreamReader(inputStream).ReadToEnd();
            var dataPointRequest = JsonConvert.DeserializeObject<DataPointReq>(json);

            try
            {
                var sessionId = this.HttpContext.Session.SessionID;
                var dataPointResponse = await _realtimeDataService.ProcessDataPointRequest(sessionId, dataPointRequest, RealtimeDataController.bindingsCache);
                // An empty Data collection is answered with an error response that points at the
                // platform connection, rather than an empty success.
                if (dataPointResponse.Data.Count == 0)
                {
                    return ErrorResponseBuilder.GetErrorResponse(ControllerContext, "The platform yielded no realtime data results.", "Verify PlatformServer is running and connected to the platform." );
                }
                return GetResult(dataPointResponse);
            }
            catch (Exception ex)
            {
                _webLogger.LogError(LoggingSource, "There was an issue retrieving the data points", ex);
                throw;
            }
        }
        
        [HttpPost]
        [WebAuthorize(RealtimeDataController.PrivilegeAccess)]
        [Route("write-data-points")]
        [CompressFilter]
        public async Task<ActionResult> WriteDataPoints()
        {
            var inputStream = Request.InputStream;
            inputStream.Seek(0, SeekOrigin.Begin);
            var json = new StreamReader(inputStream).ReadToEnd();
            var controlRequests = JsonConvert.DeserializeObject<ControlReq>(json);

            try
            {
                // Writes do not use the session or the binding cache; the parsed control request
                // goes straight to the service.
                var outputModels = await _realtimeDataService.ProcessControlReqRequest(controlRequests).ConfigureAwait(false);
                return GetResult(outputModels);
            }
            catch (Exception ex)
            {
                _webLogger.LogError(LoggingSource, "There was an issue writing the data points", ex);
                throw;
            }
        }
    }
}
