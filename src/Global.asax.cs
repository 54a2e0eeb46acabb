using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace HmiApplication.DataService
{
    /// <summary>
    /// The web application: its controllers answer on their attribute routes.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Registers the attribute routes of the controllers.
        /// </summary>
        protected void Application_Start()
        {
            RouteTable.Routes.MapMvcAttributeRoutes();
            GlobalFilters.Filters.Add(new RestoreHttpContextFilter());
        }

        /// <summary>
        /// Under Mono, HttpContext.Current is null once an async action has awaited, and OutputCache reads it
        /// when the result runs: this sets it back to the request's context first.
        /// </summary>
        private sealed class RestoreHttpContextFilter : IResultFilter
        {
            public void OnResultExecuting(ResultExecutingContext filterContext)
            {
                if (HttpContext.Current == null)
                {
                    HttpContext.Current = filterContext.HttpContext.ApplicationInstance.Context;
                }
            }

            public void OnResultExecuted(ResultExecutedContext filterContext)
            {
            }
        }
    }
}
