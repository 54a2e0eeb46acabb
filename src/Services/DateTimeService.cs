namespace HmiApplication.DataService.Services
{
    using System;

    using Framework.Dependencies;
    using HmiApplication.DataService.Interfaces.Services;

    /// <summary>
    /// Use for getting the current DateTime.
    /// </summary>
    [FactoryProductionTarget(typeof(IDateTimeService))]
    public class DateTimeService : IDateTimeService
    {
        /// <summary>
        /// Gets the current date time in UTC.
        /// </summary>
        /// <returns>The current date time in UTC.</returns>
        public DateTime GetCurrentDateTimeUtc()
        {
            // Kept behind an interface so callers can substitute a fixed clock.
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Gets the current DateTime Now.
        /// </summary>
        /// <returns>Current Local date time.</returns>
        public DateTime GetCurrentDateTimeNow()
        {
            // Local server time; it depends on the host time zone, unlike the UTC method.
            return DateTime.Now;
        }

    }
}
