// Stand-in for the Framework.Web library's licence-gated file store controller, which isn't here.
namespace Framework.Web.Base
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Framework.Web.Licensing;
    using Framework.Web.Types.FileStore.Validation;

    /// <summary>
    /// Lists, returns, stores and deletes the files of a licence subtype module, in a folder per subtype
    /// under the web root's App_Data.
    /// </summary>
    public abstract class FileStoreControllerBase : WebControllerBase
    {
        /// <summary>
        /// Initializes a new instance of the FileStoreControllerBase class.
        /// </summary>
        /// <param name="name">The controller's display name.</param>
        protected FileStoreControllerBase(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets the largest upload accepted, in megabytes.
        /// </summary>
        protected abstract int MaximumFileSizeMegabytes { get; }

        /// <summary>
        /// Lists the names of the subtype's files.
        /// </summary>
        /// <returns>The names, or the licence refusal.</returns>
        public virtual ActionResult ListFiles()
        {
            return Unlicensed() ?? GetResult(Directory.Exists(Folder) ? Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(file => file).ToList() : new List<string>());
        }

        /// <summary>
        /// Returns a file's content.
        /// </summary>
        /// <param name="name">The file's name.</param>
        /// <returns>The content, 404, or the licence refusal.</returns>
        public virtual ActionResult GetFile(string name)
        {
            return Unlicensed() ?? (System.IO.File.Exists(PathOf(name)) ? Content(System.IO.File.ReadAllText(PathOf(name)), MimeMapping.GetMimeMapping(name)) : HttpNotFound());
        }

        /// <summary>
        /// Stores the request's uploaded file after the size limit and the validator pass.
        /// </summary>
        /// <returns>201, 400 with the reason, or the licence refusal.</returns>
        public virtual ActionResult UploadFile()
        {
            var refusal = Unlicensed();
            if (refusal != null)
            {
                return refusal;
            }

            var file = Request.Files.Count > 0 ? Request.Files[0] : null;
            if (file == null)
            {
                return new HttpStatusCodeResult(400, "No file was sent.");
            }

            if (file.ContentLength > MaximumFileSizeMegabytes * 1024 * 1024)
            {
                return new HttpStatusCodeResult(400, "The file is larger than " + MaximumFileSizeMegabytes + " MB.");
            }

            try
            {
                GetFileValidator().ValidateFile(file.FileName, file.ContentType, file.InputStream);
            }
            catch (ArgumentException exception)
            {
                return new HttpStatusCodeResult(400, exception.Message);
            }

            Directory.CreateDirectory(Folder);
            file.InputStream.Position = 0;
            file.SaveAs(PathOf(file.FileName));
            return new HttpStatusCodeResult(201);
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="name">The file's name.</param>
        /// <returns>200, 404, or the licence refusal.</returns>
        public virtual ActionResult Delete(string name)
        {
            var refusal = Unlicensed();
            if (refusal != null)
            {
                return refusal;
            }

            if (!System.IO.File.Exists(PathOf(name)))
            {
                return HttpNotFound();
            }

            System.IO.File.Delete(PathOf(name));
            return new HttpStatusCodeResult(200);
        }

        /// <summary>
        /// Gets the validator of uploads.
        /// </summary>
        /// <returns>The validator.</returns>
        protected abstract IFileValidator GetFileValidator();

        private string Subtype => (string)RouteData.Values["subtype"];

        private string Folder => Path.Combine(Server.MapPath("~/App_Data"), Subtype);

        private string PathOf(string name)
        {
            return Path.Combine(Folder, Path.GetFileName(name));
        }

        /// <summary>
        /// Answers 403 naming the module when the subtype module is not licensed; null when it is.
        /// </summary>
        private ActionResult Unlicensed()
        {
            if (ModuleLicense.IsLicensed(Subtype))
            {
                return null;
            }

            Response.StatusCode = 403;
            Response.TrySkipIisCustomErrors = true;
            return GetResult("The licence subtype module '" + Subtype + "' is not licensed.");
        }
    }
}
