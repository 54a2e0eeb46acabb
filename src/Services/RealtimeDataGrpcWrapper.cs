namespace HmiApplication.DataService.Services
{
    using System;
    using System.Threading.Tasks;
    using Framework.Dependencies;
    using GenericGrpcStandard.Client;
    using GenericGrpcStandard.Interfaces;
    using HmiApplication.DataService.Communications;
    using HmiApplication.DataService.Interfaces.Services;
    using Protobuf.Common;
    using Protobuf.Controls;
    using Protobuf.RealtimeData;

    /// <summary>
    /// Use for communicating with the realtime data service.
    /// This wrapper service is used for testing purposes as the grpc interface cannot be mocked directly.
    /// </summary>
    [FactoryProductionTarget(typeof(IRealtimeDataGrpcWrapper))]
    public class RealtimeDataGrpcWrapper : IRealtimeDataGrpcWrapper
    {
        /// <summary>
        /// Allows interaction with the service via a GrpcChannel.
        /// </summary>
        private readonly IGenericClient _genericClient;

        /// <summary>
        /// Initializes a new instance of the RealtimeDataService class.
        /// Instantiates a connection object via a factory.
        /// </summary>
        public RealtimeDataGrpcWrapper()
        {
            // Built directly and not resolved from the factory, so this wrapper is the layer that
            // tests replace.
            _genericClient = new GenericClient();
        }

        /// <summary>
        /// Reads pass straight to the remote realtime data service on the shared client channel.
        /// </summary>
        public async Task<DataPointRes> ReadDataPoints(DataPointReq request)
        {
            // The service and method names must match the names registered on the server exactly,
            // or the call fails at run time.
            return await _genericClient.InvokeAsync<DataPointReq, DataPointRes>(GarnovexWebServiceClientChannel.Instance.ClientChannel,
                "RealtimeDataService", "ReadDataPoints", request).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes go to a separate remote service from reads, although both use the same channel.
        /// </summary>
        public async Task<ControlResponses> WriteDataPoints(ControlReq request)
        {
            return await _genericClient.InvokeAsync<ControlReq, ControlResponses>(GarnovexWebServiceClientChannel.Instance.ClientChannel,
                "ControlsService", "WriteDataPoints", request).ConfigureAwait(false);
        }
    }
}
