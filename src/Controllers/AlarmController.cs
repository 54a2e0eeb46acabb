/*
 * Serves the alarm endpoints under api/alarm, and every action demands the same access privilege.
 * Most actions rewind and read the raw JSON request body, deserialize it into a request type, pass
 * its fields to the injected alarm data provider and wrap the reply with GetResult. On failure
 * they log through the injected logger and rethrow. GetAlarmCount instead fetches one broad alarm
 * list, narrows it per tag string and returns the counts as a single name=value& string, using
 * priorityNum to turn priority names into configured thresholds. GetAlarmDefination builds its
 * definition filter from configuration through two helpers, and ImportAlarmMenu reports failure as
 * false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Framework.Dependencies;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Helpers;
using Framework.Web.Types.Logging;
using Generic.Alarms.Types.AlarmDefinitions;
using Generic.Alarms.Types.Alarms;
using Pso.Alarms.Types.AlarmStatus;
using Newtonsoft.Json;
using CredentialsManager.Framework;
using Framework.Web.Types.Configuration;
using HmiApplication.DataService.Models.Alarms;
using Generic.Alarms.Types.Filters;
using Framework.Web.Utilities;
using Hmi.Web.Library;
using Framework.Web.Types;
using Framework.Web.Types.Library;
using System.Collections.Concurrent;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// Controller for the Alarms feature
    /// </summary>
    [RoutePrefix("api/alarm")]
    public class AlarmController: WebControllerBase
    {
        
        #region Private Member Variables

        /// <summary>
        /// Privilege name that every action in this controller requires through its WebAuthorize
        /// attribute, referenced there as AlarmController.PrivilegeAccess.
        /// </summary>
        public const string PrivilegeAccess = "AlarmViewer.AccessApplication";

        /// <summary>
        /// Source name used by the Logger that the default constructor creates and by every
        /// LogError call, so all entries from this controller share one source.
        /// </summary>
        private const string LoggingSource = "AlarmController";
        /// <summary>
        /// Answers every alarm query except GetAlarmDefination and ImportAlarmMenu; it is set once
        /// in the constructor and never replaced.
        /// </summary>
        readonly IWebAlarmDataProvider _webAlarmDataProvider;
        readonly IWebLogger _logger;
        #endregion

        #region Public Member Variables
        
        /// <summary>
        /// Priority names that priorityNum maps to configured lower-bound thresholds. The
        /// comparison there is exact string equality, so case matters: "Med" maps to the medium
        /// threshold, while "med" falls through to the high one.
        /// </summary>
        public const string PriorityClassification_Clutter = "Clutter";
        public const string PriorityClassification_Low = "Low";
        public const string PriorityClassification_Medium = "Med";
        public const string PriorityClassification_High = "High";

        #endregion
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AlarmController()
            : this(ObjectFactory.Resolve<IWebAlarmDataProvider>(),
            new Logger(LoggingSource).Instance)
        {
           
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Explicit constructor.
        /// </summary>
        public AlarmController(IWebAlarmDataProvider webAlarmDataProvider, IWebLogger logger)
            : base("Alarm Controller")
        {
            // Both dependencies are stored as given. The default constructor supplies them from
            // ObjectFactory and a new Logger, and other callers can pass their own.
            _webAlarmDataProvider = webAlarmDataProvider;
            _logger = logger;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Method to get Alarm Classification Data
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarm-classification-data")]
        [CompressFilter]
        public ActionResult GetAlarmClassificationData()
        {
            try
            {
                return GetResult(_webAlarmDataProvider.GetAlarmClassificationData());
            }
            catch (Exception ex)
            {
                // Logging and then rethrowing is the pattern in every action except
                // ImportAlarmMenu: the error is recorded under LoggingSource and still reaches the
                // MVC pipeline.
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarm Classification Data", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to get alarm count
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarm-count")]
        [CompressFilter]
        public ActionResult GetAlarmCount()
        {
            // Accumulates the name=value& pairs across all tags. It stays empty when no tag
            // contains ~ALM, and once filled it always ends with a trailing '&'.
            string result = string.Empty;

            // Rewinding the input stream makes ReadToEnd return the whole body even when something
            // earlier in the request pipeline has already read from it.
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            // The same JSON is read twice: as AlarmByFilterRequest for the tag list in
            // AlarmFilters and as AlarmFilter for the base query. Both calls sit outside the try,
            // so a malformed body throws without being logged here.
            AlarmByFilterRequest request = JsonConvert.DeserializeObject<AlarmByFilterRequest>(jsonString);
            var filters = JsonConvert.DeserializeObject<AlarmFilter>(jsonString);
            try
           {
                // The base filter's status and priority settings are overwritten whatever the body
                // sent. The fetched list is then narrowed per tag in memory rather than by further
                // provider calls.
                filters.StatusCompareAnd = false;
                filters.AcknowledgementStatus = AcknowledgementStatusFilter.None;
                filters.ActiveStatus = ActiveStatusFilter.None;
                filters.PriorityFilter = new List<string> { "high", "low", "med" };
                IReadOnlyCollection<IAlarmDisplay> alarms = null;
                alarms = _webAlarmDataProvider.GetAlarms(filters, 0);

                // Maps an alias to the criteria parsed from the current tag. It is empty at the
                // start of each ~ALM tag because it is cleared at the end of the previous one. So
                // it holds at most one entry, and the counting loop below runs once per tag.
                Dictionary<string, AlarmByFilterRequest> aliasFilter = new Dictionary<string, AlarmByFilterRequest>();
                string countKey = string.Empty;
                foreach (var s in request.AlarmFilters)
                {
                    // Tags without ~ALM are skipped and add nothing to the result. A matching tag
                    // needs at least three ':'-parts in its first segment and at least three
                    // '.'-segments; otherwise the indexing throws, and the error is logged and
                    // rethrown.
                    if (s.Contains("~ALM"))
                    {

                        // The tag is split on '.' into segments. Within segment 0, the
                        // ':'-separated part 0 is the alias and part 2 is the count key. For
                        // "Plant_A:x:TotalAlarms.y.Type=Trip", the alias is "Plant_A", countKey is
                        // "TotalAlarms" and the query is "Type=Trip".
                        var splits = s.Split('.');
                        // countKey selects the single count written for this tag; a key that
                        // matches none of the names tested below yields no output for the tag.
                        countKey = splits[0].Split(':')[2];
                        if (!aliasFilter.Keys.Contains(splits[0]))
                        {
                            aliasFilter.Add(splits[0].Split(':')[0], new AlarmByFilterRequest
                            {
                                Priority = new List<int>(),
                                AlarmType = new List<string>(),
                                IncidentID = new List<string>(),
                                AlarmDefinitionId = new List<string>(),
                                DateRange = new List<string>()
                            }
                                );
                        }
                        string queryFilters = string.Empty;
                        // Segment 1 is never read. When a fourth segment exists, it is rejoined to
                        // the third with the '.' the split removed, so a query value containing
                        // one dot survives; anything from a fifth segment on is dropped. For
                        // p:q:TotalAlarms.b.Type=X.Y.Z the query becomes Type=X.Y.
                        if (splits.Length >= 4)
                        {

                            queryFilters = splits[2] + "." + splits[3];
                        }
                        else
                        {
                            queryFilters = splits[2];
                        }
                        // Each '&'-separated term is split on '='. Terms without '=' and keys
                        // other than the five below are ignored, and keys match
                        // case-insensitively. Only the text between the first and second '=' is
                        // kept as the value.
                        var alarmsData = queryFilters.Split('&');
                        foreach (var keyval in alarmsData)
                        {
                            var keyPair = keyval.Split('=');
                            if (keyPair.Length >= 2)
                            {
                                if (keyPair[0].Equals("Priority", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Priority names become numeric thresholds through
                                    // priorityNum, so with the default configuration
                                    // Priority=Med&Priority=Low collects 128 and 64.
                                    aliasFilter[splits[0].Split(':')[0]].Priority.Add(priorityNum(keyPair[1]));
                                }
                                else if (keyPair[0].Equals("Type", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    aliasFilter[splits[0].Split(':')[0]].AlarmType.Add(keyPair[1]);
                                }
                                else if (keyPair[0].Equals("IncidentID", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    aliasFilter[splits[0].Split(':')[0]].IncidentID.Add(keyPair[1]);
                                }
                                else if (keyPair[0].Equals("AlarmDefinitionId", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    aliasFilter[splits[0].Split(':')[0]].AlarmDefinitionId.Add(keyPair[1]);
                                }
                                else if (keyPair[0].Equals("DateRange", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    aliasFilter[splits[0].Split(':')[0]].DateRange.Add(keyPair[1]);
                                }
                            }
                        }

                        // Built as a chain of deferred Where clauses over the fetched list.
                        // Nothing is evaluated until ToArray below, which runs inside the same
                        // iteration, so the lambdas still see the current keyval.
                        IEnumerable<IAlarmDisplay> filteredAlarms = null;
                        foreach (var keyval in aliasFilter)
                        {
                            if (!string.IsNullOrWhiteSpace(keyval.Key))
                            {

                                // The alias cannot contain '.', since the tag was split on it, so
                                // system names are compared with their dots replaced by '_',
                                // ignoring case; a system named North.Bay matches alias north_bay.
                                // An empty or whitespace alias keeps every alarm.
                                filteredAlarms = alarms.Where(x => keyval.Key.Equals(x.Source.SystemName.Replace(".", "_"), StringComparison.InvariantCultureIgnoreCase));
                            }
                            else
                            {
                                filteredAlarms = alarms;

                            }
                            if (keyval.Value.Priority != null && keyval.Value.Priority.Count > 0)
                            {
                                // Only the smallest threshold collected is used, as a lower bound:
                                // every alarm whose priority is at or above it is kept.
                                filteredAlarms = filteredAlarms.Where(x => x.Priority >= keyval.Value.Priority.Min());
                            }
                            // Type and incident criteria keep alarms whose value equals any
                            // collected entry. List.Contains uses default string equality, so
                            // these matches are case-sensitive.
                            if (keyval.Value.AlarmType != null && keyval.Value.AlarmType.Count > 0)
                            {
                                filteredAlarms = filteredAlarms.Where(x => keyval.Value.AlarmType.Contains(x.Type));
                            }
                            if (keyval.Value.IncidentID != null && keyval.Value.IncidentID.Count > 0)
                            {
                                filteredAlarms = filteredAlarms.Where(x => keyval.Value.IncidentID.Contains(x.IncidentId));
                            }
                            // Only the first collected AlarmDefinitionId is used, and it is passed
                            // to the alarm's own AlarmDefinitionId.Contains rather than compared
                            // for equality.
                            if (keyval.Value.AlarmDefinitionId != null && keyval.Value.AlarmDefinitionId.Count > 0)
                            {
                                filteredAlarms = filteredAlarms.Where(x => x.AlarmDefinitionId.Contains(keyval.Value.AlarmDefinitionId[0]));

                            }
                            // Only the first DateRange is used. Its text is split on the literal
                            // "to", and both sides are trimmed and parsed with Convert.ToDateTime,
                            // which follows the current culture. Both bounds are inclusive against
                            // StartTimeUtc. Parsing sits inside the lambda, so it repeats for each
                            // alarm. A value without "to" has no second part and throws when the
                            // query is enumerated.
                            if (keyval.Value.DateRange != null && keyval.Value.DateRange.Count > 0)
                            {
                                string separator = "to";
                                var dates = keyval.Value.DateRange[0].Split(new[] { separator }, StringSplitOptions.None);
                                filteredAlarms = filteredAlarms.Where(x => x.StartTimeUtc >= Convert.ToDateTime(dates[0].Trim())
                                      && x.StartTimeUtc <= Convert.ToDateTime(dates[1].Trim()));
                            }

                            // Alarms are grouped by AlarmDefinitionId, so every count below counts
                            // definitions, not alarms. A definition is active if any of its alarms
                            // is active, and unacknowledged if any is. Take two acknowledged
                            // alarms of definition A, one of them active, plus one inactive
                            // unacknowledged alarm of B: active is 1, active-or-unacknowledged 2,
                            // active-and-unacknowledged 0, unacknowledged 1 and total 2.
                            var alarmSource = filteredAlarms.GroupBy(x => x.AlarmDefinitionId).Select(x => new
                            {
                                AlarmDefinitionName = x.Key,
                                IsActive = x.Any(y => y.IsActive),
                                IsUnacknowledged = x.Any(y => y.IsUnacknowledged)
                            }).ToArray();
                            // Only the count whose key equals countKey is written. Each tag therefore
                            // produces at most one name=value pair per alias.
                            var activeCount = new AlarmStatusEntryDisplay() { Key = "ActiveAlarmsCount", Count = alarmSource.Count(ad => ad.IsActive) };
                            // A matching key is written as alias_~ALM:Name=count&, or as
                            // ~ALM:Name=count& when the alias is empty or whitespace. For alias
                            // east, countKey TotalAlarms and 5 definitions, the fragment is
                            // east_~ALM:TotalAlarms=5&.
                            if (activeCount.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveAlarmsCount=" + activeCount.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveAlarmsCount=" + activeCount.Count.ToString() + "&";
                                }
                            }
                            // Each name ending in 1 computes exactly the same count as its
                            // counterpart without the suffix; only the name echoed in the output
                            // differs.
                            var activeCount1 = new AlarmStatusEntryDisplay() { Key = "ActiveAlarmsCount1", Count = alarmSource.Count(ad => ad.IsActive) };
                            if (activeCount1.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveAlarmsCount1=" + activeCount1.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveAlarmsCount1=" + activeCount1.Count.ToString() + "&";
                                }
                            }
                            // Counts definitions with either flag set. The And variants below need
                            // both flags on the same grouped definition, and these can come from
                            // two different alarms of that definition.
                            var uActiveCount = new AlarmStatusEntryDisplay() { Key = "ActiveOrUnacknowledgedAlarmsCount", Count = alarmSource.Count(ad => ad.IsActive || ad.IsUnacknowledged) };
                            if (uActiveCount.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveOrUnacknowledgedAlarmsCount=" + uActiveCount.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveOrUnacknowledgedAlarmsCount=" + uActiveCount.Count.ToString() + "&";
                                }
                            }
                            var auActiveCount = new AlarmStatusEntryDisplay() { Key = "ActiveAndUnacknowledgedAlarmsCount", Count = alarmSource.Count(ad => ad.IsActive && ad.IsUnacknowledged) };
                            if (auActiveCount.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveAndUnacknowledgedAlarmsCount=" + auActiveCount.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveAndUnacknowledgedAlarmsCount=" + auActiveCount.Count.ToString() + "&";
                                }
                            }
                            var auActiveCount1 = new AlarmStatusEntryDisplay() { Key = "ActiveAndUnacknowledgedAlarmsCount1", Count = alarmSource.Count(ad => ad.IsActive && ad.IsUnacknowledged) };
                            if (auActiveCount1.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveAndUnacknowledgedAlarmsCount1=" + auActiveCount1.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveAndUnacknowledgedAlarmsCount1=" + auActiveCount1.Count.ToString() + "&";
                                }
                            }
                            var uActiveCount1 = new AlarmStatusEntryDisplay() { Key = "ActiveOrUnacknowledgedAlarmsCount1", Count = alarmSource.Count(ad => ad.IsActive || ad.IsUnacknowledged) };
                            if (uActiveCount1.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:ActiveOrUnacknowledgedAlarmsCount1=" + uActiveCount1.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:ActiveOrUnacknowledgedAlarmsCount1=" + uActiveCount1.Count.ToString() + "&";
                                }
                            }
                            // Counts definitions with any unacknowledged alarm, whether or not the
                            // definition is active.
                            var uackAlarmsCount = new AlarmStatusEntryDisplay() { Key = "UnAckedAlarmsCount", Count = alarmSource.Count(ad => ad.IsUnacknowledged) };
                            if (uackAlarmsCount.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:UnAckedAlarmsCount=" + uackAlarmsCount.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:UnAckedAlarmsCount=" + uackAlarmsCount.Count.ToString() + "&";
                                }
                            }
                            var uackAlarmsCount1 = new AlarmStatusEntryDisplay() { Key = "UnAckedAlarmsCount1", Count = alarmSource.Count(ad => ad.IsUnacknowledged) };
                            if (uackAlarmsCount1.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:UnAckedAlarmsCount1=" + uackAlarmsCount1.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:UnAckedAlarmsCount1=" + uackAlarmsCount1.Count.ToString() + "&";
                                }
                            }
                            // The number of distinct definitions left after filtering, not the
                            // number of alarms.
                            var totalAlarms = new AlarmStatusEntryDisplay() { Key = "TotalAlarms", Count = alarmSource.Count() };
                            if (totalAlarms.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:TotalAlarms=" + totalAlarms.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:TotalAlarms=" + totalAlarms.Count.ToString() + "&";
                                }
                            }
                            var totalAlarms1 = new AlarmStatusEntryDisplay() { Key = "TotalAlarms1", Count = alarmSource.Count() };
                            if (totalAlarms1.Key == countKey)
                            {
                                if (!string.IsNullOrWhiteSpace(keyval.Key))
                                {
                                    result = result + keyval.Key + "_~ALM:TotalAlarms1=" + totalAlarms1.Count.ToString() + "&";
                                }
                                else
                                {
                                    result = result + "~ALM:TotalAlarms1=" + totalAlarms1.Count.ToString() + "&";
                                }
                            }
                        }
                        // Clearing here keeps aliasFilter to a single entry per tag, so criteria
                        // from one tag never carry into the next, even when two tags share an
                        // alias.
                        aliasFilter.Clear();
                    }
                }
                // All tags end up in one concatenated string, and the caller receives that string
                // through GetResult rather than a structured object.
                return GetResult(result);
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarms", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Separator for the configured priority list in ApplyPrioritySetting, which splits the
        /// default "low-med-high" into low, med and high.
        /// </summary>
        private const char COUNT_ASSIGNEMENT_SEPARATOR = '-';
        private const int COUNT_ASSIGNEMENT_IDX_ACTIVE = 0;
        private const int COUNT_ASSIGNEMENT_IDX_AND = 1;
        private const int COUNT_ASSIGNEMENT_IDX_ACK = 2;

        /// <summary>
        /// Maps a priority name to a lower-bound threshold read from the Web Application / Alarm
        /// Settings configuration, with defaults 64, 128 and 192. Low and Clutter share the low
        /// threshold and Med takes the medium one. Any other text, including High, lowercase names
        /// or an unknown word, falls through to the high threshold. Configuration is queried on
        /// every call, once per Priority term.
        /// </summary>
        public int priorityNum(string priority)
        {
            int priorityNumber =0;

            if (priority == PriorityClassification_Low || priority == PriorityClassification_Clutter)
            {
                priorityNumber = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", "LowPriorityLowerBoundThreshold", 64);
            }
            else if (priority == PriorityClassification_Medium)
            {
                priorityNumber = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", "MediumPriorityLowerBoundThreshold", 128);
            }
            else 
            {
                priorityNumber = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", "HighPriorityLowerBoundThreshold", 192);
            }
            return priorityNumber;
        }

        /// <summary>
        /// Method to get Alarm Displays
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarm-displays")]
        [CompressFilter]
        public ActionResult GetAlarmDisplays()
        {
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            // The body is passed unchanged as the provider filter, unlike GetAlarmCount, which
            // overrides its status and priority settings first.
            var filters = JsonConvert.DeserializeObject<AlarmFilter>(jsonString);

            try
            {
                return GetResult(_webAlarmDataProvider.GetAlarms(filters, 0));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarms", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to get Alarms For Incident Data
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarms-for-incident-data")]
        [CompressFilter]
        public ActionResult GetAlarmsForIncidentData()
        {
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            var incidentRequest = JsonConvert.DeserializeObject<AlarmsForIncidentDataRequest>(jsonString);

            try
            {
                // Incident ids, paging values and both include flags come straight from the body
                // and are forwarded to the provider unchanged.
                return GetResult(_webAlarmDataProvider.GetAlarmsForIncidentData(incidentRequest.IncidentIds, incidentRequest.PageSize, incidentRequest.PageNumber, incidentRequest.IncludeEvents, incidentRequest.IncludePQEvents));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarms for Incident Data", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to get Alarm for Id
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("get-alarm-by-id")]
        [CompressFilter]
        public ActionResult GetAlarmById()
        {
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            // Reads AlarmId and the two include flags from the body. As in the other body-reading
            // actions, a malformed body fails before the try and is not logged here.
            var filters = JsonConvert.DeserializeObject<AlarmByIdRequest>(jsonString);

            try
            {
                return GetResult(_webAlarmDataProvider.GetAlarmById(filters.AlarmId, filters.IncludeEvents, filters.IncludePQEvents));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarm by Id " + filters.AlarmId, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to get Alarm for Event Id
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("get-alarm-by-event-id")]
        [CompressFilter]
        public ActionResult GetAlarmByEventId()
        {
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            var filters = JsonConvert.DeserializeObject<AlarmByEventIdRequest>(jsonString);

            try
            {
                // Same shape as GetAlarmById, keyed by EventId instead of AlarmId.
                return GetResult(_webAlarmDataProvider.GetAlarmByEventId(filters.EventId, filters.IncludeEvents, filters.IncludePQEvents));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarm by EventId " + filters.EventId, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to get Alarms for Alarm Definition Data
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("get-alarms-for-alarm-definition-data")]
        [CompressFilter]
        public ActionResult GetAlarmsForAlarmDefinitionData()
        {
            Stream req = Request.InputStream;
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string jsonString = new StreamReader(req).ReadToEnd();

            var filters = JsonConvert.DeserializeObject<AlarmsForAlarmDefinitionDataRequest>(jsonString);

            try
            {
                // The definition id and paging values from the body go to the provider unchanged.
                return GetResult(_webAlarmDataProvider.GetAlarmsForAlarmDefinitionData(filters.AlarmDefinitionId, filters.PageSize, filters.PageNumber, filters.IncludeEvents, filters.IncludePQEvents));
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarm by Alarm Definition Data Id " + filters.AlarmDefinitionId, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Method to get Alarm Power Quality Classifications
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("get-alarm-power-quality-classifications")]
        [CompressFilter]
        public ActionResult GetAlarmPowerQualityClassifications()
        {
            try
            {
                // Needs no request body; the provider's classification list is returned directly.
                return GetResult(_webAlarmDataProvider.GetAlarmPowerQualityClassifications());
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Alarm Power Quality Classifications", ex);
                throw ex;
            }
        }
     
       

        /// <summary>
        /// Method to get Alarm Defination
        /// </summary>
        /// <returns>Json Result</returns>
        [HttpGet]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("get-alarm-defination")]
        [CompressFilter]
        public ActionResult GetAlarmDefination()
        {
            try
            {
                // Unlike the other actions this one answers GET and reads no body. The filter is
                // filled in order: status settings, then MaxRecords -1, then the visible
                // priorities from configuration. The provider's definitions are sorted by
                // LastOccurrenceUTC, newest first, and materialized before GetResult serializes
                // them.
                AlarmDefinitionFilter filter = new AlarmDefinitionFilter();
                ApplyCountAssignment(filter);
                filter.MaxRecords = -1;
                ApplyPrioritySetting(filter);
                return GetResult(AlarmDefinitionSupport.AlarmDefinitionProvider.GetAlarmDefinitions(filter).OrderByDescending(c => c.LastOccurrenceUTC).ToList());
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, "There was an issue retrieving Get Alarm Defination", ex);
                throw ex;
            }
        }

        private void ApplyPrioritySetting(AlarmDefinitionFilter annunciatorFilter)
        {
            // Reads AlarmAnnunciatorVisiblePriorities, defaulting to low-med-high. The value is
            // split on '-', so doubled or trailing dashes become empty entries in PriorityFilter.
            string annunciatorPriorties = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", "AlarmAnnunciatorVisiblePriorities", "low-med-high");
            annunciatorFilter.PriorityFilter = annunciatorPriorties.Split(COUNT_ASSIGNEMENT_SEPARATOR).ToList<string>();
        }

        /// <summary>
        /// Sets the status part of the definition filter: active and acknowledgement status are
        /// both None, and StatusCompareAnd is true, unlike GetAlarmCount, which sets it false.
        /// </summary>
        private void ApplyCountAssignment(AlarmDefinitionFilter annunciatorFilter)
        {
            string assignmentMode = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Web Application", "Alarm Settings", "AlarmAnnunciatorCountAssignmentMode", string.Empty);
            annunciatorFilter.ActiveStatus = Generic.Alarms.Types.Filters.ActiveStatusFilter.None;
            annunciatorFilter.AcknowledgementStatus = Generic.Alarms.Types.Filters.AcknowledgementStatusFilter.None;
            annunciatorFilter.StatusCompareAnd = true;
        }

        #endregion
        /// <summary>
        /// Method to handle an alarm annunciator disable request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarm-disable")]
        public ActionResult disableAlarm()
        {
            try
            {
                // The body is deserialized inside the try, so malformed JSON is logged and
                // rethrown; otherwise the response carries true.
                Stream req = Request.InputStream;
                req.Seek(0, System.IO.SeekOrigin.Begin);
                string jsonString = new StreamReader(req).ReadToEnd();
                var filters = JsonConvert.DeserializeObject<AlarmDefinitionRequest>(jsonString);

                return GetResult(true);
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, nameof(disableAlarm), ex);
                throw ex;
            }
        }

		
		/// <summary>
		/// Imports library menu items sent as a JSON object keyed by GUID, so every key must parse
		/// as a Guid or deserialization fails. A new WebLibraryProvider is created per request, and
		/// its ImportMenu result is returned. Unlike the other actions, a failure is logged and
		/// answered with false instead of being rethrown.
		/// </summary>
		[HttpPost]
        [WebAuthorize(AlarmController.PrivilegeAccess)]
        [Route("alarm-import")]
        [CompressFilter]
        public ActionResult ImportAlarmMenu()
        {

            Dictionary<System.Guid, string> idList = new Dictionary<System.Guid, string>();
            try
            {
                Stream req = Request.InputStream;
                req.Seek(0, System.IO.SeekOrigin.Begin);
                string jsonString = new StreamReader(req).ReadToEnd();
                var filters = JsonConvert.DeserializeObject<Dictionary<System.Guid, LibraryContentItemModel>>(jsonString);
                WebLibraryProvider alarmLibrary = new WebLibraryProvider();
                return GetResult(alarmLibrary.ImportMenu(filters));
                
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggingSource, nameof(ImportAlarmMenu), ex);
                return GetResult(false);
            }
        }
    }
}
