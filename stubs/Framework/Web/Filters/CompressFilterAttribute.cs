// Stand-in for the Framework.Web library's response compression filter, which isn't here.
namespace Framework.Web.Filters
{
    using System.IO.Compression;
    using System.Web.Mvc;

    /// <summary>
    /// Compresses the response with gzip or deflate when the request's Accept-Encoding asks for it.
    /// </summary>
    public sealed class CompressFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Wraps the response's output filter in the compression that the client accepts.
        /// </summary>
        /// <param name="filterContext">The action's context.</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var request = filterContext.HttpContext.Request;
            var response = filterContext.HttpContext.Response;
            var acceptEncoding = (request.Headers["Accept-Encoding"] ?? string.Empty).ToLowerInvariant();

            if (acceptEncoding.Contains("gzip"))
            {
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "gzip");
            }
            else if (acceptEncoding.Contains("deflate"))
            {
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "deflate");
            }
        }
    }
}
