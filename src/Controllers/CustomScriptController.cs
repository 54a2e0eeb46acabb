using System.Web.Mvc;
using System.Web.UI;
using Framework.Web.Base;
using Framework.Web.Types.FileStore.Validation;
using Framework.Web.FileStore.Validation;
using Framework.Web.Filters;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// Handle Custom Script file manipulation
    /// </summary>
    [RoutePrefix("CustomScript/{subtype}")]
    public class CustomScriptController : FileStoreControllerBase
    {
        /// <summary>
        /// Privilege required only for upload and delete; listing needs just an authenticated user.
        /// </summary>
        public const string PrivilegeAccessModify = "Configuration.CustomScripting";

        /// <summary>
        /// Overrides the base class upload limit, which is given in megabytes.
        /// </summary>
        protected override int MaximumFileSizeMegabytes => 5;

        /// <summary>
        /// Validator the base class uses to check custom script files.
        /// </summary>
        protected override IFileValidator GetFileValidator()
        {
            return new CustomScriptValidator();
        }

        public CustomScriptController() : base("Custom Script Controller")
        {
        }
        
        /// <summary>
        /// Gets a list of custom scripts stored on the application server for the given subtype. Access is limited based on license subtype module.
        /// </summary>
        /// <returns>A list of file names</returns>
        [Route("")]
        [HttpGet]
        [WebAuthorize]
        [CompressFilter]
        public override ActionResult ListFiles()
        {
            // The overrides here exist to attach routes, authorization and compression; the
            // behaviour itself comes from the base class.
            return base.ListFiles();
        }

        /// <summary>
        /// Gets the content of a specific file from the application server. Access is limited based on license subtype module.
        /// </summary>
        /// <param name="name">The name of the file to get</param>
        /// <returns>A file contents</returns>
        [Route("{name}")]
        [HttpGet]
        [OutputCache(Location = OutputCacheLocation.Client, CacheProfile = "CustomScriptCache")]
        [CompressFilter]
        public override ActionResult GetFile(string name)
        {
            // The browser caches this response under the CustomScriptCache profile, so a replaced
            // file can be served stale until the cached copy expires.
            return base.GetFile(name);
        }

        /// <summary>
        /// Adds a file to the application server. Access is limited based on license subtype module.
        /// </summary> 
        /// <returns>201 or appropriate error result code</returns>
        [Route("")]
        [HttpPost]
        [WebAuthorize(PrivilegeAccessModify)]
        public override ActionResult UploadFile()
        {
            // Reached only by callers holding PrivilegeAccessModify.
            return base.UploadFile();
        }

        /// <summary>
        /// Deletes a file from the application server. Access is limited based on license subtype module.
        /// </summary>
        /// <param name="name">the name of the file to delete</param>
        /// <returns>200 or appropriate error result code</returns>
        [Route("{name}")]
        [HttpDelete]
        [WebAuthorize(PrivilegeAccessModify)]
        public override ActionResult Delete(string name)
        {
            // Reached only by callers holding PrivilegeAccessModify.
            return base.Delete(name);
        }
    }
}
