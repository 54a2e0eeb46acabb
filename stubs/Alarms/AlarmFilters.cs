// Stand-in for the alarm server's filter types (Generic.Alarms.Types.Filters), which aren't here.
namespace Generic.Alarms.Types.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Web.Types.Configuration;

    /// <summary>
    /// Selects by active state; None keeps all.
    /// </summary>
    public enum ActiveStatusFilter
    {
        /// <summary>
        /// Keeps all.
        /// </summary>
        None,

        /// <summary>
        /// Keeps the active ones.
        /// </summary>
        Active,

        /// <summary>
        /// Keeps the inactive ones.
        /// </summary>
        Inactive
    }

    /// <summary>
    /// Selects by acknowledgement; None keeps all.
    /// </summary>
    public enum AcknowledgementStatusFilter
    {
        /// <summary>
        /// Keeps all.
        /// </summary>
        None,

        /// <summary>
        /// Keeps the acknowledged ones.
        /// </summary>
        Acknowledged,

        /// <summary>
        /// Keeps the unacknowledged ones.
        /// </summary>
        Unacknowledged
    }

    /// <summary>
    /// What alarm and alarm definition filters share: status, priority and a record limit.
    /// </summary>
    public abstract class AlarmStatusPriorityFilter
    {
        /// <summary>
        /// Gets or sets the active state kept.
        /// </summary>
        public ActiveStatusFilter ActiveStatus { get; set; }

        /// <summary>
        /// Gets or sets the acknowledgement kept.
        /// </summary>
        public AcknowledgementStatusFilter AcknowledgementStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether both status filters must hold (else either).
        /// </summary>
        public bool StatusCompareAnd { get; set; }

        /// <summary>
        /// Gets or sets the priority names kept (low, med, high); none keeps all.
        /// </summary>
        public List<string> PriorityFilter { get; set; }

        /// <summary>
        /// Gets or sets the most records answered; -1 means all.
        /// </summary>
        public int MaxRecords { get; set; } = -1;

        /// <summary>
        /// Tells whether the filter keeps a record with this priority and state.
        /// </summary>
        /// <param name="priority">The priority, 0 to 255.</param>
        /// <param name="isActive">Whether it is active.</param>
        /// <param name="isUnacknowledged">Whether it is unacknowledged.</param>
        /// <returns>True when kept.</returns>
        public bool Keeps(int priority, bool isActive, bool isUnacknowledged)
        {
            if (PriorityFilter != null && PriorityFilter.Count > 0
                && !PriorityFilter.Contains(PriorityName(priority), StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            bool? active = ActiveStatus == ActiveStatusFilter.None ? (bool?)null : isActive == (ActiveStatus == ActiveStatusFilter.Active);
            bool? acknowledgement = AcknowledgementStatus == AcknowledgementStatusFilter.None
                ? (bool?)null
                : isUnacknowledged == (AcknowledgementStatus == AcknowledgementStatusFilter.Unacknowledged);

            if (active == null || acknowledgement == null)
            {
                return active ?? acknowledgement ?? true;
            }

            return StatusCompareAnd ? active.Value && acknowledgement.Value : active.Value || acknowledgement.Value;
        }

        /// <summary>
        /// Keeps the newest <see cref="MaxRecords"/> records, or all of them for -1.
        /// </summary>
        /// <typeparam name="T">The record type.</typeparam>
        /// <param name="records">The records, newest first.</param>
        /// <returns>The records kept.</returns>
        public IEnumerable<T> Limit<T>(IEnumerable<T> records)
        {
            return MaxRecords < 0 ? records : records.Take(MaxRecords);
        }

        /// <summary>
        /// Names the band of a priority by the Alarm Settings lower-bound thresholds (64, 128 and 192 when unset).
        /// </summary>
        private static string PriorityName(int priority)
        {
            if (priority >= Threshold("HighPriorityLowerBoundThreshold", 192))
            {
                return "high";
            }

            if (priority >= Threshold("MediumPriorityLowerBoundThreshold", 128))
            {
                return "med";
            }

            return priority >= Threshold("LowPriorityLowerBoundThreshold", 64) ? "low" : "clutter";
        }

        private static int Threshold(string itemKey, int defaultValue)
        {
            return ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", itemKey, defaultValue);
        }
    }

    /// <summary>
    /// Selects alarms.
    /// </summary>
    public class AlarmFilter : AlarmStatusPriorityFilter
    {
    }

    /// <summary>
    /// Selects alarm definitions.
    /// </summary>
    public class AlarmDefinitionFilter : AlarmStatusPriorityFilter
    {
    }
}
