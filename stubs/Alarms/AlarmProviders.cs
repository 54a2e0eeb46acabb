// Stand-in for the alarm server's data providers, which read its database: here they read
// stubs/data/alarms.json and events.json and filter, page and group them.
namespace Framework.Web.Types
{
    using System.Collections.Generic;
    using Framework.Dependencies;
    using Generic.Alarms.Types.Alarms;
    using Generic.Alarms.Types.Filters;

    /// <summary>
    /// Gives the alarms that the alarm viewer shows.
    /// </summary>
    [FactoryInterface(AllowMultipleTargets = false)]
    public interface IWebAlarmDataProvider
    {
        /// <summary>
        /// Gets the alarms that the filter keeps, newest first, from a record on.
        /// </summary>
        IReadOnlyCollection<IAlarmDisplay> GetAlarms(AlarmFilter filter, int firstRecord);

        /// <summary>
        /// Gets the classifications of the alarms that are present.
        /// </summary>
        IReadOnlyCollection<string> GetAlarmClassificationData();

        /// <summary>
        /// Gets one page (numbered from 1) of the incidents' alarms.
        /// </summary>
        IReadOnlyCollection<IAlarmDisplay> GetAlarmsForIncidentData(string[] incidentIds, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents);

        /// <summary>
        /// Gets an alarm by its id, or null.
        /// </summary>
        IAlarmDisplay GetAlarmById(string alarmId, bool includeEvents, bool includePQEvents);

        /// <summary>
        /// Gets the alarm that an event belongs to, or null.
        /// </summary>
        IAlarmDisplay GetAlarmByEventId(string eventId, bool includeEvents, bool includePQEvents);

        /// <summary>
        /// Gets one page (numbered from 1) of an alarm definition's alarms.
        /// </summary>
        IReadOnlyCollection<IAlarmDisplay> GetAlarmsForAlarmDefinitionData(string alarmDefinitionId, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents);

        /// <summary>
        /// Gets the power-quality classifications that are present.
        /// </summary>
        IReadOnlyCollection<string> GetAlarmPowerQualityClassifications();
    }
}

namespace Pso.Alarms.Types.Events
{
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Dependencies;
    using Framework.Web.Utilities;
    using Generic.Alarms.Types.Events;

    /// <summary>
    /// Gives the events that the event viewer shows.
    /// </summary>
    [FactoryInterface(AllowMultipleTargets = false)]
    public interface IWebEventDataProvider
    {
        /// <summary>
        /// Gets the events in the filter's time range, newest first.
        /// </summary>
        IReadOnlyCollection<EventDisplay> GetEventDisplays(EventFilter filter);
    }

    /// <summary>
    /// Reads the events of stubs/data/events.json.
    /// </summary>
    [FactoryProductionTarget(typeof(IWebEventDataProvider))]
    public class WebEventDataProvider : IWebEventDataProvider
    {
        /// <summary>
        /// Gets all events of the data file, newest first.
        /// </summary>
        /// <returns>The events.</returns>
        public static IReadOnlyList<EventDisplay> ReadEvents()
        {
            return StubData.Read<List<EventDisplay>>("events.json").OrderByDescending(item => item.TimeUtc).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyCollection<EventDisplay> GetEventDisplays(EventFilter filter)
        {
            return ReadEvents()
                .Where(item => (filter?.StartTimeUtc == null || item.TimeUtc >= filter.StartTimeUtc)
                    && (filter?.EndTimeUtc == null || item.TimeUtc <= filter.EndTimeUtc))
                .ToList();
        }
    }
}

namespace Pso.Alarms.Types.AlarmStatus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Dependencies;
    using Framework.Web.Types;
    using Framework.Web.Utilities;
    using Generic.Alarms.Types.Alarms;
    using Generic.Alarms.Types.Filters;
    using Pso.Alarms.Types.Events;

    /// <summary>
    /// Reads the alarms of stubs/data/alarms.json.
    /// </summary>
    [FactoryProductionTarget(typeof(IWebAlarmDataProvider))]
    public class WebAlarmDataProvider : IWebAlarmDataProvider
    {
        /// <summary>
        /// Gets all alarms of the data file, newest first.
        /// </summary>
        /// <returns>The alarms.</returns>
        public static IReadOnlyList<AlarmDisplay> ReadAlarms()
        {
            return StubData.Read<List<AlarmDisplay>>("alarms.json").OrderByDescending(alarm => alarm.StartTimeUtc).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyCollection<IAlarmDisplay> GetAlarms(AlarmFilter filter, int firstRecord)
        {
            var kept = ReadAlarms().Where(alarm => filter.Keeps(alarm.Priority, alarm.IsActive, alarm.IsUnacknowledged)).Skip(firstRecord);
            return filter.Limit(kept).ToList<IAlarmDisplay>();
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetAlarmClassificationData()
        {
            return ReadAlarms().Select(alarm => alarm.Classification).Where(name => name != null).Distinct().OrderBy(name => name).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyCollection<IAlarmDisplay> GetAlarmsForIncidentData(string[] incidentIds, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents)
        {
            return Page(ReadAlarms().Where(alarm => incidentIds.Contains(alarm.IncidentId)), pageSize, pageNumber, includeEvents, includePQEvents);
        }

        /// <inheritdoc />
        public IAlarmDisplay GetAlarmById(string alarmId, bool includeEvents, bool includePQEvents)
        {
            return Page(ReadAlarms().Where(alarm => alarm.Id == alarmId), 1, 1, includeEvents, includePQEvents).FirstOrDefault();
        }

        /// <inheritdoc />
        public IAlarmDisplay GetAlarmByEventId(string eventId, bool includeEvents, bool includePQEvents)
        {
            var alarmId = WebEventDataProvider.ReadEvents().FirstOrDefault(item => item.Id == eventId)?.AlarmId;
            return alarmId == null ? null : GetAlarmById(alarmId, includeEvents, includePQEvents);
        }

        /// <inheritdoc />
        public IReadOnlyCollection<IAlarmDisplay> GetAlarmsForAlarmDefinitionData(string alarmDefinitionId, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents)
        {
            return Page(ReadAlarms().Where(alarm => alarm.AlarmDefinitionId == alarmDefinitionId), pageSize, pageNumber, includeEvents, includePQEvents);
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetAlarmPowerQualityClassifications()
        {
            return WebEventDataProvider.ReadEvents().Where(item => item.IsPowerQuality).Select(item => item.Classification)
                .Where(name => name != null).Distinct().OrderBy(name => name).ToList();
        }

        /// <summary>
        /// Takes one page of the alarms and attaches their events when asked: the plain ones for
        /// includeEvents, the power-quality ones for includePQEvents.
        /// </summary>
        private static IReadOnlyCollection<IAlarmDisplay> Page(IEnumerable<AlarmDisplay> alarms, int pageSize, int pageNumber, bool includeEvents, bool includePQEvents)
        {
            var page = alarms.Skip(Math.Max(pageNumber - 1, 0) * pageSize).Take(pageSize).ToList();
            if (includeEvents || includePQEvents)
            {
                var events = WebEventDataProvider.ReadEvents();
                foreach (var alarm in page)
                {
                    alarm.Events = events.Where(item => item.AlarmId == alarm.Id && (item.IsPowerQuality ? includePQEvents : includeEvents)).ToList();
                }
            }

            return page;
        }
    }
}

namespace Framework.Web.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Generic.Alarms.Types.AlarmDefinitions;
    using Generic.Alarms.Types.Filters;
    using Pso.Alarms.Types.AlarmStatus;

    /// <summary>
    /// Gives the alarm definitions of the alarm server.
    /// </summary>
    public static class AlarmDefinitionSupport
    {
        /// <summary>
        /// Gets the process's alarm definition provider.
        /// </summary>
        public static AlarmDefinitionProvider AlarmDefinitionProvider { get; } = new AlarmDefinitionProvider();
    }

    /// <summary>
    /// Groups the alarms of the alarm data into their definitions.
    /// </summary>
    public class AlarmDefinitionProvider
    {
        /// <summary>
        /// Gets the definitions that the filter keeps, each with the state and latest start of its alarms.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The definitions.</returns>
        public IEnumerable<AlarmDefinitionDisplay> GetAlarmDefinitions(AlarmDefinitionFilter filter)
        {
            var definitions = WebAlarmDataProvider.ReadAlarms()
                .GroupBy(alarm => alarm.AlarmDefinitionId)
                .Select(alarms => new AlarmDefinitionDisplay
                {
                    AlarmDefinitionId = alarms.Key,
                    Source = alarms.First().Source,
                    Priority = alarms.First().Priority,
                    Type = alarms.First().Type,
                    IsActive = alarms.Any(alarm => alarm.IsActive),
                    IsUnacknowledged = alarms.Any(alarm => alarm.IsUnacknowledged),
                    AlarmCount = alarms.Count(),
                    LastOccurrenceUTC = alarms.Max(alarm => alarm.StartTimeUtc)
                })
                .Where(definition => filter.Keeps(definition.Priority, definition.IsActive, definition.IsUnacknowledged));
            return filter.Limit(definitions).ToList();
        }
    }
}
