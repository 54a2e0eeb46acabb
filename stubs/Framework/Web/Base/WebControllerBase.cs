// Stand-in for the Framework.Web library's controller base, which isn't here.
namespace Framework.Web.Base
{
    using System.Web.Mvc;
    using Newtonsoft.Json;

    /// <summary>
    /// Base of the application's controllers: answers objects as JSON.
    /// </summary>
    public abstract class WebControllerBase : Controller
    {
        /// <summary>
        /// Initializes a new instance of the WebControllerBase class.
        /// </summary>
        /// <param name="name">The controller's display name; nothing here reads it.</param>
        protected WebControllerBase(string name)
        {
        }

        /// <summary>
        /// Answers the object serialized as JSON (application/json).
        /// </summary>
        /// <param name="result">The object to answer.</param>
        /// <returns>The JSON content result.</returns>
        protected ActionResult GetResult(object result)
        {
            return Content(JsonConvert.SerializeObject(result), "application/json");
        }
    }
}
