using System.Threading.Tasks;
using Framework.Dependencies;
using HmiApplication.DataService.Models;
using HmiApplication.DataService.Models.Documents;
using Protobuf.Common;
using Protobuf.Controls;
using Protobuf.RealtimeData;

namespace HmiApplication.DataService.Interfaces.Services
{
    /// <summary>
    /// Reads need the caller's session id and a RealtimeTimestampSessionCache. Control writes take
    /// only the ControlReq.
    /// </summary>
    [FactoryInterface(AllowMultipleTargets = false)]
    public interface IRealtimeDataService
    {
        /// <summary>
        /// This method allows a user to poll the realtime datapoints and gather the data points that they selected on screen.
        /// </summary>
        Task<DataPointRes> ProcessDataPointRequest(
            string sessionId,
            DataPointReq request,
            RealtimeTimestampSessionCache bindingsCache);
        
        /// <summary>
        /// This method allows a user to write an entry to the realtime tranfer table for the realtime transfer service
        /// to Control.The realtime transfer service will update the realtime data tables for the controls.
        /// </summary>
        Task<ControlResponses> ProcessControlReqRequest(ControlReq request);
    }
}
