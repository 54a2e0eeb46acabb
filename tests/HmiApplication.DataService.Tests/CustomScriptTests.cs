namespace HmiApplication.DataService.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using Framework.Web.FileStore.Validation;
    using Framework.Web.Types.FileStore.Validation;
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// CustomScript/{subtype}: every action stays behind the licence check, which the licensing stand-in always refuses.
    /// </summary>
    [Collection("Service")]
    public class CustomScriptTests
    {
        /// <summary>
        /// The assertions below use Contains, so the rest of the refusal body may change without
        /// breaking them.
        /// </summary>
        private const string Refusal = "The licence subtype module 'Graphics' is not licensed.";

        private static void AssertRefused(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.Contains(Refusal, response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ListFilesIsRefusedWithoutTheModuleLicence()
        {
            AssertRefused(Send("GET", "CustomScript/Graphics"));
        }

        [Fact]
        public void GetFileIsRefusedWithoutTheModuleLicence()
        {
            AssertRefused(Send("GET", "CustomScript/Graphics/init.js", null, null));
        }

        [Fact]
        public void UploadFileIsRefusedWithoutTheModuleLicence()
        {
            var file = new ByteArrayContent(Encoding.ASCII.GetBytes("var speed = 1450;"));
            file.Headers.ContentType = new MediaTypeHeaderValue("text/javascript");

            // The upload is sent as the Operator user and is still refused, so the licence check
            // applies to signed-in users too.
            AssertRefused(SendContent("POST", "CustomScript/Graphics", new MultipartFormDataContent { { file, "file", "init.js" } }, Operator));
        }

        [Fact]
        public void DeleteIsRefusedWithoutTheModuleLicence()
        {
            AssertRefused(Send("DELETE", "CustomScript/Graphics/init.js"));
        }

        [Fact]
        public void CustomScriptValidatorPassesAJavaScriptFile()
        {
            IFileValidator validator = new CustomScriptValidator();

            // This test has no assertion: it passes when ValidateFile throws nothing.
            validator.ValidateFile("init.js", "text/javascript", new MemoryStream(Encoding.ASCII.GetBytes("var speed = 1450;")));
        }

        [Theory]
        [InlineData("init.txt", "text/javascript")]
        [InlineData("init.js", "text/plain")]
        public void CustomScriptValidatorRefusesNamesAndContentTypesOutsideItsLists(string fileName, string contentType)
        {
            IFileValidator validator = new CustomScriptValidator();

            // Each case breaks only one of the name and the content type. The other one is the
            // value the passing test uses.
            Assert.Throws<ArgumentException>(() => validator.ValidateFile(fileName, contentType, new MemoryStream(new byte[1])));
        }

        [Fact]
        public void CustomScriptValidatorRefusesMissingUnreadableAndUnseekableStreams()
        {
            IFileValidator validator = new CustomScriptValidator();
            // A disposed MemoryStream reports CanRead as false.
            var closed = new MemoryStream(new byte[1]);
            closed.Dispose();

            // Assert.Throws checks the exact type, so a null stream must give
            // ArgumentNullException and not its base ArgumentException.
            Assert.Throws<ArgumentNullException>(() => validator.ValidateFile("init.js", "text/javascript", null));
            Assert.Throws<ArgumentException>(() => validator.ValidateFile("init.js", "text/javascript", closed));
            // A GZipStream that decompresses can be read but not sought (CanSeek is false).
            Assert.Throws<ArgumentException>(() => validator.ValidateFile("init.js", "text/javascript", new GZipStream(new MemoryStream(new byte[1]), CompressionMode.Decompress)));
        }
    }
}
