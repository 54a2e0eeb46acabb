using Google.Protobuf.WellKnownTypes;
using HmiApplication.DataService.Helpers;
using HmiApplication.DataService.Models.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace HmiApplication.DataService.Mappings
{
    /// <summary>
    /// Maps protobuf document messages to web models, one field at a time.
    /// </summary>
    public static class DocumentMapper
    {
        /// <summary>
        /// Proto Document Content to Web
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TgmlDocumentContent ProtoDocumentContentToWeb(Protobuf.Documents.DocumentContent source)
        {
            var target = new TgmlDocumentContent
            {
                Contents = source.Contents,
                LastModifiedDate = new DateTime(source.DocumentInfo.LastModifiedDate)
            };

            // return the target
            return target;
        }


        /// <summary>
        /// Proto Document Descriptor Collection to Web
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TgmlDocumentDescriptorCollection ProtoDocumentDescriptorCollectionToWeb(Protobuf.Documents.DocumentDescriptorCollection source)
        {
            // Build the target to return
            var target = new TgmlDocumentDescriptorCollection();

            foreach (Protobuf.Documents.DocumentDescriptor descriptor in source.Descriptors)
            {
                // Descriptors are added in the order the source lists them.
                target.Documents.Add(ProtoDocumentDescriptorToWeb(descriptor));
            }

            // Set the call status
            target.CallStatus = (TgmlStatus)source.Status;

            // Return the target
            return target;
        }

        /// <summary>
        /// Proto Document Descriptor to Web
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TgmlDocumentDescriptor ProtoDocumentDescriptorToWeb(Protobuf.Documents.DocumentDescriptor source)
        {
            // Build the target
            var target = new TgmlDocumentDescriptor
            {
                Project = source.Project,
                DisplayName = source.DisplayName,
                RelativePath = source.RelativePath,
                LastModifiedDate = new DateTime(source.LastModifiedDate)
            };

            // Return the target
            return target;
        }
    }


    /// <summary>
    /// Fills placeholders in TGML content using custom expose pairs and component names.
    /// </summary>
    public class ReplaceTgmlContentHelper
    {
        /// <summary>
        ///  Returns the Multi Equipment Replaced Component
        /// </summary>
        /// <param name="tgmlContent"></param>
        /// <param name="customExpose"></param>
        /// <returns>Multi Equipment Replaced Component</returns>
        internal static string GetMultiEquipmentReplacedComponent(TgmlDocumentContentList tgmlContent, string customExpose)
        {
            // Variables
            TgmlDocumentContentList tgmlReplaceContent = new TgmlDocumentContentList();
            try
            {
                // Assign received contents to the return variable
                tgmlReplaceContent.TgmlContent = tgmlContent.TgmlContent;
                if (!string.IsNullOrEmpty(tgmlReplaceContent.TgmlContent) && !string.IsNullOrEmpty(customExpose))
                {
                    // Split by comma for key=value pairs
                    var customExposeArray = customExpose.Split(',');
                    // Load the custom exposes
                    Dictionary<string, string> customExposeDictionary = new Dictionary<string, string>();
                    // Split always returns at least one element, so this condition is always true.
                    if (customExposeArray.Length > 0)
                    {
                        foreach (string value in customExposeArray)
                        {
                            string[] fieldValue = value.Split(new[] { '=' }, 2);
                            // A pair without '=' (such as the empty one after a trailing comma)
                            // and a repeat of a key already given are skipped. Only the first '='
                            // separates key from value, so "k=a=b" keeps "a=b".
                            if (fieldValue.Length == 2 && !customExposeDictionary.ContainsKey(fieldValue[0]))
                            {
                                customExposeDictionary.Add(fieldValue[0], fieldValue[1]);
                            }
                        }
                    }

                    // Keys are enclosed in % signs
                    if (customExposeDictionary.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> exposeKeyValue in customExposeDictionary)
                        {
                            // Skips an empty key such as the one from ",=x", because that would
                            // replace every "%%" in the content.
                            if (exposeKeyValue.Key.Length > 0)
                            {
                                string valueToReplace = exposeKeyValue.Value;
                                // Each key is matched with its % delimiters, so "Zone=3" turns
                                // "%Zone%" into "3" while a bare "Zone" is left alone.
                                // Replacements run one after another on the updated text, so a
                                // value that itself contains "%Other%" can be replaced again by a
                                // later pair.
                                tgmlReplaceContent.TgmlContent = tgmlReplaceContent.TgmlContent.Replace("%" + exposeKeyValue.Key + "%", valueToReplace);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Using "throw ex" resets the stack trace to this line.
                throw ex;
            }

            // reutrn the replaced string
            return tgmlReplaceContent.TgmlContent;
        }

        /// <summary>
        /// Returns the Genie Super Genie replaced component
        /// </summary>
        /// <param name="tgmlList"></param>
        /// <param name="componentName"></param>
        /// <returns>Genie Super Genie Replaced Component</returns>
        internal static string GetGenieSuperGenieReplacedComponent(TgmlDocumentContentList tgmlList, string componentName)
        {
            // Variables
            TgmlDocumentContentList tgmlReplaceList = new TgmlDocumentContentList();
            try
            {
                // If there are TGML Binds 
                tgmlReplaceList.TgmlContent = tgmlList.TgmlContent;
                // The binds come from the original contents, but replacement works on the content
                // that may already have been changed by the custom expose step.
                if (tgmlList.TgmlBind.Count > 0)
                {
                    foreach (KeyValuePair<string, string> binds in tgmlList.TgmlBind)
                    {
                        // Is it a multi-equipment bind?
                        if (binds.Key.Contains("%"))
                        {
                            // Get the position within the multi-equipment bind
                            string multiEquipmentBind = binds.Key.Split('.')[0];
                            if (!string.IsNullOrEmpty(multiEquipmentBind))
                            {
                                // Replace
                                tgmlReplaceList.TgmlContent = tgmlReplaceList.TgmlContent.Replace(multiEquipmentBind, componentName);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Using "throw ex" resets the stack trace to this line.
                throw ex;
            }

            // return replaced content
            return tgmlReplaceList.TgmlContent;
        }

        /// <summary>
        /// TGML Document Read and Replace
        /// </summary>
        /// <param name="customExpose"></param>
        /// <param name="componentName"></param>
        /// <param name="contents"></param>
        /// <returns>TGML Document Replaced With Custom Exposes</returns>
        internal static async Task<string> DocumentContentReplaceAsync(string customExpose, string componentName, string contents)
        {
            // Variables
            TgmlDocumentContentList tgmlContentReplaceList = new TgmlDocumentContentList();
            // Reading the child binds runs on a worker thread, and ConfigureAwait(false) means the
            // rest of the method does not resume on the captured request context.
            await Task.Run(() =>
            {
                tgmlContentReplaceList.TgmlBind = DocumentHelper.GetChildTGMLBinds(contents);
            }).ConfigureAwait(false);

            // First assignment
            tgmlContentReplaceList.TgmlContent = contents;

            // Custom expose logic
            if (!string.IsNullOrEmpty(customExpose))
            {
                // Custom exposes are applied before the component name, so %key% placeholders
                // named in customExpose take their configured values first. Only bind placeholders
                // that are still present are then given the component name.
                tgmlContentReplaceList.TgmlContent = GetMultiEquipmentReplacedComponent(tgmlContentReplaceList, customExpose);
            }

            // Genie and Super Genie logic
            if (!string.IsNullOrEmpty(componentName))
            {
                tgmlContentReplaceList.TgmlContent = GetGenieSuperGenieReplacedComponent(tgmlContentReplaceList, componentName);
            }

            // return the replaced content
            return tgmlContentReplaceList.TgmlContent;
        }
    }
}
