namespace Framework.Web.FileStore.Validation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Framework.Web.Types.FileStore.Validation;
    using Framework.Web.Types.Logging;

    /// <inheritdoc />
    /// <summary>
    /// Use for validating files that contain JavaScript content.
    /// </summary>
    public class CustomScriptValidator : DefaultFileValidator
    {
        /// <summary>
        /// One or more extensions that satisfy the file for being a script.
        /// </summary>
        private static readonly string[] ValidExtensions = { ".js" };

        /// <summary>
        /// One or more content types that satisfy the file for being a script.
        /// </summary>
        private static readonly string[] ValidContentTypes = { "text/javascript", "application/javascript", "application/x-javascript" };

        /// <summary>
        /// The web logger for this service.
        /// </summary>
        private readonly IWebLogger _webLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomScriptValidator" /> class with default parameters.
        /// </summary>
        public CustomScriptValidator()
            : this(ValidExtensions, ValidContentTypes, new Logger("CustomScriptValidator").Instance)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the CustomScriptValidator class.
        /// </summary>
        /// <param name="extensions">A collection of valid extensions.</param>
        /// <param name="contentTypes">A collection of valid content types.</param>
        /// <param name="webLogger">Logging service </param>
        public CustomScriptValidator(IEnumerable<string> extensions, IEnumerable<string> contentTypes, IWebLogger webLogger)
            : base(extensions, contentTypes)
        {
            this._webLogger = webLogger;
        }

        /// <summary>
        /// The validate file contents using the custom validation logic.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="contentType">The file type.</param>
        /// <param name="fileStream">The file stream.</param>
        protected override void ValidateFileContents(string fileName, string contentType, Stream fileStream)
        {
            // Only the null check sits outside the try block, so a null stream raises
            // ArgumentNullException and not the ArgumentException used for every other failure.
            if (fileStream == null)
            {
                throw new ArgumentNullException(nameof(fileStream));
            }

            try
            {
                if (!fileStream.CanRead)
                {
                    throw new ArgumentException("Cannot read from javascript content.");
                }

                var success = false;
                Exception internalException = null;

                try
                {
                    // The whole stream is read into one buffer sized from Length, so the stream
                    // must be seekable; a stream that cannot seek throws here and is reported as
                    // an unsupported file.
                    var scriptBytes = new byte[fileStream.Length];
                    // Rewinds first because the base validator or the upload pipeline may already
                    // have moved the stream position.
                    fileStream.Position = 0;
                    fileStream.Read(scriptBytes, 0, (int)fileStream.Length);
                    // The decoded text is discarded; only whether reading and decoding finish
                    // without throwing decides whether the file is accepted.
                    Encoding.ASCII.GetString(scriptBytes);
                    success = true;
                }
                catch (Exception exception)
                {
                    internalException = exception;
                }

                // The flag covers every failure caught above, and the underlying exception is
                // written only to the debug log, never to the caller.
                if (!success)
                {
                    if (internalException != null)
                    {
                        this._webLogger.LogDebug("CustomScriptValidator", "Validation : The uploaded file was not in proper JS format. Error details : " + internalException?.ToString());
                    }

                    throw new ArgumentException("The JS file is not in a supported JS format.");
                }
            }
            catch (IOException)
            {
                throw new ArgumentException("The script data cannot be accessed.");
            }
        }
    }
}
