// Part of the platform stand-in (see Program.cs): the gRPC services that the web service calls.
namespace PlatformStandIn
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Framework.Web.Utilities;
    using GenericGrpcStandard.Client;
    using Google.Protobuf;
    using Grpc.Core;
    using Protobuf.Common;
    using Protobuf.Controls;
    using Protobuf.Documents;
    using Protobuf.LogConfig;
    using Protobuf.RealtimeData;
    using Protobuf.SystemInfo;

    /// <summary>
    /// Registers the services and methods under the names that the web service calls.
    /// </summary>
    public static class PlatformServices
    {
        private static readonly ConcurrentDictionary<string, DataPoint> _points = LoadPoints();

        private static LogConfigRequest _logConfig = new LogConfigRequest();

        /// <summary>
        /// Builds the service definition.
        /// </summary>
        /// <returns>The definition of every method.</returns>
        public static ServerServiceDefinition Build()
        {
            var builder = ServerServiceDefinition.CreateBuilder();
            Unary<ProjectDescriptor, DocumentDescriptorCollection>(builder, "DocumentService", "GetListOfDocuments", request => ListDocuments(request.Project, null));
            Unary<ProjectDescriptor, DocumentDescriptorCollection>(builder, "DocumentService", "GetFilteredListOfDocuments", request => ListDocuments(request.Project, request.DeviceName));
            Unary<DocumentContentRequest, DocumentContent>(builder, "DocumentService", "GetDocumentContents", GetDocumentContents);
            Unary<EmptyMessage, ReportConnectionsResponse>(builder, "SystemInfo", "ReportConnections", request => ReportConnections());
            Unary<DataPointReq, DataPointRes>(builder, "RealtimeDataService", "ReadDataPoints", ReadDataPoints);
            Unary<ControlReq, ControlResponses>(builder, "ControlsService", "WriteDataPoints", WriteDataPoints);
            Unary<LogConfigRequest, LogResponse>(builder, "LogServiceModule", "SetConfig", SetLogConfig);
            Unary<LogConfigRequest, LogConfigResponse>(builder, "LogServiceModule", "GetConfig", request => new LogConfigResponse { Config = _logConfig });
            return builder.Build();
        }

        private static void Unary<TRequest, TResponse>(ServerServiceDefinition.Builder builder, string serviceName, string methodName, Func<TRequest, TResponse> handler)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            builder.AddMethod(GenericMethod.Create<TRequest, TResponse>(serviceName, methodName), (UnaryServerMethod<TRequest, TResponse>)((request, context) => Task.FromResult(handler(request))));
        }

        private static string DocumentsFolder => StubData.PathOf("documents");

        /// <summary>
        /// Lists a project's TGML documents; with a device name, those whose relative path holds it, ignoring case.
        /// </summary>
        private static DocumentDescriptorCollection ListDocuments(string project, string deviceName)
        {
            var collection = new DocumentDescriptorCollection { Status = DocumentStatus.Good };
            var folder = Path.Combine(DocumentsFolder, project);
            if (string.IsNullOrEmpty(project) || !Directory.Exists(folder))
            {
                return collection;
            }

            collection.Descriptors.AddRange(Directory.GetFiles(folder, "*.tgml", SearchOption.AllDirectories)
                .OrderBy(file => file, StringComparer.Ordinal)
                .Select(file => Describe(project, folder, file))
                .Where(descriptor => deviceName == null || descriptor.RelativePath.IndexOf(deviceName, StringComparison.OrdinalIgnoreCase) >= 0));
            return collection;
        }

        /// <summary>
        /// Describes a file as the platform, a Windows service, does: its relative path with '\'.
        /// </summary>
        private static DocumentDescriptor Describe(string project, string projectFolder, string file)
        {
            return new DocumentDescriptor
            {
                Project = project,
                DisplayName = Path.GetFileNameWithoutExtension(file),
                RelativePath = file.Substring(projectFolder.Length).TrimStart('/').Replace('/', '\\'),
                LastModifiedDate = File.GetLastWriteTimeUtc(file).Ticks
            };
        }

        /// <summary>
        /// Reads a document from its project, else from the parent project; an unknown one is NotFound.
        /// </summary>
        private static DocumentContent GetDocumentContents(DocumentContentRequest request)
        {
            var relativePath = request.DocDescriptor.RelativePath.Replace('\\', '/');
            foreach (var project in new[] { request.DocDescriptor.Project, request.ParentProject }.Where(name => !string.IsNullOrEmpty(name)))
            {
                var projectFolder = Path.Combine(DocumentsFolder, project);
                var file = Path.Combine(projectFolder, relativePath);
                if (File.Exists(file))
                {
                    return new DocumentContent { Contents = File.ReadAllText(file), DocumentInfo = Describe(project, projectFolder, file) };
                }
            }

            throw new RpcException(new Status(StatusCode.NotFound, "No document " + request.DocDescriptor.RelativePath + " in " + request.DocDescriptor.Project + " or " + request.ParentProject));
        }

        private static ReportConnectionsResponse ReportConnections()
        {
            var response = new ReportConnectionsResponse();
            response.Projects.AddRange(Directory.GetDirectories(DocumentsFolder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal));
            return response;
        }

        private static ConcurrentDictionary<string, DataPoint> LoadPoints()
        {
            var now = DateTime.UtcNow.Ticks;
            return new ConcurrentDictionary<string, DataPoint>(StubData.Read<Dictionary<string, string>>("points.json")
                .ToDictionary(point => point.Key, point => new DataPoint { DataPointId = point.Key, Value = point.Value, Timestamp = now }));
        }

        /// <summary>
        /// Answers the current values of the known points; unknown ids yield nothing.
        /// </summary>
        private static DataPointRes ReadDataPoints(DataPointReq request)
        {
            var response = new DataPointRes();
            foreach (var id in request.DataPointIds)
            {
                if (_points.TryGetValue(id, out var point))
                {
                    response.Data.Add(point.Clone());
                }
            }

            return response;
        }

        /// <summary>
        /// Writes the values when the user and password are those of the users file.
        /// </summary>
        private static ControlResponses WriteDataPoints(ControlReq request)
        {
            var authenticated = StubData.FindUser(request.User, request.Password) != null;
            var responses = new ControlResponses();
            foreach (var item in request.DataPointControlItems)
            {
                var result = ControlResult.CouldNotAuthenticate;
                if (authenticated)
                {
                    result = _points.ContainsKey(item.DataPointId) ? ControlResult.Success : ControlResult.DataPointDoesNotExist;
                }

                if (result == ControlResult.Success)
                {
                    _points[item.DataPointId] = new DataPoint { DataPointId = item.DataPointId, Value = item.Value, Timestamp = DateTime.UtcNow.Ticks };
                }

                responses.Responses.Add(new WriteDataPointsResponse { DataPointId = item.DataPointId, Result = result });
            }

            return responses;
        }

        private static LogResponse SetLogConfig(LogConfigRequest request)
        {
            _logConfig = request.Clone();
            return new LogResponse { Stored = true };
        }
    }
}
