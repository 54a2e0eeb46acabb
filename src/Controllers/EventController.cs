/*
 * Serves event display data: the POST body is read as JSON into an event filter, handed to the
 * event data provider, and the provider's result is returned through the base controller's
 * GetResult; provider failures are logged and rethrown.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Web.Mvc;
using Framework.Dependencies;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Types.Logging;
using Pso.Alarms.Types.Events;
using Generic.Alarms.Types.Events;

namespace HmiApplication.DataService.Controllers
{
    [RoutePrefix("api/event")]
    public class EventController : WebControllerBase
    {
        #region Privileges
        public const string PrivilegeAccess = "Event.AccessApplication";
        #endregion

        private const string LoggingSource = nameof(EventController);

        private readonly IWebEventDataProvider _webEventDataProvider;
        private readonly IWebLogger _logger;

        /// <summary>
        /// The default constructor resolves the provider from the object factory; the second
        /// constructor lets callers supply both dependencies.
        /// </summary>
        public EventController() 
            : this(ObjectFactory.Resolve<IWebEventDataProvider>(), new Logger(nameof(EventController)).Instance)
        {
        }

        public EventController(IWebEventDataProvider webEventDataProvider, IWebLogger logger) : base("Event Controller")
        {
            _webEventDataProvider = webEventDataProvider;
            _logger = logger;
        }

        [HttpPost]
        [WebAuthorize(EventController.PrivilegeAccess)]
        [Route("event-displays")]
        public ActionResult GetEventDisplays()
        {
            var inputStream = Request.InputStream;
            // Rewinds the request body so the full JSON is read even if something earlier in the
            // pipeline already consumed the stream.
            inputStream.Seek(0, SeekOrigin.Begin);
            var json = new StreamReader(inputStream).ReadToEnd();
            var eventRequest = JsonConvert.DeserializeObject<EventFilter>(json);

            try
            {
                return GetResult(_webEventDataProvider.GetEventDisplays(eventRequest));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Events", ex);
                // A bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }
        }
    }
}
