using CYVIVO.ESop.Documents;
using CYVIVO.Wpf.ESop.Documents.Commands;

namespace CYVIVO.Wpf.ESOP.Documents
{
    public class DocumentViewConfig : WPFViewConfig<Document>
    {
        protected override void ConfigListView()
        {
            // The document list under a collection: add and edit open the form below, view opens the file.
            View.ClearCommands(true);
            View.UseCommands(typeof(AddDocumentCommand), typeof(EditDocumentCommand), typeof(DownloadCommand));
            View.Property(p => p.Process);
            View.Property(p => p.FileName);
            View.Property(p => p.FileExtesion);
            View.Property(p => p.DocumentType);
            View.Property(p => p.FilePath);
            View.Property(p => p.Md5);
        }

        protected override void ConfigDetailsView()
        {
            // The local file to upload is typed as a path; DocumentPropertyChanged fills the other fields from it.
            View.Property(p => p.Process);
            View.Property(p => p.UploadFilePath);
        }
    }
}
