using Framework.Dependencies;
using System.Security.Principal;

namespace HmiApplication.DataService.Interfaces.Services
{
    /// <summary>
    /// Interface for providing methods for getting application session data
    /// </summary>
    [FactoryInterface(AllowMultipleTargets = false)]
    public interface ISessionService
    {
        /// <summary>
        /// Gets the App's current session id.
        /// </summary>
        /// <remarks>Not to be confused with Session.SessionId, which provides the
        /// session ID for the user's browser session.</remarks>
        string GetCurrentSessionId();
    }
}
