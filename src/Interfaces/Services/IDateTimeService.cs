using System;
using Framework.Dependencies;

namespace HmiApplication.DataService.Interfaces.Services
{
    /// <summary>
    /// Interface for providing an abstraction to DateTime
    /// </summary>
    [FactoryInterface(AllowMultipleTargets = false)]
    public interface IDateTimeService
    {
        /// <summary>
        /// Gets the current date and time in UTC
        /// </summary> 
        DateTime GetCurrentDateTimeUtc();
        
        /// <summary>
        /// Gets the current date and time
        /// </summary>
        DateTime GetCurrentDateTimeNow();
    }
}
