// Stand-in for the GenericGrpcStandard library, which isn't here: unary gRPC calls by service and
// method name, with no generated client stubs.
namespace GenericGrpcStandard.Interfaces
{
    using System.Threading.Tasks;
    using Google.Protobuf;
    using Grpc.Core;

    /// <summary>
    /// Calls a gRPC method by its service and method names.
    /// </summary>
    public interface IGenericClient
    {
        /// <summary>
        /// Makes a unary call.
        /// </summary>
        /// <typeparam name="TRequest">The request message.</typeparam>
        /// <typeparam name="TResponse">The response message.</typeparam>
        /// <param name="channel">The channel to the server.</param>
        /// <param name="serviceName">The service's name on the server.</param>
        /// <param name="methodName">The method's name on the server.</param>
        /// <param name="request">The request.</param>
        /// <returns>The server's response.</returns>
        Task<TResponse> InvokeAsync<TRequest, TResponse>(Channel channel, string serviceName, string methodName, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new();
    }
}

namespace GenericGrpcStandard.Client
{
    using System.Threading.Tasks;
    using Google.Protobuf;
    using GenericGrpcStandard.Interfaces;
    using Grpc.Core;

    /// <summary>
    /// Makes unary gRPC calls by service and method name.
    /// </summary>
    public class GenericClient : IGenericClient
    {
        /// <inheritdoc />
        public Task<TResponse> InvokeAsync<TRequest, TResponse>(Channel channel, string serviceName, string methodName, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            var method = GenericMethod.Create<TRequest, TResponse>(serviceName, methodName);
            return new DefaultCallInvoker(channel).AsyncUnaryCall(method, null, new CallOptions(), request).ResponseAsync;
        }
    }

    /// <summary>
    /// Describes a unary method by name, for clients and servers alike.
    /// </summary>
    public static class GenericMethod
    {
        /// <summary>
        /// Creates the description of a unary method with protobuf marshalling.
        /// </summary>
        /// <typeparam name="TRequest">The request message.</typeparam>
        /// <typeparam name="TResponse">The response message.</typeparam>
        /// <param name="serviceName">The service's name.</param>
        /// <param name="methodName">The method's name.</param>
        /// <returns>The method.</returns>
        public static Method<TRequest, TResponse> Create<TRequest, TResponse>(string serviceName, string methodName)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            return new Method<TRequest, TResponse>(MethodType.Unary, serviceName, methodName, CreateMarshaller<TRequest>(), CreateMarshaller<TResponse>());
        }

        private static Marshaller<T> CreateMarshaller<T>()
            where T : class, IMessage<T>, new()
        {
            return Marshallers.Create(message => message.ToByteArray(), bytes =>
            {
                var message = new T();
                message.MergeFrom(bytes);
                return message;
            });
        }
    }
}
