// Stand-in for the alarm server's type libraries (Generic.Alarms.Types, Pso.Alarms.Types), which
// aren't here. The providers in this folder read stubs/data/alarms.json and events.json.
namespace Generic.Alarms.Types.Alarms
{
    using System;
    using System.Collections.Generic;
    using Generic.Alarms.Types.Events;

    /// <summary>
    /// The system that raised an alarm.
    /// </summary>
    public class AlarmSource
    {
        /// <summary>
        /// Gets or sets the system's name.
        /// </summary>
        public string SystemName { get; set; }
    }

    /// <summary>
    /// An alarm as the alarm viewer shows it.
    /// </summary>
    public interface IAlarmDisplay
    {
        /// <summary>
        /// Gets the alarm's id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the system that raised the alarm.
        /// </summary>
        AlarmSource Source { get; }

        /// <summary>
        /// Gets the priority, 0 to 255.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Gets the alarm type, such as "Trip".
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the id of the incident that the alarm belongs to.
        /// </summary>
        string IncidentId { get; }

        /// <summary>
        /// Gets the id of the alarm's definition.
        /// </summary>
        string AlarmDefinitionId { get; }

        /// <summary>
        /// Gets the start time (UTC).
        /// </summary>
        DateTime StartTimeUtc { get; }

        /// <summary>
        /// Gets a value indicating whether the alarm is active.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Gets a value indicating whether the alarm is unacknowledged.
        /// </summary>
        bool IsUnacknowledged { get; }

        /// <summary>
        /// Gets the events attached to the alarm, when they were asked for.
        /// </summary>
        IReadOnlyList<EventDisplay> Events { get; }
    }

    /// <summary>
    /// An alarm of the alarm data file.
    /// </summary>
    public class AlarmDisplay : IAlarmDisplay
    {
        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public AlarmSource Source { get; set; }

        /// <inheritdoc />
        public int Priority { get; set; }

        /// <inheritdoc />
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the alarm's classification.
        /// </summary>
        public string Classification { get; set; }

        /// <inheritdoc />
        public string IncidentId { get; set; }

        /// <inheritdoc />
        public string AlarmDefinitionId { get; set; }

        /// <inheritdoc />
        public DateTime StartTimeUtc { get; set; }

        /// <inheritdoc />
        public bool IsActive { get; set; }

        /// <inheritdoc />
        public bool IsUnacknowledged { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<EventDisplay> Events { get; set; }
    }
}

namespace Generic.Alarms.Types.Events
{
    using System;

    /// <summary>
    /// An event of the event data file.
    /// </summary>
    public class EventDisplay
    {
        /// <summary>
        /// Gets or sets the event's id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the id of the alarm that the event belongs to, if any.
        /// </summary>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets the time of the event (UTC).
        /// </summary>
        public DateTime TimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the system that logged the event.
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// Gets or sets the event's text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a power-quality event.
        /// </summary>
        public bool IsPowerQuality { get; set; }

        /// <summary>
        /// Gets or sets the power-quality classification, such as "Sag".
        /// </summary>
        public string Classification { get; set; }
    }

    /// <summary>
    /// Selects events by time.
    /// </summary>
    public class EventFilter
    {
        /// <summary>
        /// Gets or sets the earliest time (UTC) kept; none: no lower bound.
        /// </summary>
        public DateTime? StartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the latest time (UTC) kept; none: no upper bound.
        /// </summary>
        public DateTime? EndTimeUtc { get; set; }
    }
}

namespace Generic.Alarms.Types.AlarmDefinitions
{
    using System;
    using Generic.Alarms.Types.Alarms;

    /// <summary>
    /// An alarm definition with the state of its alarms.
    /// </summary>
    public class AlarmDefinitionDisplay
    {
        /// <summary>
        /// Gets or sets the definition's id.
        /// </summary>
        public string AlarmDefinitionId { get; set; }

        /// <summary>
        /// Gets or sets the system that the definition watches.
        /// </summary>
        public AlarmSource Source { get; set; }

        /// <summary>
        /// Gets or sets the priority, 0 to 255.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the alarm type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether any of its alarms is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether any of its alarms is unacknowledged.
        /// </summary>
        public bool IsUnacknowledged { get; set; }

        /// <summary>
        /// Gets or sets the number of its alarms.
        /// </summary>
        public int AlarmCount { get; set; }

        /// <summary>
        /// Gets or sets the latest start of its alarms (UTC).
        /// </summary>
        public DateTime LastOccurrenceUTC { get; set; }
    }
}

namespace Pso.Alarms.Types.AlarmStatus
{
    /// <summary>
    /// A named count of alarms.
    /// </summary>
    public class AlarmStatusEntryDisplay
    {
        /// <summary>
        /// Gets or sets the count's name.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        public int Count { get; set; }
    }
}
