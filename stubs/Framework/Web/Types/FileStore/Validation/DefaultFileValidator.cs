// Stand-in for the Framework.Web library's upload validation, which isn't here.
namespace Framework.Web.Types.FileStore.Validation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Validates an uploaded file.
    /// </summary>
    public interface IFileValidator
    {
        /// <summary>
        /// Validates a file.
        /// </summary>
        /// <param name="fileName">The file's name.</param>
        /// <param name="contentType">The file's content type.</param>
        /// <param name="fileStream">The file's content.</param>
        /// <exception cref="ArgumentException">The file is not valid; the message says why.</exception>
        void ValidateFile(string fileName, string contentType, Stream fileStream);
    }

    /// <summary>
    /// Checks the file's extension and content type against lists, then its content.
    /// </summary>
    public class DefaultFileValidator : IFileValidator
    {
        private readonly List<string> _extensions;
        private readonly List<string> _contentTypes;

        /// <summary>
        /// Initializes a new instance of the DefaultFileValidator class.
        /// </summary>
        /// <param name="extensions">The valid extensions, such as ".js".</param>
        /// <param name="contentTypes">The valid content types.</param>
        public DefaultFileValidator(IEnumerable<string> extensions, IEnumerable<string> contentTypes)
        {
            _extensions = extensions.ToList();
            _contentTypes = contentTypes.ToList();
        }

        /// <inheritdoc />
        public void ValidateFile(string fileName, string contentType, Stream fileStream)
        {
            if (!_extensions.Contains(Path.GetExtension(fileName ?? string.Empty), StringComparer.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file's extension is not one of " + string.Join(", ", _extensions) + ".");
            }

            if (!_contentTypes.Contains(contentType ?? string.Empty, StringComparer.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file's content type is not one of " + string.Join(", ", _contentTypes) + ".");
            }

            ValidateFileContents(fileName, contentType, fileStream);
        }

        /// <summary>
        /// Validates the file's content; accepts any content here.
        /// </summary>
        /// <param name="fileName">The file's name.</param>
        /// <param name="contentType">The file's content type.</param>
        /// <param name="fileStream">The file's content.</param>
        protected virtual void ValidateFileContents(string fileName, string contentType, Stream fileStream)
        {
        }
    }
}
