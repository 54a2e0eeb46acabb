namespace HmiApplication.DataService.Services
{
    using System;
    using System.Threading.Tasks;

    using Framework.Dependencies;
    using Framework.Web.Types.Logging;
    using HmiApplication.DataService.Interfaces.Services;
    using HmiApplication.DataService.Models;
    using Protobuf.Common;
    using Protobuf.Controls;
    using Protobuf.RealtimeData;

    /// <summary>
    /// Use as a way of communicating with the Realtime Data grpc server via an interface.
    /// </summary>
    [FactoryProductionTarget(typeof(IRealtimeDataService))]
    public class RealtimeDataService : IRealtimeDataService
    {
        /// <summary>
        /// Stub message for when the server is missing sessions cache values.
        /// </summary>
        private const string No_Current_Session_Data_Error = "No available data cached for current session, please send data point IDs.";

        /// <summary>
        /// Stub message for when the server is missing sessions cache values.
        /// </summary>
        private const string SessionId_Error = "SessionId can not be found.";

        /// <summary>
        /// LoggingSource.
        /// </summary>
        private const string LoggingSource = "RealtimeDataService";

        /// <summary>
        /// Sets the session clears to 20 min internally.
        /// </summary>
        private const int SESSION_CLEAR_MINUTE_INTERVAL = 20;

        /// <summary>
        /// The grpc communication layer for Realtime data.
        /// </summary>
        private readonly IRealtimeDataGrpcWrapper _grpcConnectionService;

        /// <summary>
        /// The DateTime service for getting the current date/time of this webserver.
        /// </summary>
        private readonly IDateTimeService _dateTimeService;

        /// <summary>
        /// The web logger for this service.
        /// </summary>
        private readonly IWebLogger _webLogger;

        /// <summary>
        /// The session service for this web project instance.
        /// </summary>
        private readonly ISessionService _sessionService;

        /// <summary>
        /// Initializes a new instance of the RealtimeDataService class.
        /// Instantiates a connection object via a factory.
        /// </summary>
        public RealtimeDataService()
            : this(ObjectFactory.Resolve<IRealtimeDataGrpcWrapper>(), ObjectFactory.Resolve<IDateTimeService>(), new Logger(LoggingSource).Instance, ObjectFactory.Resolve<ISessionService>())
        {
        }

        /// <summary>
        /// Dependencies are taken as parameters so tests can supply fakes; the parameterless
        /// constructor resolves them from the factory.
        /// </summary>
        public RealtimeDataService(
            IRealtimeDataGrpcWrapper grpcConnectionService,
            IDateTimeService dateTimeService,
            IWebLogger webLogger,
            ISessionService sessionService)
        {
            _grpcConnectionService = grpcConnectionService;
            _dateTimeService = dateTimeService;
            _webLogger = webLogger;
            _sessionService = sessionService;
        }

        /// <summary>
        /// Forwards the request as it is; the session id and bindings cache are accepted but not
        /// used here.
        /// </summary>
        public async Task<DataPointRes> ProcessDataPointRequest(string sessionId, DataPointReq request, RealtimeTimestampSessionCache bindingsCache)
        {
            // ConfigureAwait(false) avoids capturing the ASP.NET request context, which helps
            // prevent deadlocks when callers block on the task.
            return await _grpcConnectionService.ReadDataPoints(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards the control request to the write service with no extra checks.
        /// </summary>
        public async Task<ControlResponses> ProcessControlReqRequest(ControlReq request)
        {
            return await _grpcConnectionService.WriteDataPoints(request).ConfigureAwait(false);
        }
    }
}
