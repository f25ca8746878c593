/*
 * Attaches DocumentPropertyChanged to a new Document, sets UploadFilePath to a temporary .docx and
 * saves the document. It then checks that the stored record carries the local file's name,
 * extension, Word type and hash. It also checks that AttachmentController returns the same bytes
 * for the stored path.
 */
using System.IO;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 038 的添加/编辑文档命令挂上 085 DocumentPropertyChanged：选了本地文件时文件进附件存储，文档记下文件的字段
    /// </summary>
    [Collection("DataTests")]
    public class ESopDocumentUploadTests
    {
        [Fact]
        public void Choosing_a_local_file_stores_it_and_fills_the_documents_file_fields()
        {
            PartTables.Migrate(typeof(DocumentCollection), typeof(Document));
            // The attachment root is pointed at a folder under the temp directory through
            // in-memory configuration; the old AppRuntime.Config is restored in finally so other
            // tests keep their settings.
            var oldConfig = AppRuntime.Config;
            AppRuntime.Config = new CYVIVO.Configuration.AppConfig(new ConfigurationBuilder().AddInMemoryCollection(
                new System.Collections.Generic.Dictionary<string, string> { ["path.attachment"] = Path.Combine(Path.GetTempPath(), "cyvivo-tests-attachments") }).Build());
            try
            {
                var localFile = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".docx");
                File.WriteAllText(localFile, "作业指导书");
                // The collection code reuses eight characters of the random file name to stay
                // unique.
                var collection = new DocumentCollection { Code = "E" + Path.GetFileNameWithoutExtension(localFile).Substring(0, 8), Name = "集合" };
                RF.Save(collection);
                var document = new Document { DocumentCollection = collection };
                // The handler must be attached before UploadFilePath is set, or the property
                // change happens with no listener.
                document.PropertyChanged += AppRuntime.Service.Resolve<DocumentPropertyChanged>().OnDocumentPropertyChanged;

                document.UploadFilePath = localFile;
                RF.Save(document);

                var saved = RF.GetById<Document>(document.Id);
                Assert.Equal(Path.GetFileName(localFile), saved.FileName);
                Assert.Equal(".docx", saved.FileExtesion);
                Assert.Equal(DocumentType.Word, saved.DocumentType);
                Assert.Equal(CYVIVO.Common.Utils.FileHelper.ComputeHash(new FileInfo(localFile)), saved.Md5);
                // The final check reads the stored file back by the saved path and name and
                // compares it byte for byte with the local file.
                Assert.Equal(File.ReadAllBytes(localFile), AppRuntime.Service.Resolve<AttachmentController>().FileDownload(saved.FilePath, saved.FileName));
            }
            finally
            {
                AppRuntime.Config = oldConfig;
            }
        }
    }
}
