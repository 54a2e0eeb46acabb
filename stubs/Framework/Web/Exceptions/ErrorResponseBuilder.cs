// Stand-in for the Framework.Web library's error responses, which aren't here.
namespace Framework.Web.Exceptions
{
    using System.Web.Mvc;
    using Newtonsoft.Json;

    /// <summary>
    /// Builds the error answers of the controllers.
    /// </summary>
    public static class ErrorResponseBuilder
    {
        /// <summary>
        /// Answers 500 with a JSON body holding the message and its detail.
        /// </summary>
        /// <param name="context">The controller's context.</param>
        /// <param name="message">What went wrong.</param>
        /// <param name="detail">What to check.</param>
        /// <returns>The error result.</returns>
        public static ActionResult GetErrorResponse(ControllerContext context, string message, string detail)
        {
            context.HttpContext.Response.StatusCode = 500;
            context.HttpContext.Response.TrySkipIisCustomErrors = true;
            return new ContentResult
            {
                Content = JsonConvert.SerializeObject(new { Message = message, Detail = detail }),
                ContentType = "application/json"
            };
        }
    }
}
