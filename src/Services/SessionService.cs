namespace HmiApplication.DataService.Services
{
    using System.Web;
    using Framework.Dependencies;
    using HmiApplication.DataService.Interfaces.Services;

    /// <summary>
    /// Use for working with the ASP.NET session
    /// </summary>
    [FactoryProductionTarget(typeof(ISessionService))]
    public class SessionService : ISessionService
    {
        /// <summary>
        /// Gets the session ID of the current user.
        /// </summary>
        /// <returns>The session ID of the current user.</returns>
        public string GetCurrentSessionId()
        {
            // Works only during a request that has session state enabled; outside one, Current or
            // Session is null and this throws.
            return HttpContext.Current.Session.SessionID;
        }
    }
}
