namespace HmiApplication.DataService.Mappings
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Xml;
    using Framework.Web.Base;
    using Framework.Web.Types.Logging;
    using HmiApplication.DataService.Models.Documents;

    /// <summary>
    /// Use for hole class which contain the binding, link and alarm filter values from the TGML data.
    /// </summary>
    public class DocumentHelper : WebControllerBase
    {
        /// <summary>
        /// Dictionary to save all the binds from TGML document service.
        /// </summary>
        private Dictionary<string, string> tgmlBind;

        /// <summary>
        /// Dictionary to save all the links from TGML document service.
        /// </summary>
        private Dictionary<string, string> tgmlLink;

        /// <summary>
        /// Dictionary to save all the alarms from TGML document service.
        /// </summary>
        private Dictionary<string, string> tgmlAlarm;

        /// <summary>
        /// Sets log.
        /// </summary>
        public static IWebLogger _webLogger = new Logger(LoggingSource).Instance;

        /// <summary>
        /// The LoggingSource.
        /// </summary>
        private const string LoggingSource = "DocumentHelper";

        /// <summary>
        /// The Component Name value.
        /// </summary>
        private string strCompName;

        /// <summary>
        /// The Component Group Name value.
        /// </summary>
        private string strGroupByCompName;

        /// <summary>
        /// The Binds Name.
        /// </summary>
        private string strBindName;

        /// <summary>
        /// The Component Id value.
        /// </summary>
        private string strCompIdValue;

        /// <summary>
        /// The Component definition name.
        /// </summary>
        private string strCompDefinitionName;

        /// <summary>
        /// The ComponentandBindName key.
        /// </summary>
        private string strComponentandBindNameKey;

        /// <summary>
        /// The BindName value.
        /// </summary>
        private string BindValue;

        /// <summary>
        /// The Instance value.
        /// </summary>
        private string strInstanceIDVal;

        /// <summary>
        /// The all Alarm Filter Value.
        /// </summary>
        private string alarmFilterValue;

        /// <summary>
        /// The all Alarm Filter Value.
        /// </summary>
        private string strValue;

        /// <summary>
        /// The Key Value.
        /// </summary>
        private string KeyValue;

        /// <summary>
        /// The link name.
        /// </summary>
        private string strLinkName;

        /// <summary>
        /// The link value.
        /// </summary>
        private string LinkValue;

        /// <summary>
        /// The duplicate bind count.
        /// </summary>
        private int duplicateBindCount; 

        /// <summary>
        /// Initializes a new instance of the DocumentHelper class.
        /// </summary>
        public DocumentHelper()
            : this(new Logger(LoggingSource).Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DocumentHelper class.
        /// </summary>
        /// <param name="webLogger">The web logger.</param>
        public DocumentHelper(IWebLogger webLogger)
                : base("TGML Data document helper")
        {
            // The logger field is static, so each new instance replaces the logger used by all
            // instances and by the static GetChildTGMLBinds.
            _webLogger = webLogger;
        }

        #region Public methods
        /// <summary>
        /// Use for oading all Bind Alarm Link and return all binds and link on the basis of filter.
        /// </summary>
        /// <param name="tgmlContent">The TGML content.</param>
        /// <returns> All bind, alarms and links from GetTGMLBindLinkAlarmFilter</returns>
        internal async Task<TgmlDocumentContentList> GetTGMLBindLinkAlarmFilter(string tgmlContent)
        {
            _webLogger.LogDebug(LoggingSource, "GetTGMLBindLinkAlarmFilter Start");

            // Empty content is rejected before any dictionary is reset, so a previous result is
            // left untouched.
            if (string.IsNullOrWhiteSpace(tgmlContent))
            {
                _webLogger.LogDebug(LoggingSource, "Invalid tgml content");
                throw new System.ArgumentException("Invalid tgml content.");
            }

            TgmlDocumentContentList tgmlList = new TgmlDocumentContentList();
            // Results are kept in instance fields that the parsing methods fill, so a single
            // instance must not run two parses at the same time.
            tgmlBind = new Dictionary<string, string>();
            tgmlLink = new Dictionary<string, string>();
            tgmlAlarm = new Dictionary<string, string>();

            // Using Wait task to load task and populate the data.
            _webLogger.LogDebug(LoggingSource, "GetTGMLBindLinkAlarmFilter task run starts");
            // Bindings and alarms are parsed before links, and both parse the same string into
            // separate XML documents; invalid XML surfaces here as an XmlException.
            await Task.Run(() =>
            {
                // Method for getting the Bindings and Alarm Filters values from TGML Content 
                this.GetTGMLBindingsAndAlarms(tgmlContent);
                
                // Method for getting the links values from TGML Content
                this.GetTGMLLinks(tgmlContent);
            }).ConfigureAwait(false);

            _webLogger.LogDebug(LoggingSource, "GetTGMLBindLinkAlarmFilter task run ends");

            // The result holds references to the dictionaries that were just filled, and a later
            // call on this instance creates new ones.
            tgmlList.TgmlContent = tgmlContent;
            tgmlList.TgmlBind = tgmlBind;
            tgmlList.TgmlLink = tgmlLink;
            tgmlList.TgmlAlarm = tgmlAlarm;

            _webLogger.LogDebug(LoggingSource, "GetTGMLBindLinkAlarmFilter ends");
            return tgmlList;
        }

        /// <summary>
        /// Use for getting the bindings and alarms from tgml content..
        /// </summary>
        /// <param name="tgmlContent">  The Tgml Content value.</param>
        internal void GetTGMLBindingsAndAlarms(string tgmlContent)
        {
            _webLogger.LogDebug(LoggingSource, "GetTGMLBindingsAndAlarms Start");

            XmlNodeList XnodeList;
            XmlDocument xmlDoc = new XmlDocument();
            // Throws XmlException on malformed content.
            xmlDoc.LoadXml(tgmlContent);
            // Collects Bind elements at any depth, in document order.
            XnodeList = xmlDoc.GetElementsByTagName("Bind");
            for (var i = 0; i <= XnodeList.Count - 1; i++)
            {
                // Only elements that have a Name attribute contribute; others are skipped
                // entirely.
                XmlElement xmlelem = XnodeList[i] as XmlElement;

                // Checking if TGML bind having attribute of Name.
                if (xmlelem.HasAttribute("Name"))
                {
                    this.strBindName = XnodeList[i].Attributes["Name"].Value;
                    // State left by the previous Bind remains in the fields unless a branch below
                    // overwrites it or ResetToEmpty runs.
                    var node = XnodeList[i].ParentNode;

                    // Loop for the Bind node, until reaching Tgml. ref below comments
                    if (node != null)
                    {
                        // Walks up from the Bind to the nearest Component and stops there; if no
                        // Tgml ancestor exists, ParentNode eventually becomes null and this
                        // throws.
                        for (; node.LocalName != "Tgml"; node = node.ParentNode)
                        {
                            /* This below method will always retrieve from Bind and move towards parent,through multiple parents until 
                               identifying the Component tag present in the Tgml.
                               Once it identifies the Component tag, will get Component and Reference Component tag list to look for Use tag.
                               Use tag will match with Component Id to retrieve the SourceContent attribute and this will be considered as Parent Component 
                               and added to all existing Bind tags as parent component.
                               If the Component doesn't have Id attribute, the parent component will be ignored and binds will added as it is.
                               The loop stops at the first Component found, or on reaching the Tgml tag.*/
                                if (node.LocalName == "Component")
                           {
                                // From here on xmlelem points to the Component and not the Bind,
                                // and the key choice below reads it that way.
                                xmlelem = node as XmlElement;

                              //Checking if XML contains attribute of Name.
                               if (xmlelem.HasAttribute("Name"))
                               {
                                   // The name is also kept as the definition name, which survives
                                   // when a matching Use replaces strCompName.
                                   this.strCompDefinitionName = this.strCompName = node.Attributes["Name"].Value;  
                                  
                                  //Checking if XML contains attribute of Id.
                                  if (xmlelem.HasAttribute("Id"))
                                  {
                                      this.strCompIdValue = node.Attributes["Id"].Value;                                    
                                  }
                                  else
                                  {
                                      // Null means no Use element can match this component by Id.
                                      this.strCompIdValue = null;                                     
                                  }    
                              }
                              else
                              {
                                  this.strCompName = null;
                              }

                             // Runs for each Component found and may add bind and alarm entries of
                             // its own based on the Use elements, before this Bind is added below.
                             this.GetReferenceComponentBindsAndAlarmFilters(xmlelem, xmlDoc, node);

                              // Checking if the xml element having GroupBy attribute, this will be the existing scenario where all child binds have Group By attribue
                              if (xmlelem.HasAttribute("GroupBy"))
                              {
                                  // A GroupBy on the Component turns this Bind into an alarm
                                  // filter source; this overwrites whatever the Use pass set.
                                  this.alarmFilterValue = node.Attributes["GroupBy"].Value;
                                  this.strGroupByCompName = node.Attributes["Name"].Value;

                                  //Checking if the xml element having InstanceId attribute
                                  if (xmlelem.HasAttribute("InstanceId"))
                                  {
                                      this.strInstanceIDVal = node.Attributes["InstanceId"].Value;
                                  }
                                  else
                                  {
                                      // A single space, not empty, so the alarm key keeps its
                                      // field position, giving for example "Pump:Run. .Area".
                                      this.strInstanceIDVal = " ";
                                  }

                                  break;
                              }
                              else
                              {
                                  break;
                              }
                          }
                      }
                    }
                    else
                    {
                        // Reached only when the Bind has no parent node.
                        this.strCompName = null;
                        this.strGroupByCompName = null;
                    }                    

                    /* This method always check for duplicate ComponentName.BindName in the Dictionary 
                       This logic will contain values with key as either ComponentName.BindName value, keeping ComponentName value empty 
                       when there isn't any ComponentName 
                   */
                    if (!string.IsNullOrEmpty(this.strCompName))
                    {
                        // For example component "Pump" and bind "Run" give the key "Pump.Run".
                        this.strComponentandBindNameKey = this.strCompName + "." + this.strBindName;
                        this.BindValue = this.strCompName + "." + this.strBindName;
                    }
                    else if (xmlelem.ParentNode.Name == "Tgml" && !this.strBindName.Contains(".") && !string.IsNullOrEmpty(this.strCompDefinitionName))
                    {
                        this.strComponentandBindNameKey = this.strCompDefinitionName + "." + this.strBindName;
                        this.BindValue = this.strCompDefinitionName + "." + this.strBindName;
                    }
                    else
                    {
                        this.strComponentandBindNameKey = this.strBindName;
                        this.BindValue = this.strBindName;
                    }

                    // A duplicate exists only when both the key and the value are already present;
                    // a key that matches with a different value falls through and makes Add throw.
                    if (this.tgmlBind.ContainsKey(this.strComponentandBindNameKey) && this.tgmlBind.ContainsValue(this.BindValue))
                    {                          
                        // This logic is to check for duplicate keys and re assigning the value as appended with incrementing numbers for duplicates keys.
                        duplicateBindCount++;
                        _webLogger.LogDebug(LoggingSource, "tgmlBind ContainsKey" + this.strComponentandBindNameKey);
                        // The counter belongs to this helper and counts the repeats of its document,
                        // so "Pump.Run" may become "Pump.Run2".
                        this.strComponentandBindNameKey = this.strComponentandBindNameKey + duplicateBindCount.ToString();
                        // A renamed duplicate stores the bare bind name as its value, not the
                        // component-qualified one.
                        this.tgmlBind.Add(this.strComponentandBindNameKey, this.strBindName);
                        // Clears the shared state so the next Bind does not inherit this
                        // component's grouping.
                        this.ResetToEmpty();
                    }
                    else
                    {
                        // Adding the Binds name as normal into the Dictionary.
                        this.tgmlBind.Add(this.strComponentandBindNameKey, this.BindValue);

                        /* When Bind filter groups by component name, binds will be filtered by alarm filters and will be added to the dictionary
                         * If no ComponentName is present, binds will be filtered by alarm filters and added to the dictionary based on rest of  the available attributes data*/

                        if (!string.IsNullOrEmpty(this.strGroupByCompName))
                        {
                            // Dots in the group name become underscores so the '.' separators in
                            // the alarm key stay unambiguous; "A.B" with bind "Run", instance "3"
                            // and filter "F" gives "A_B:Run.3.F".
                            this.strGroupByCompName = this.strGroupByCompName.Replace(".", "_");
                            this.strGroupByCompName = this.strGroupByCompName + ":" + this.strBindName;
                            this.strValue = this.strGroupByCompName + '.' + this.strInstanceIDVal + '.' + this.alarmFilterValue;
                            this.KeyValue = strValue;
                        }
                        else
                        {
                            // No grouping component: the key starts with ":" (or an empty prefix)
                            // and uses whatever instance and filter remain, for example ":Run. ."
                            // after a reset.
                            this.strValue = this.strGroupByCompName + ":" + this.strBindName + '.' + this.strInstanceIDVal + '.' + this.alarmFilterValue;
                            this.KeyValue = strValue;
                        }

                        // Checking if the Key Value getting duplicate and not adding it in the dictionary, Also checking if the Value is Null.
                        if (!string.IsNullOrEmpty(this.KeyValue) && !string.IsNullOrEmpty(this.strValue))
                        {                            
                            // The key and the value are the same string, so this is effectively a
                            // duplicate key check.
                            if (this.tgmlAlarm.ContainsKey(this.KeyValue) && this.tgmlAlarm.ContainsValue(this.strValue))
                            {
                                _webLogger.LogDebug(LoggingSource, "tgmlAlarm ContainsKey" + this.KeyValue);
                                // Reset happens on both paths so grouping never leaks to the next
                                // Bind.
                                this.ResetToEmpty();
                            }
                            else
                            {
                                // Adding the Bind name with filters name as normal into the Dictionary.
                                this.tgmlAlarm.Add(this.KeyValue, this.strValue);
                                this.ResetToEmpty();
                            }
                        }
                    }
                }
            }

        _webLogger.LogDebug(LoggingSource, "GetTGMLBindingsAndAlarms End");
    }

        /// <summary>
        /// Use for retrieving the child component, component and bind elements to get the parent component.
        /// </summary>
        /// <param name="xmlElement">Xml element of type Component to check the GroupBy and InstanceId attributes</param>
        /// <param name="xmlDocument">Xml document containing the entire Tgml including Component and Use element</param>
        /// <param name="xmlNode">Xml node of type Component to retrieve the component name and InstanceId attributes</param>
        internal void GetReferenceComponentBindsAndAlarmFilters(XmlElement xmlElement, XmlDocument xmlDocument, System.Xml.XmlNode xmlNode)
        {
            // Only Use elements directly under the root Tgml are examined, and the XPath requires
            // the root to be named Tgml.
            XmlNodeList referenceComponentNodeList = xmlDocument.SelectNodes("Tgml/Use");
            if (referenceComponentNodeList.Count > 0)
            {                
                // The matching Use's name, kept so a later Use that doesn't match can't undo it.
                string matchedComponentName = null;
                for (var i = 0; i <= referenceComponentNodeList.Count - 1; i++)
                {
                    XmlElement referenceComponentNode = referenceComponentNodeList[i] as XmlElement;
                    
                    // Checking if TGML ReferenceComponent bind having attribute of SourceContent.
                    if (referenceComponentNode.HasAttribute("SourceContent"))
                    {
                        // Drops the first character of SourceContent so the rest can be compared
                        // to a Component Id; an empty SourceContent makes Substring throw.
                        var sourceContentValue = referenceComponentNode.Attributes["SourceContent"].Value.Substring(1);

                        // Check if Xml node has attribute If then check if the sourceContent value matches the componentId
                        if (referenceComponentNode.HasAttribute("Name"))
                        {
                            var refComponentName = referenceComponentNode.Attributes["Name"].Value;
                            // The match is against the Id of the Component currently being
                            // visited, set by the caller.
                            if (sourceContentValue == this.strCompIdValue)
                            {
                                this.strCompName = matchedComponentName = refComponentName;
                            }
                            else
                            {
                                // Above condition wont occur when compId and Content doesn't match. Hence assiging null value
                                this.strCompName = null;

                                // If couldn't find matching component. Will look for next use tag.
                                if (xmlNode.ParentNode.Name != "Tgml")
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            this.strCompName = null;
                        }

                        // Checking if the xml element having GroupBy attribute, this will be the existing scenario where all child binds have Group By attribue
                        if (xmlElement.HasAttribute("GroupBy"))
                        {
                            // This reads the attribute from the Component node, the same element
                            // as xmlElement.
                            this.alarmFilterValue = xmlNode.Attributes["GroupBy"].Value;

                            if (!string.IsNullOrEmpty(this.strCompName))
                            {
                                this.strGroupByCompName = this.strCompName;
                            }
                            else
                            {
                                this.strGroupByCompName = xmlNode.Attributes["Name"].Value;
                            }

                            if (xmlElement.HasAttribute("InstanceId"))
                            {
                                this.strInstanceIDVal = xmlNode.Attributes["InstanceId"].Value;
                            }
                            else
                            {
                                // A space keeps the key layout fixed when no instance id is
                                // present.
                                this.strInstanceIDVal = " ";
                            }
                        }

                        /* This method always check for duplicate ComponentName.BindName in the Dictionary 
                         * This logic will contain values with key as either ComponentName.BindName value, keeping ComponentName value empty
                         * when there isn't any ComponentName 
                        */
                        if (!string.IsNullOrEmpty(this.strCompName))
                        {
                            // With a match, the Use name replaces the component name, so binds are
                            // keyed under the referencing instance.
                            this.strComponentandBindNameKey = this.strCompName + "." + this.strBindName;
                            this.BindValue = this.strCompName + "." + this.strBindName;
                        }
                        
                        // If Xml node is of type Tgml and Bindname doesn't contain ~ALM or "." then performing block operations to append either component definition names
                        else if (xmlNode.ParentNode.Name == "Tgml" && !this.strBindName.Contains("~ALM:") && !this.strBindName.Contains("."))
                        {
                            this.strComponentandBindNameKey = this.strCompDefinitionName + "." + this.strBindName;
                            this.BindValue = this.strCompDefinitionName + "." + this.strBindName;
                        }
                        else
                        {
                            this.strComponentandBindNameKey = this.strBindName;
                            this.BindValue = this.strBindName;
                        }

                        // Checking for duplicates in dictionary and appending numbers as incremeted to avoid duplicates
                        if (this.tgmlBind.ContainsKey(this.strComponentandBindNameKey) && this.tgmlBind.ContainsValue(this.BindValue))
                        {
                            // This logic is to check for duplicate keys and re assigning the value as appended with incrementing numbers for duplicates keys.
                            duplicateBindCount++;
                            _webLogger.LogDebug(LoggingSource, "tgmlBind ContainsKey" + this.strComponentandBindNameKey);
                            this.strComponentandBindNameKey = this.strComponentandBindNameKey + duplicateBindCount.ToString();
                            // Runs once per qualifying Use element, so a single Bind can add
                            // several entries.
                            this.tgmlBind.Add(this.strComponentandBindNameKey, this.strBindName);
                        }
                        else
                        {
                            this.tgmlBind.Add(this.strComponentandBindNameKey, this.BindValue);

                            /* Handling conditions for all group by conditions with component names, wo ALM filters.Alarm filters filtered based on various combinations*/
                            if (!string.IsNullOrEmpty(this.strGroupByCompName))
                            {
                                // For alarm binds with no matching component, the key begins with
                                // ":" followed by the raw bind name.
                                if (string.IsNullOrEmpty(this.strCompName) && this.strBindName.Contains("~ALM:"))
                                {
                                    this.strValue = this.stringConcate(this.strCompName, this.strBindName, this.strInstanceIDVal, this.alarmFilterValue);
                                    this.KeyValue = strValue;
                                }
                                else
                                {
                                    // Dots in the group name become underscores, as in the caller.
                                    this.strGroupByCompName = this.strGroupByCompName.Replace(".", "_");
                                    this.strGroupByCompName = this.strGroupByCompName + ":" + this.strBindName;
                                    this.strValue = this.strGroupByCompName + '.' + this.strInstanceIDVal + '.' + this.alarmFilterValue;
                                    this.KeyValue = strValue;
                                }
                            }
                            
                            /* Handling conditions for all NO group by conditions with component names, wo ALM filters.Alarm filters filtered based on various combinations*/
                            else
                            {
                                // The group name is empty or null here, so the key always starts
                                // with ":".
                                this.strValue = this.stringConcate(this.strGroupByCompName,this.strBindName, this.strInstanceIDVal,this.alarmFilterValue);
                                this.KeyValue = strValue;
                            }
                           
                            // Checking if the Key Value getting duplicate and not adding it in the dictionary, Also checking if the Value is Null.
                            if (!string.IsNullOrEmpty(this.KeyValue) && !string.IsNullOrEmpty(this.strValue))
                            {   
                                if (this.tgmlAlarm.ContainsKey(this.KeyValue) && this.tgmlAlarm.ContainsValue(this.strValue))
                                {
                                    _webLogger.LogDebug(LoggingSource, "tgmlAlarm ContainsKey" + this.KeyValue);
                                }
                                else
                                {
                                    // Adding the Bind name with filters name as normal into the Dictionary.
                                    this.tgmlAlarm.Add(this.KeyValue, this.strValue);
                                }
                            }
                        }
                    }
                }

                // The Bind that follows is keyed under the matching Use, whatever Use came last.
                this.strCompName = matchedComponentName ?? this.strCompName;
            }
        }

        /// <summary>
        /// Use for concatenating component name, bind name, instance id and alarm filter 
        /// </summary>
        /// <param name="strCompName">The component name.</param>
        /// <param name="strBindName">The bind name.</param>
        /// <param name="strInstanceIDVal">The instance id.</param>
        /// <param name="alarmFilterValue">The alarm filter.</param>
        /// <returns>The concatenated alarm filter value.</returns>
        private string stringConcate(string strCompName, string strBindName, string strInstanceIDVal, string alarmFilterValue)
        {
            // Null arguments become empty strings; "Pump", "Run", "3", "F" give "Pump:Run.3.F".
            return strCompName + ":" + strBindName + '.' + strInstanceIDVal + '.' + alarmFilterValue;
        }

        /// <summary>
        /// Use for getting the link elements from the tgml content.
        /// </summary>
        /// <param name="tgmlContent">The TGML Content..</param>
        internal void GetTGMLLinks(string tgmlContent)
        {
            _webLogger.LogDebug(LoggingSource, "GetTGMLLinks starts");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(tgmlContent);
            // Link elements at any depth; each must have a Name attribute or this throws
            // NullReferenceException.
            XmlNodeList nList = xmlDoc.GetElementsByTagName("Link");
            for (var i = 0; i <= nList.Count - 1; i++)
            {
                string nodeName = nList[i].Attributes["Name"].Value;
                this.strLinkName = this.LinkValue = nodeName;

                // Checking if the dictionary contain same values and if Yes not adding to the tgmlLink dictionary.
                if (this.tgmlLink.ContainsKey(this.strLinkName) || this.tgmlLink.ContainsValue(this.LinkValue))
                {
                    // Reset also clears binding state, which is harmless because bindings are
                    // parsed before links.
                    this.ResetToEmpty();
                }
                else
                {
                    //// Add the Link name with filters name as normal into the Dictionary.
                    this.tgmlLink.Add(strLinkName, this.LinkValue);
                    this.ResetToEmpty();
                }
            }

            _webLogger.LogDebug(LoggingSource, "GetTGMLLinks ends");
        }

        /// <summary>
        /// Gets all child binds present in TGML content Test method.
        /// </summary>
        /// <param name="tgmlContent">The TGML content value.</param>
        /// <returns>The child binds table.</returns>
        internal static Dictionary<string, string> GetChildTGMLBinds(string tgmlContent)
        {
            _webLogger.LogDebug(LoggingSource, "GetChildTGMLBinds starts");

            string keyline = null, valueline = null;
            XmlDocument xmlDoc = new XmlDocument();
            Dictionary<string, string> childbindsTable = new Dictionary<string, string>();
            xmlDoc.LoadXml(tgmlContent);
            // Only components whose name starts with "%" are collected.
            XmlNodeList componentList = xmlDoc.GetElementsByTagName("Component");

            // TGML result having child components (component and bind)
            for (var i = 0; i < componentList.Count; i++)
            {
                if ((componentList[i] as XmlElement).HasAttribute("Name"))
                {
                    if (componentList[i].Attributes["Name"].Value.StartsWith("%"))
                    {
                        valueline = componentList[i].Attributes["Name"].Value;
                        // Key and value are the same name, so both checks reduce to a key check.
                        keyline = valueline;

                        // Checking for duplicate Component Name and Re assigning with incrementing numbers based on counts if duplicates.
                        if (childbindsTable.ContainsKey(keyline) && childbindsTable.ContainsValue(valueline))
                        {
                            _webLogger.LogDebug(LoggingSource, "childbindsTable.ContainsKey" + keyline);
                            _webLogger.LogDebug(LoggingSource, "childbindsTable.ContainsValue" + valueline);
                            // A duplicate is suffixed with "." and its list index, for example
                            // "%A" becomes "%A.4"; if that key is also present, Add throws.
                            keyline = keyline + "." + i.ToString();

                            // Add into Child Component Bind Dictionary as the existing code.
                            childbindsTable.Add(keyline, valueline);
                            valueline = string.Empty;
                            keyline = string.Empty;
                        }
                        else
                        {
                            _webLogger.LogDebug(LoggingSource, "add into childbindsTable" + keyline + "and " + valueline);

                            // Add into Child Component Bind Dictionary as the existing code.
                            childbindsTable.Add(keyline, valueline);
                            valueline = string.Empty;
                            keyline = string.Empty;
                        }
                    }
                }
            }

            // TGML result having child component having use tag (use, component and bind)
            XmlNodeList UseList = xmlDoc.SelectNodes("Tgml/Use");
            for (var i = 0; i <= UseList.Count - 1; i++)
            {
                XmlElement xmlelem = UseList[i] as XmlElement;
                if (xmlelem.HasAttribute("Name"))
                {
                    if (xmlelem.Attributes["Name"].Value.StartsWith("%"))
                    {
                        valueline = xmlelem.Attributes["Name"].Value;
                        keyline = valueline;

                        // Checking for duplicate Component Name and Re assigning with incrementing numbers based on counts if duplicates.
                        if (childbindsTable.ContainsKey(keyline) && childbindsTable.ContainsValue(valueline))
                        {
                            // The suffix here has no dot and uses the Use list index, so it can
                            // clash with a literal name and throw.
                            keyline = keyline + i.ToString();

                            // Add into Child Component Bind Dictionary as the existing code.
                            childbindsTable.Add(keyline, valueline);
                            valueline = string.Empty;
                            keyline = string.Empty;
                        }
                        else
                        {
                            // Add into Child Component Bind Dictionary as the existing code.
                            childbindsTable.Add(keyline, valueline);
                        }
                    }
                }
            }

            // Every named Bind is added, whatever its prefix, so bind names can collide with
            // component keys already present.
            XmlNodeList bindList = xmlDoc.GetElementsByTagName("Bind");
            for (var i = 0; i <= bindList.Count - 1; i++)
            {
                if ((bindList[i] as XmlElement).HasAttribute("Name"))
                {
                    valueline = bindList[i].Attributes["Name"].Value;
                    keyline = valueline;

                    // Checking for duplicate Bind Name and Re assigning with incrementing numbers based on counts if duplicates.
                    if (childbindsTable.ContainsKey(keyline) && childbindsTable.ContainsValue(valueline))
                    {
                        // A duplicate bind is suffixed with its index, so "X" seen a second time
                        // at index 2 becomes "X2".
                        keyline = keyline + i.ToString();

                        // Add into Bind Dictionary as the existing code.
                        childbindsTable.Add(keyline, valueline);
                        valueline = string.Empty;
                        keyline = string.Empty;
                    }
                    else
                    {
                        // Add into Bind Dictionary as the existing code.
                        childbindsTable.Add(keyline, valueline);
                        valueline = string.Empty;
                        keyline = string.Empty;
                    }
                }
            }

            _webLogger.LogDebug(LoggingSource, "GetChildTGMLBinds ends");
            return childbindsTable;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Use for Set all values to Empty.
        /// </summary>
        private void ResetToEmpty()
        {
            // Clears every piece of parsing state, including link fields, the definition name and
            // the component id, so nothing carries over to the next Bind.
            this.strCompDefinitionName = null;
            this.strCompIdValue = null;
            this.strGroupByCompName = string.Empty;
            this.strComponentandBindNameKey = string.Empty;
            this.BindValue = string.Empty;
            this.alarmFilterValue = string.Empty;
            this.strValue = string.Empty;
            this.KeyValue = string.Empty;
            this.strCompName = string.Empty;
            this.strInstanceIDVal = string.Empty;
            this.strBindName = string.Empty;
            this.strLinkName = string.Empty;
            this.LinkValue = string.Empty;
        }
        #endregion
    }
}
