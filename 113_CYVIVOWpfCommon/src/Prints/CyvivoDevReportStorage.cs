/*
 * Stores a designer's report layout in one fixed file. Reports are loaded from whatever path the
 * designer passes, but every save writes XML to the path given at construction.
 */
using System;
using DevExpress.Xpf.Reports.UserDesigner;
using DevExpress.Xpf.Reports.UserDesigner.Native;
using DevExpress.XtraReports.UI;

namespace CYVIVO.Wpf.Common.Prints
{
    public class CyvivoDevReportStorage : IReportStorage
    {
        /// <summary>
        /// Target of every save, set once in the constructor; it is never checked for null or
        /// existence.
        /// </summary>
        string FilePath;

        public CyvivoDevReportStorage(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Returns false here and in CanOpen, so the storage reports that it can neither create nor
        /// open reports.
        /// </summary>
        public bool CanCreateNew()
        {
            return false;
        }

        public bool CanOpen()
        {
            return false;
        }

        public XtraReport CreateNew()
        {
            return new XtraReport();
        }

        public XtraReport CreateNewSubreport()
        {
            return new XtraReport();
        }

        public string GetErrorMessage(Exception exception)
        {
            return ExceptionHelper.GetInnerErrorMessage(exception);
        }

        public XtraReport Load(string reportPath, IReportSerializer designerReportSerializer)
        {
            // The serializer argument is ignored; the report is read directly from reportPath.
            return DevExpress.XtraReports.UI.XtraReport.FromFile(reportPath,true);
        }

        public string Open(IReportDesignerUI designer)
        {
            return null;
        }

        public string Save(string reportID, IReportProvider reportProvider, bool saveAs, string reportTitle, IReportDesignerUI designer)
        {
            // reportID and saveAs are ignored, so Save As overwrites the same FilePath; the
            // returned path serves as the report ID.
            reportProvider.GetReport(reportTitle).SaveLayoutToXml(FilePath);
            return FilePath;
        }
    }
}
