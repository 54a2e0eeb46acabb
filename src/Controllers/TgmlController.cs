/*
 * Serves the HMI's TGML graphics over HTTP. It fetches document lists and document contents from a
 * remote document service through a generic RPC client, and turns the document lists into a
 * folder/file tree. It also parses TGML XML posted by the client into flat key/value tables of
 * binds, links, alarm filters, child binds and exposes, and writes an offline HTML page that
 * points users to a secondary host. Every action except ReportConnections passes its result
 * through the base controller's GetResult. The only shared mutable state is the public
 * parentExposeHashTable field, which GetParentTGMLExposes replaces on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.UI;
using System.Xml;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Types.Logging;
using GenericGrpcStandard.Client;
using GenericGrpcStandard.Interfaces;
using HmiApplication.DataService.Communications;
using HmiApplication.DataService.Helpers;
using HmiApplication.DataService.Mappings;
using HmiApplication.DataService.Models.Bindings;
using HmiApplication.DataService.Models.Documents;
using Newtonsoft.Json;
using Protobuf.Common;
using Protobuf.Documents;
using Protobuf.SystemInfo;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// Every action is under the api/tgml prefix and, through WebAuthorize, requires the privilege
    /// named by PrivilegeAccess. Remote calls use the shared client channel singleton; each call is
    /// named by a service string and a method string.
    /// </summary>
    [RoutePrefix("api/tgml")]
    public class TgmlController : WebControllerBase
    {
        /// <summary>
        /// This is public so the authorization attributes below, and any other code, can refer to
        /// the same privilege string.
        /// </summary>
        public const string PrivilegeAccess = "Tgml.AccessApplication";
        private const string LoggingSource = "TgmlController";
        private const string IconClassForFile = "icon-settings-16";
        private const string IconClassForFolder = "icon-folder-yellow-24";
        /// <summary>
        /// GetParentTGMLExposes replaces this table with a new Hashtable on every call before
        /// filling it, so its contents only reflect the latest request this controller instance
        /// handled.
        /// </summary>
        public Hashtable parentExposeHashTable;
        /// <summary>
        /// Used for every remote call in this controller: InvokeAsync takes the channel, the
        /// service name, the method name and a request message, and returns the typed reply.
        /// </summary>
        private readonly IGenericClient _genericClient;
        private readonly IWebLogger _webLogger;
        /// <summary>
        /// The parameterless constructor builds a real GenericClient and a logger tagged with
        /// LoggingSource, then chains to the injectable constructor.
        /// </summary>
        public TgmlController() : this(new GenericClient(), new Logger(LoggingSource).Instance)
        {
        }

        /// <summary>
        /// Tests or a DI container can pass their own client and logger here; the base controller
        /// receives a fixed display name.
        /// </summary>
        public TgmlController(IGenericClient genericClient, IWebLogger webLogger) : base("TGML Data Controller")
        {
            _genericClient = genericClient;
            _webLogger = webLogger;
        }

        #region Get TGML Document List

        /// <summary>
        /// An ajax call to retrieve the list of tgml screens.
        /// </summary>
        /// <returns>the list of tgml screens as ActionResult</returns>
        [HttpPost]
        [Route("document-list")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetTgmlDocumentList(string projectName)
        {
            DocumentDescriptorCollection documentDescriptorCollection;
            try
            {
                // Asks the document service for every document in the named project; projectName
                // comes from MVC model binding and is passed on unchecked, so it may be null.
                documentDescriptorCollection = await _genericClient
                    .InvokeAsync<ProjectDescriptor, DocumentDescriptorCollection>(
                        GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetListOfDocuments",
                        new ProjectDescriptor { Project = projectName });
            }
            catch (Exception exception)
            {
                // The project name is added to the logged text so a failed listing can be traced
                // to its project before the exception is rethrown to the MVC pipeline.
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_doc_list,
                    $"{exception} Project Name : {projectName}");
                throw exception;
            }
            // The mapper converts the protobuf collection into the web model, and GetResult
            // serializes that model for the ajax caller.
            return GetResult(DocumentMapper.ProtoDocumentDescriptorCollectionToWeb(documentDescriptorCollection));
        }

        /// <summary>
        /// Same listing as GetTgmlDocumentList, but the project and device name come from a JSON
        /// body and the service filters the list by device.
        /// </summary>
        [HttpPost]
        [Route("filtered-document-list")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetFilteredTgmlDocumentList()
        {
            var requestStream = Request.InputStream;
            // The request body is rewound before reading so the whole JSON is read even if an
            // earlier pipeline step has already moved the stream position.
            requestStream.Seek(0, SeekOrigin.Begin);
            string json = new StreamReader(requestStream).ReadToEnd();
            TgmlDocumentContentRequest documentRequest = JsonConvert.DeserializeObject<TgmlDocumentContentRequest>(json);

            // A body that is missing, does not deserialize, or lacks Project or DeviceName returns
            // an empty-string result instead of an error, and no remote call is made.
            if (documentRequest == null || string.IsNullOrWhiteSpace(documentRequest.Project) || string.IsNullOrWhiteSpace(documentRequest.DeviceName))
            {
                return GetResult(string.Empty);
            }

            DocumentDescriptorCollection documentDescriptorCollection;
            try
            {
                documentDescriptorCollection = await _genericClient
                    .InvokeAsync<ProjectDescriptor, DocumentDescriptorCollection>(
                        GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetFilteredListOfDocuments",
                        new ProjectDescriptor()
                        {
                            Project = documentRequest.Project,
                            DeviceName = documentRequest.DeviceName,
                        });
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_doc_list,
                    $"{exception} Project Name : {documentRequest.Project}");
                throw exception;
            }
            // The mapped collection has the same shape as the unfiltered list, so the client can
            // handle both replies alike.
            return GetResult(DocumentMapper.ProtoDocumentDescriptorCollectionToWeb(documentDescriptorCollection));
        }

        /// <summary>
        /// Returns the raw contents of one TGML document, which is identified by project and
        /// relative path in a JSON body.
        /// </summary>
        [HttpPost]
        [Route("document-content")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetTgmlDocumentsContent()
        {
            var requestStream = Request.InputStream;
            requestStream.Seek(0, SeekOrigin.Begin);
            string json = new StreamReader(requestStream).ReadToEnd();
            TgmlDocumentContentRequest documentRequest = JsonConvert.DeserializeObject<TgmlDocumentContentRequest>(json);

            // Both Project and RelativePath must be non-blank; otherwise an empty-string result is
            // returned without calling the service.
            if (documentRequest == null || string.IsNullOrWhiteSpace(documentRequest.Project) || string.IsNullOrWhiteSpace(documentRequest.RelativePath))
            {
                return GetResult(string.Empty);
            }

            // Only Project and RelativePath carry request data; DisplayName is empty and
            // LastModifiedDate is zero, so the service has to locate the document by project and
            // path alone.
            var doc = new DocumentDescriptor()
            {
                Project = documentRequest.Project ?? string.Empty,
                RelativePath = documentRequest.RelativePath ?? string.Empty,
                DisplayName = string.Empty,
                LastModifiedDate = 0L
            };

            // ParentProject is copied as given from the JSON and may be null.
            var protoDocumentContentRequest = new DocumentContentRequest
            {
                DocDescriptor = doc,
                ParentProject = documentRequest.ParentProject
            };
            DocumentContent documentContent;
            try
            {
                // If the service call fails, the exception is logged under the content-retrieval
                // message and rethrown, so the client sees a failed request rather than an empty
                // result.
                documentContent = await _genericClient
                    .InvokeAsync<DocumentContentRequest, DocumentContent>(
                        GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetDocumentContents",
                        protoDocumentContentRequest);
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_doc_content,
                    exception);
                throw exception;
            }
            return GetResult(DocumentMapper.ProtoDocumentContentToWeb(documentContent));
        }

        /// <summary>
        /// Returns the service's connection report as received. Because the result is not an
        /// ActionResult, MVC turns it into content through the object's string form, unlike the
        /// GetResult path used by the other actions.
        /// </summary>
        [HttpGet]
        [Route("project-name")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ReportConnectionsResponse> ReportConnections()
        {
            return await _genericClient
                .InvokeAsync<EmptyMessage, ReportConnectionsResponse>(
                    GarnovexWebServiceClientChannel.Instance.ClientChannel, "SystemInfo", "ReportConnections",
                    new EmptyMessage());
        }

        /// <summary>
        /// Builds a flat list of tree nodes for the documents of parentProject. It emits one folder
        /// node for each distinct directory prefix and one file node for each document, and links
        /// each node to its parent through ParentId.
        /// </summary>
        [HttpGet]
        [Route("document-gettgml")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetTgmlFiles(string parentProject)
        {
            DocumentDescriptorCollection documentDescriptorCollection;
            try
            {
                documentDescriptorCollection = await _genericClient
                    .InvokeAsync<ProjectDescriptor, DocumentDescriptorCollection>(
                        GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetListOfDocuments",
                        new ProjectDescriptor { Project = parentProject });
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_files,
                    exception);
                throw exception;
            }
            // CallStatus from the service reply is copied onto the tree, so the client still sees
            // the status when the document list is empty.
            TgmlDocumentDescriptorCollection documentList = DocumentMapper.ProtoDocumentDescriptorCollectionToWeb(documentDescriptorCollection);
            TgmlDocumentTree tgmlList = new TgmlDocumentTree();
            tgmlList.CallStatus = documentList.CallStatus;
            // Maps each directory prefix seen so far (with a trailing backslash, e.g. "A\B\") to
            // its folder ItemId. It is shared across all documents, so each folder is emitted once
            // and later documents can find their parent.
            Dictionary<string, string> relativePathList = new Dictionary<string, string>();
            string folderid = string.Empty;
            // Example: for RelativePath "A\B\doc.tgml", the loop below emits folder nodes for "A\"
            // and "A\B\" (unless they already exist) and then a file node whose ParentId is the id
            // of "A\B\".
            foreach (TgmlDocumentDescriptor document in documentList.Documents)
            {
                string parentId = string.Empty;
                string folderParentId = string.Empty;
                //check if the Folders exists in relative path
                string Filedirectory = document.RelativePath.Substring(0, Math.Max(document.RelativePath.LastIndexOf('\\'), 0));
                StringBuilder relativePath = new StringBuilder();
                // Each pass appends one directory segment to relativePath, so after iteration i it
                // holds the first i+1 segments followed by a backslash.
                if (Filedirectory.Split('\\').Length != 0 && Filedirectory != "")
                {
                    for (int i = 0; i < Filedirectory.Split('\\').Length; i++)
                    {
                        if (Filedirectory.Split('\\').Length == 1)
                        {
                            relativePath.Append(Filedirectory.Split('\\')[i]);
                        }
                        else
                            relativePath.Append(Filedirectory.Split('\\')[i]);
                        relativePath.Append('\\');
                        // A prefix already recorded for an earlier document is skipped, which
                        // keeps folder nodes unique across the whole list.
                        if (!relativePathList.ContainsKey(relativePath.ToString()))
                        {
                            string folderName = Filedirectory.Split('\\')[i];
                            // The folder id is Constants.Folder plus the hex-escaped prefix; for
                            // "A\" the escaped part is "a5c", because the backslash is code 0x5C
                            // and the result is lower-cased.
                            folderid = Constants.Folder + ReplaceSpecialCharWithHexa(relativePath.ToString());
                            relativePathList.Add(relativePath.ToString(), folderid);
                            TgmlDocumentList tgmlIndividual = new TgmlDocumentList();
                            tgmlIndividual.ItemId = folderid;
                            tgmlIndividual.Project = document.Project;
                            tgmlIndividual.DisplayName = folderName;
                            tgmlIndividual.RelativePath = relativePath.ToString();
                            tgmlIndividual.FolderType = 1; //0 - File, 1 - Folder
                            tgmlIndividual.IconClass = IconClassForFolder;
                            tgmlIndividual.ProjectName = document.Project;
                            tgmlIndividual.ParentProject = parentProject;
                            // A prefix with a single segment, such as "A\", splits into two parts
                            // ("A" and the empty string after the last backslash), so a length of
                            // 2 marks a top-level folder with no parent.
                            if (relativePath.ToString().Split('\\').Length == 2)
                                tgmlIndividual.ParentId = null;
                            else
                            {
                                // This strips the last segment to get the parent prefix. For
                                // "A\B\": the last backslash is at index 3, the segment "B" has
                                // length 1, and Substring(0, 2) gives "A\", whose folder id
                                // becomes the ParentId.
                                relativePathList.TryGetValue(relativePath.ToString().Substring(0, relativePath.ToString().LastIndexOf('\\') - (relativePath.ToString().Split('\\')[relativePath.ToString().Split('\\').Length - 2].Length)), out folderParentId);
                                tgmlIndividual.ParentId = folderParentId;
                            }
                            tgmlList.tgmlList.Add(tgmlIndividual);
                        } //End IF
                    } //ENd FOR
                }
                // After the loop, relativePath holds the document's full directory prefix, so this
                // lookup gives the id of the folder that directly contains the document.
                relativePathList.TryGetValue(relativePath.ToString(), out parentId);
                TgmlDocumentList tgml = new TgmlDocumentList();
                // A file's ItemId is its escaped relative path without the folder prefix;
                // "A\B\doc.tgml" becomes "a5cb5cdoc2etgml" ('\' is 5C and '.' is 2E).
                tgml.ItemId = ReplaceSpecialCharWithHexa(document.RelativePath);
                tgml.Project = document.Project;
                tgml.DisplayName = document.DisplayName;
                tgml.RelativePath = document.RelativePath;
                tgml.FolderType = 0; //0 - File, 1 - Folder
                tgml.IconClass = IconClassForFile;
                tgml.ProjectName = document.Project;
                tgml.ParentProject = parentProject;
                // Root-level documents, whose relativePath is empty, become top-level nodes with a
                // null parent.
                if (relativePath.Length == 0)
                    tgml.ParentId = null;
                else
                    tgml.ParentId = parentId;
                tgmlList.tgmlList.Add(tgml);
            }     //End FOR
            return GetResult(tgmlList);
        }

        /// <summary>
        /// Builds an id fragment from any string by keeping letters and digits and replacing each
        /// other character with its uppercase hexadecimal code point, without padding, then
        /// lower-casing everything. For example, "My Doc.tgml" becomes "my20doc2etgml".
        /// </summary>
        public string ReplaceSpecialCharWithHexa(string str)
        {
            char[] chararr = str.ToCharArray();
            StringBuilder sb = new StringBuilder();
            foreach (char c in chararr)
            {
                string hex = string.Empty;
                // char.IsLetterOrDigit follows Unicode categories, so accented or non-Latin
                // letters are kept as they are; only punctuation, spaces and symbols are escaped.
                if (!char.IsLetterOrDigit(c))
                {
                    int num = Convert.ToInt32(c);
                    hex = string.Format("{0:X}", num);
                }
                else
                    hex = c.ToString();
                sb.Append(hex);
            }
            // Lower-casing runs after escaping, so both the original letters and the hex digits
            // A–F end up lower case.
            return sb.ToString().ToLower();
        }


        /// <summary>
        /// Reads raw TGML XML from the request body and returns a table with one entry per named
        /// Bind element. The key is the Bind name, prefixed by the name of its nearest enclosing
        /// Component when that Component has a Name.
        /// </summary>
        [HttpPost]
        [Route("document-getTgmlBinds")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public Task<ActionResult> GetTGMLBindings()
        {
            // The parsing runs synchronously inside Task.Run. An XML parse error faults the task,
            // so it surfaces as a failed request and is not caught or logged here.
            return Task.Run(() =>
            {
                var requestStream = Request.InputStream;
                requestStream.Seek(0, SeekOrigin.Begin);
                string content = new StreamReader(requestStream).ReadToEnd();
                string compName = null;
                String bindName = null;
                string keystr = null;
                string ValueStr = null;
                var doc = new XmlDocument();
                doc.LoadXml(content);
                // GetElementsByTagName matches at any depth, so Binds nested inside components,
                // groups or shapes are all visited in document order.
                XmlNodeList nodes = doc.GetElementsByTagName("Bind");
                Hashtable bindHashtable = new Hashtable();
                for (int i = 0; i <= nodes.Count - 1; i++)
                {
                    // Bind elements without a Name attribute are skipped and produce no entry.
                    if ((nodes[i] as XmlElement).HasAttribute("Name") == true)
                    {
                        bindName = nodes[i].Attributes["Name"].Value;
                        var parent = nodes[i].ParentNode;
                        if (parent != null)
                        {
                            // The walk goes up through the ancestors until it reaches the Tgml
                            // root element; only the first Component found along the way is used.
                            while (parent.LocalName != "Tgml")
                            {
                                // A Component without a Name sets compName to null, so the Bind is
                                // keyed by its own name alone rather than by a more distant named
                                // Component.
                                if (parent.LocalName == "Component")
                                {
                                    if ((parent as XmlElement).HasAttribute("Name") == true)
                                    {
                                        compName = parent.Attributes["Name"].Value;
                                        break;
                                    }

                                    compName = null;
                                    break;
                                }

                                parent = parent.ParentNode;
                            }
                        }
                        else
                        {
                            compName = null;
                        }

                        // Example: Bind "Value" inside Component "Pump1" gets key and value
                        // "Pump1.Value"; a Bind with no enclosing named Component gets "Value".
                        if (!string.IsNullOrEmpty(compName))
                        {
                            keystr = compName + "." + bindName;
                            ValueStr = compName + "." + bindName;
                        }
                        else
                        {
                            keystr = bindName;
                            ValueStr = bindName;
                        }

                        // Key and value are always the same string here, so this is true whenever
                        // the key is already present.
                        if (bindHashtable.ContainsKey(keystr) == true &&
                            bindHashtable.ContainsValue(ValueStr) == true)
                        {
                            // A repeated key gets the Bind's loop index appended and stores just
                            // the Bind name as its value. For example, a second "Pump1.Value" at
                            // index 3 is stored as "Pump1.Value3" → "Value".
                            keystr += i.ToString();
                            bindHashtable.Add(keystr, bindName);
                            bindName = string.Empty;
                            compName = string.Empty;
                            keystr = string.Empty;
                            ValueStr = string.Empty;
                        }
                        else
                        {
                            bindHashtable.Add(keystr, ValueStr);
                            bindName = string.Empty;
                            compName = string.Empty;
                            keystr = string.Empty;
                            ValueStr = string.Empty;
                        }
                    }
                }

                // The Hashtable is serialized by GetResult as a key/value object; Hashtable does
                // not keep insertion order, so the order of entries is not defined.
                return GetResult(bindHashtable);
            });
        }


        /// <summary>
        /// GET form of GetTgmlDocumentsContent that takes query-string parameters. The OutputCache
        /// attribute lets the browser cache the response under the TgmlContentCache profile, so
        /// repeated requests for the same project, path and parent project may not reach the
        /// server.
        /// </summary>
        [HttpGet]
        [Route("document-content-cache")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        [OutputCache(CacheProfile = "TgmlContentCache", Location = OutputCacheLocation.Client)]
        public async Task<ActionResult> GetTgmlDocumentsContentCache(string projectName, string relativePath, string parentProject)
        {

            // Missing project or relative path returns an empty-string result without calling the
            // service.
            if (string.IsNullOrEmpty(projectName) || string.IsNullOrWhiteSpace(projectName) || string.IsNullOrWhiteSpace(relativePath))
            {
                return GetResult(string.Empty);
            }

            var doc = new DocumentDescriptor()
            {
                Project = projectName ?? string.Empty,
                RelativePath = relativePath ?? string.Empty,
                DisplayName = string.Empty,
                LastModifiedDate = 0L
            };

            var protoDocumentContentRequest = new DocumentContentRequest
            {
                DocDescriptor = doc,
                ParentProject = parentProject
            };

            DocumentContent documentContent;
            try
            {
                documentContent = await _genericClient
                    .InvokeAsync<DocumentContentRequest, DocumentContent>(
                        GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetDocumentContents",
                        protoDocumentContentRequest);
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_doc_content_Cache,
                    exception);
                throw exception;
            }
            return GetResult(DocumentMapper.ProtoDocumentContentToWeb(documentContent));
        }

        /// <summary>
        /// Reads TGML XML and returns one alarm-filter key for each named Bind. The key combines
        /// the nearest enclosing Component that has a GroupBy attribute with its InstanceId and
        /// GroupBy value.
        /// </summary>
        [HttpPost]
        [Route("document-CreateFiltersArray")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public Task<ActionResult> CreateAlarmFiltersArray()
        {
            return Task.Run(() =>
            {
                var requestStream = Request.InputStream;
                requestStream.Seek(0, SeekOrigin.Begin);
                string content = new StreamReader(requestStream).ReadToEnd();
                string compName = null;
                String bindName = null;
                string keystr = null;
                string ValueStr = null;
                string instanceId = null;
                string groupByVal = null;
                var doc = new XmlDocument();
                doc.LoadXml(content);
                // Each Bind is handled in document order; duplicate keys are dropped, not suffixed
                // as in GetTGMLBindings.
                XmlNodeList nodes = doc.GetElementsByTagName("Bind");
                Hashtable alarmFilterHashtable = new Hashtable();
                for (int i = 0; i <= nodes.Count - 1; i++)
                {
                    XmlElement e = nodes[i] as XmlElement;
                    if (e.HasAttribute("Name") == true)
                    {
                        bindName = nodes[i].Attributes["Name"].Value;
                        groupByVal = string.Empty;
                        var parent = nodes[i].ParentNode;
                        if (parent != null)
                        {
                            while (parent.LocalName != "Tgml")
                            {
                                // Only Components with a GroupBy attribute end the walk; others
                                // are passed over, so a Bind can be grouped by a Component several
                                // levels up.
                                if (parent.LocalName == "Component")
                                {
                                    e = parent as XmlElement;
                                    if (e.HasAttribute("GroupBy") == false)
                                    {
                                        parent = parent.ParentNode;
                                        continue;
                                    }
                                    // A grouping Component with no Name gives a null compName,
                                    // which sends the key through the else branch below with an
                                    // empty component part.
                                    groupByVal = parent.Attributes["GroupBy"].Value;
                                    compName = parent.Attributes["Name"]?.Value;
                                    if (e.HasAttribute("InstanceId") == true)
                                    {
                                        instanceId = parent.Attributes["InstanceId"].Value;
                                        break;
                                    }
                                    // A grouping Component without InstanceId gets a single space
                                    // as its instance, so the key keeps its three-part shape.
                                    instanceId = " "; //if AlmFilter comp does not have Instance attribute
                                    break;
                                }
                                parent = parent.ParentNode;
                            }
                        }
                        else
                        {
                            compName = null;
                        }
                        if (!string.IsNullOrEmpty(compName))
                        {
                            // Dots in the component name become underscores, so the '.' separators
                            // added on the next lines stay unambiguous. Example: Component
                            // "Alarm.View", GroupBy "Zone", InstanceId "7" and Bind "Filter" give
                            // "Alarm_View:Filter.7.Zone".
                            compName = compName.Replace('.', '_');
                            compName = compName + ":" + bindName;
                            keystr = compName + "." + instanceId + "." + groupByVal;
                            ValueStr = keystr;
                        }
                        else
                        {
                            // With no named grouping Component, the key starts with ":" plus the
                            // Bind name. instanceId and groupByVal are then empty (or null on the
                            // first Bind), which gives e.g. ":Filter..".
                            keystr = compName + ":" + bindName + "." + instanceId + "." + groupByVal;
                            ValueStr = keystr;
                        }

                        if (!string.IsNullOrEmpty(ValueStr) && !string.IsNullOrEmpty(keystr))
                        {
                            // Key and value are identical, so an already present key means the
                            // same filter was seen before, and nothing is added.
                            if (alarmFilterHashtable.ContainsKey(ValueStr) == true &&
                            alarmFilterHashtable.ContainsValue(keystr) == true)
                            {
                                keystr = string.Empty;
                                ValueStr = string.Empty;
                                compName = string.Empty;
                                instanceId = string.Empty;
                                bindName = string.Empty;
                            }
                            else
                            {
                                alarmFilterHashtable.Add(ValueStr, keystr);
                                keystr = string.Empty;
                                ValueStr = string.Empty;
                                compName = string.Empty;
                                instanceId = string.Empty;
                                bindName = string.Empty;
                            }
                        }
                    }
                }
                return GetResult(alarmFilterHashtable);
            });
        }


        /// <summary>
        /// Returns the InstanceId of the first Component element in the posted XML, a single space
        /// if that Component has none, or null when the document has no Component elements.
        /// </summary>
        [HttpPost]
        [Route("document-getInstanceID")]
        [CompressFilter]
        [WebAuthorize(PrivilegeAccess)]
        public Task<ActionResult> GetInstanceID()
        {
            return Task.Run(() =>
            {
                var requestStream = Request.InputStream;
                requestStream.Seek(0, SeekOrigin.Begin);
                string content = new StreamReader(requestStream).ReadToEnd();
                string instanceId = null;
                var doc = new XmlDocument();
                doc.LoadXml(content);
                // Only index 0 is ever examined, because both branches of the loop body end with
                // break.
                XmlNodeList nodes = doc.GetElementsByTagName("Component");
                for (int i = 0; i < nodes.Count; i++)
                {
                    if ((nodes[i] as XmlElement).HasAttribute("InstanceId") == true)
                    {
                        instanceId = nodes[i].Attributes["InstanceId"].Value;
                        break;
                    }

                    instanceId = " ";
                    break;
                }

                return GetResult(instanceId);
            });
        }

        /// <summary>
        /// Builds one table from two sources in the posted XML: Components whose Name starts with
        /// "%", followed by every named Bind. Each name is both key and value.
        /// </summary>
        [HttpPost]
        [Route("document-GetChildTGMLBinds")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public Task<ActionResult> GetChildTGMLBinds()
        {
            return Task.Run(() =>
            {
                var requestStream = Request.InputStream;
                requestStream.Seek(0, SeekOrigin.Begin);
                string content = new StreamReader(requestStream).ReadToEnd();
                string keyText = null;
                String valuetext = null;
                var doc = new XmlDocument();
                doc.LoadXml(content);

                Hashtable bindHashtable = new Hashtable();

                //Populate Hastable with Component node when Name=%parentNode
                XmlNodeList nodes = doc.GetElementsByTagName("Component");
                // Only "%"-prefixed Component names are collected; other Components are ignored.
                for (int i = 0; i < nodes.Count; i++)
                {
                    if ((nodes[i] as XmlElement).HasAttribute("Name") == true && nodes[i].Attributes["Name"].Value.StartsWith("%"))
                    {
                        valuetext = nodes[i].Attributes["Name"].Value;
                        keyText = valuetext;

                        // Key and value match, so this fires on any repeated name. A repeat is
                        // stored under name "." index, e.g. a second "%Pump" at index 4 becomes
                        // "%Pump.4".
                        if (bindHashtable.ContainsKey(keyText) == true && bindHashtable.ContainsValue(valuetext) == true)
                        {
                            keyText = keyText + "." + i.ToString();
                            bindHashtable.Add(keyText, valuetext);
                            valuetext = string.Empty;
                            keyText = string.Empty;
                        }
                        else
                        {
                            bindHashtable.Add(keyText, valuetext);
                            valuetext = string.Empty;
                            keyText = string.Empty;
                        }
                    }
                }

                // Populate Hashtable with Bind->name
                nodes = doc.GetElementsByTagName("Bind");
                // Binds go into the same table as the Components, so a Bind whose name matches a
                // collected Component name is treated as a duplicate.
                for (int i = 0; i <= nodes.Count - 1; i++)
                {
                    if ((nodes[i] as XmlElement).HasAttribute("Name") == true)
                    {
                        valuetext = nodes[i].Attributes["Name"].Value;
                        keyText = valuetext;
                        if (bindHashtable.ContainsKey(keyText) == true && bindHashtable.ContainsValue(valuetext) == true)
                        {
                            // A duplicate Bind gets its index appended with no dot, e.g. "Level"
                            // at index 2 becomes "Level2". This differs from the Component suffix
                            // above.
                            keyText = keyText + i.ToString();
                            bindHashtable.Add(keyText, valuetext);
                            valuetext = string.Empty;
                            keyText = string.Empty;
                        }
                        else
                        {
                            bindHashtable.Add(keyText, valuetext);
                            valuetext = string.Empty;
                            keyText = string.Empty;
                        }
                    }
                }
                return GetResult(bindHashtable);
            });
        }

        /// <summary>
        /// Takes a JSON body with the TGML content and a device name, and returns expose values
        /// keyed by owner component, instance id and expose name. When the document has no usable
        /// exposes, it falls back to listing its Components.
        /// </summary>
        [HttpPost]
        [Route("document-getParentTgmlExposes")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public Task<ActionResult> GetParentTGMLExposes()
        {
            return Task.Run(() =>
            {
                var requestStream = Request.InputStream;
                requestStream.Seek(0, SeekOrigin.Begin);
                string requestJson = new StreamReader(requestStream).ReadToEnd();
                // The JSON is not checked for null, so a body that does not deserialize fails at
                // the LoadXml call below.
                TgmlBindsRequest tgmlExposesRequest = JsonConvert.DeserializeObject<TgmlBindsRequest>(requestJson);

                string keyText = null;
                String valuetext = null;
                string compName = null;
                string InstanceId = null;
                string exposeName = null;
                var doc = new XmlDocument();
                // The shared field is reset before parsing, so entries from an earlier call never
                // mix into this result.
                parentExposeHashTable = new Hashtable();
                doc.LoadXml(tgmlExposesRequest.TgmlContent);

                // Only Expose elements whose Name starts with "%" are considered; the Name holds
                // both the expose name and its value, written as name=value.
                XmlNodeList nodes = doc.GetElementsByTagName("Expose");
                for (int i = 0; i < nodes.Count; i++)
                {
                    if ((nodes[i] as XmlElement).HasAttribute("Name") == true && nodes[i].Attributes["Name"].Value.StartsWith("%"))
                    {
                        // Split('=') keeps only the first two parts, so "%Color=Red" gives name
                        // "%Color" and value "Red". A name without '=' gives an empty value, and
                        // that Expose is skipped.
                        string[] strExposeSplit = nodes[i].Attributes["Name"].Value.Split('=');
                        exposeName = strExposeSplit[0];
                        valuetext = strExposeSplit.Length > 1 ? strExposeSplit[1] : string.Empty;
                        // An Expose that sits directly on a shape or a Group belongs to the
                        // element one level further up; any other parent is taken as the owning
                        // component itself.
                        if (nodes[i].ParentNode.LocalName == "Group" || nodes[i].ParentNode.LocalName == "Ellipse" || nodes[i].ParentNode.LocalName == "Curve" || nodes[i].ParentNode.LocalName == "Line" || nodes[i].ParentNode.LocalName == "Text" || nodes[i].ParentNode.LocalName == "TextBox" || nodes[i].ParentNode.LocalName == "Rectangle")
                        {
                            // A shape directly under the root or under a Group has no owning
                            // component, so both component name and instance become a single
                            // space.
                            if (nodes[i].ParentNode.ParentNode.LocalName == "Tgml" || nodes[i].ParentNode.ParentNode.LocalName == "Group")
                            {
                                compName = " ";
                                InstanceId = " ";

                            }
                            else
                            {
                                // A missing Name or InstanceId on the owner also falls back to a
                                // single space, so every key has three dot-separated parts.
                                compName = nodes[i].ParentNode.ParentNode.Attributes["Name"]?.Value ?? " ";
                                InstanceId = nodes[i].ParentNode.ParentNode.Attributes["InstanceId"]?.Value ?? " ";
                            }
                        }
                        else
                        {
                            compName = nodes[i].ParentNode.Attributes["Name"]?.Value ?? " ";
                            InstanceId = nodes[i].ParentNode.Attributes["InstanceId"]?.Value ?? " ";
                        }
                        // Example: Component Name="Valve" InstanceId="3" containing Expose
                        // Name="%Color=Red" gives key "Valve.3.%Color" with value "Red".
                        keyText = compName + "." + InstanceId + "." + exposeName;
                        if (!string.IsNullOrEmpty(valuetext) && !string.IsNullOrEmpty(keyText))
                        {
                            // Entries are skipped only when the key exists and the same value text
                            // is stored anywhere in the table. A repeated key with a different
                            // value goes on to Add, which throws ArgumentException for an existing
                            // key.
                            if (parentExposeHashTable.ContainsKey(keyText) == true && parentExposeHashTable.ContainsValue(valuetext) == true)
                            {
                                keyText = string.Empty;
                                valuetext = string.Empty;
                                compName = string.Empty;
                                InstanceId = string.Empty;
                                exposeName = string.Empty;
                            }
                            else
                            {
                                parentExposeHashTable.Add(keyText, valuetext);
                                keyText = string.Empty;
                                valuetext = string.Empty;
                                compName = string.Empty;
                                InstanceId = string.Empty;
                                exposeName = string.Empty;
                            }
                        }

                    }
                }
                // The fallback runs only when no "%" Expose produced an entry; the table is never
                // null at this point because it was created above.
                if (parentExposeHashTable == null || parentExposeHashTable.Count == 0)
                {
                    nodes = doc.GetElementsByTagName("Component");
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        XmlElement e = nodes[i] as XmlElement;
                        if (e.HasAttribute("Name") == true)
                        {
                            compName = nodes[i].Attributes["Name"].Value;
                            if (e.HasAttribute("InstanceId") == true)
                            {
                                InstanceId = nodes[i].Attributes["InstanceId"].Value;
                            }
                            else
                            {
                                InstanceId = " ";
                            }
                            // Fallback keys end in ". " so they keep the three-part
                            // compName.InstanceId.exposeName shape with a blank expose part; e.g.
                            // Component "Pump" without InstanceId gives "Pump. . ".
                            keyText = compName + "." + InstanceId + ". ";
                            valuetext = nodes[i].Attributes["Name"].Value;
                            // A Component whose Name is present but empty takes the device name
                            // from the request as its value, when one was sent.
                            if (valuetext == "" && !string.IsNullOrEmpty(tgmlExposesRequest.DeviceName))
                            {
                                valuetext = tgmlExposesRequest.DeviceName;
                            }
                            // The same duplicate check as above; a second Component with the same
                            // name and instance is dropped.
                            if (parentExposeHashTable.ContainsKey(keyText) == true && parentExposeHashTable.ContainsValue(valuetext) == true)
                            {
                                keyText = string.Empty;
                                valuetext = string.Empty;
                            }
                            else
                            {
                                parentExposeHashTable.Add(keyText, valuetext);
                                keyText = string.Empty;
                                valuetext = string.Empty;
                            }
                        }
                    }
                }

                return GetResult(parentExposeHashTable);
            });
        }

        /// <summary>
        /// Returns the distinct Name attributes of all Link elements in the posted TGML, each as
        /// both key and value.
        /// </summary>
        [HttpPost]
        [Route("document-getTgmlLinks")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetTGMLLinks()
        {
            var requestStream = Request.InputStream;
            requestStream.Seek(0, SeekOrigin.Begin);
            string content = new StreamReader(requestStream).ReadToEnd();
            string strLinkName = null;
            String LinkValue = null;
            var doc = new XmlDocument();
            // Parsing happens before the try block, so malformed XML is not logged here and fails
            // the request.
            doc.LoadXml(content);
            XmlNodeList xmlnode = doc.GetElementsByTagName("Link");

            Hashtable hashtable = new Hashtable();
            try
            {
                // Errors raised inside the loop are logged and not rethrown, so the client gets
                // whatever links were collected before the failure.
                await Task.Run(() =>
                {
                    for (int i = 0; i <= xmlnode.Count - 1; i++)
                    {
                        string linkName = xmlnode[i].Attributes["Name"]?.Value;
                        if (linkName == null)
                        {
                            continue;
                        }
                        strLinkName = LinkValue = linkName;
                        // Key and value are the same name, so either check alone detects a repeat;
                        // each link name appears once.
                        if (hashtable.ContainsKey(strLinkName) || hashtable.ContainsValue(LinkValue))
                        {
                            strLinkName = string.Empty;
                            LinkValue = string.Empty;
                        }
                        else
                        {
                            hashtable.Add(strLinkName, LinkValue);
                            strLinkName = string.Empty;
                            LinkValue = string.Empty;
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Error_Tgml_Links,
                    exception);
            }
            return GetResult(hashtable);
        }

        /// <summary>
        /// Validates a secondary host address from the JSON body and overwrites the web
        /// application's OfflinePage.html with a page that, on load, asks the user to open that
        /// address. The generated HTML is also returned.
        /// </summary>
        [HttpPost]
        [Route("saveSecondaryHostAddress")]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public ActionResult SaveSecondaryHostAddress()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder popContent = new StringBuilder();
            var requestStream = Request.InputStream;
            requestStream.Seek(0, SeekOrigin.Begin);
            WebRedundencyPopUpRequest requestString = JsonConvert.DeserializeObject<WebRedundencyPopUpRequest>(new StreamReader(requestStream).ReadToEnd());
            // The web root is found by mapping this application's root folder and replacing the
            // SystemDataService folder name with the WebHmi one. The mapping runs before the try
            // block, so a failure here is not logged.
            string webHomePath = HostingEnvironment.MapPath("~/").Replace(Constants.SystemDataService, Constants.WebHmi);
            try
            {
                if (requestString != null)
                {
                    // Only absolute http or https addresses pass. Anything else throws
                    // ArgumentException, which the catch below logs and rethrows.
                    if (!Uri.TryCreate(requestString.SecondaryIP, UriKind.Absolute, out Uri secondaryUri) || (secondaryUri.Scheme != Uri.UriSchemeHttp && secondaryUri.Scheme != Uri.UriSchemeHttps))
                    {
                        throw new ArgumentException("The secondary address must be an http or https address.");
                    }
                    popContent.Append(requestString.PopUpMsg + " " + requestString.SecondaryIP);
                    // Both values are JavaScript-string-encoded because they are placed inside
                    // single-quoted JavaScript literals in the page's script.
                    string confirmText = System.Web.HttpUtility.JavaScriptStringEncode(requestString.PopUpMsg + " " + requestString.SecondaryIP);
                    string secondaryAddress = System.Web.HttpUtility.JavaScriptStringEncode(requestString.SecondaryIP);
                    // The page runs load() when the body loads; load() shows a confirm dialog with
                    // the message plus address and opens the address if the user accepts.
                    sb.Append(@"<!DOCTYPE html><html><head><title>Application Offline</title></head><body onload =");
                    sb.Append("\"load();\"");
                    sb.Append(@"><h1>Application is Offline</h1><br />    <div>The server is not available to service requests.  If this problem persists, please contact your system administrator.</div></body><script> function load(){ if(confirm('" + confirmText + "')) window.open('" + secondaryAddress + "'); }</script></html>");
                    // FileMode.Open requires OfflinePage.html to exist already, otherwise
                    // FileNotFoundException is logged and rethrown. The stream is closed at once,
                    // and WriteAllText then replaces the whole file.
                    using (FileStream fileStream = new FileStream(webHomePath + "OfflinePage.html", FileMode.Open, FileAccess.Write))
                    {
                        fileStream.Close();
                        System.IO.File.WriteAllText(webHomePath + "OfflinePage.html", sb.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Error_Popup, exception);
                throw;
            }
            // When the body deserializes to null, nothing is written and the result is an empty
            // string.
            return GetResult(sb.ToString());
        }

        /// <summary>
        /// Returns one document's contents together with its binds, links and alarm filters,
        /// optionally after rewriting the contents for a custom expose or component name. The
        /// browser may cache the response under the TgmlContentCache profile.
        /// </summary>
        [HttpGet]
        [Route("document-content-list-cache")]
        [OutputCache(CacheProfile = "TgmlContentCache", Location = OutputCacheLocation.Client)]
        [WebAuthorize(PrivilegeAccess)]
        [CompressFilter]
        public async Task<ActionResult> GetDocumentContentListCache(string relativePath, string projectName, string customExpose, string componentName, string parentProject)
        {
            _webLogger.LogDebug(LoggingSource, "GetDocumentContentListCache Start");
            _webLogger.LogDebug(LoggingSource, "GetDocumentContentListCache : " + relativePath + ": " + projectName + ": " + customExpose + ": " + componentName + ": " + parentProject);

            var doc = new DocumentDescriptor()
            {
                Project = projectName ?? string.Empty,
                RelativePath = relativePath ?? string.Empty,
                DisplayName = string.Empty,
                LastModifiedDate = 0L
            };
            // The request object only gathers the optional rewrite parameters and the parent
            // project; only ParentProject is sent to the document service.
            var documentContentRequest = new TgmlDocumentListRequest();
            documentContentRequest.CustomExpose = customExpose;
            documentContentRequest.ComponentName = componentName;
            documentContentRequest.ParentProject = parentProject;
            var protoDocumentContentRequest = new DocumentContentRequest
            {
                DocDescriptor = doc,
                ParentProject = documentContentRequest.ParentProject
            };
            TgmlDocumentContentList tgmlList = new TgmlDocumentContentList();
            try
            {
                _webLogger.LogDebug(LoggingSource, "GetDocumentContents Start");
                DocumentContent documentContent = await _genericClient
                  .InvokeAsync<DocumentContentRequest, DocumentContent>(
                      GarnovexWebServiceClientChannel.Instance.ClientChannel, "DocumentService", "GetDocumentContents",
                      protoDocumentContentRequest);
                _webLogger.LogDebug(LoggingSource, "GetDocumentContents ends");

                var content = DocumentMapper.ProtoDocumentContentToWeb(documentContent);
                // Empty or missing contents skip all processing, and the empty
                // TgmlDocumentContentList created above is returned.
                if (content != null && !string.IsNullOrEmpty(content.Contents))
                {
                    tgmlList.TgmlContent = content.Contents;
                    // The rewrite runs only when a custom expose or component name was given;
                    // otherwise the raw contents are passed on unchanged.
                    if (!string.IsNullOrEmpty(documentContentRequest.CustomExpose) || !string.IsNullOrEmpty(documentContentRequest.ComponentName))
                    {
                        _webLogger.LogDebug(LoggingSource, "DocumentContentReplaceAsync Start");
                        tgmlList.TgmlContent = await ReplaceTgmlContentHelper.DocumentContentReplaceAsync(documentContentRequest.CustomExpose, documentContentRequest.ComponentName, content.Contents).ConfigureAwait(false);
                        _webLogger.LogDebug(LoggingSource, "DocumentContentReplaceAsync ends");
                    }
                    // GetTGMLBindLinkAlarmFilter builds a new result object from the (possibly
                    // rewritten) content, and that object replaces tgmlList, including the
                    // TgmlContent set above.
                    DocumentHelper documentHelper = new DocumentHelper();
                    tgmlList = await documentHelper.GetTGMLBindLinkAlarmFilter(tgmlList.TgmlContent).ConfigureAwait(false);


                }
            }
            catch (Exception exception)
            {
                _webLogger.LogError(LoggingSource, Constants.Retrieve_Tgml_doc_bind_link_alarmfilter,
                exception);
                throw exception;
            }

            _webLogger.LogDebug(LoggingSource, "GetDocumentContentListCache End");
            // Errors from the fetch, the rewrite or the helper are logged under a single message
            // and rethrown, so this line is reached only on success or on empty contents.
            return GetResult(tgmlList);
        }
        #endregion
    }
}
