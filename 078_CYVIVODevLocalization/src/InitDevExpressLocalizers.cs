/*
 * Installs custom string localizers for DevExpress controls by setting each suite's static Active
 * localizer to an instance from the project's Localizations namespace. The shared Instance exposes
 * InitDevLocalizer, which does every assignment in one pass. Because Active is static, the effect
 * is process-wide, and later string lookups by those controls go through the replacements.
 */
using DevExpress.Diagram.Core.Localization;
using DevExpress.Office.Localization;
using DevExpress.Pdf.Localization;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Charts.Localization;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Gauges.Localization;
using DevExpress.Xpf.NavBar;
using DevExpress.Xpf.Navigation;
using DevExpress.Xpf.PdfViewer;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.PropertyGrid;
using DevExpress.Xpf.Reports.UserDesigner.Localization;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Spreadsheet;
using DevExpress.XtraReports.Localization;
using CYVIVO.Dev.Localization.Localizations;

namespace CYVIVO.Dev.Localization
{
    public class InitDevExpressLocalizers
    {
        /// <summary>
        /// Eagerly created shared entry point. The class has no fields, so calling through it or
        /// through a new instance gives the same result.
        /// </summary>
        public static InitDevExpressLocalizers Instance = new InitDevExpressLocalizers();

      
        /// <summary>
        /// Each call builds new localizer objects and overwrites whichever were Active before, so
        /// calling it again simply replaces them.
        /// </summary>
        public void InitDevLocalizer()
        {
            DiagramControlLocalizer.Active = new DiagramCoreLocalizer();
            OfficeCoreLocalizer.Active = new OfficeCoreLocalizer();
            // Both sides are fully qualified because the project's class has the same name as the
            // DevExpress one. The left side is the DevExpress property, and the right side is the
            // project's replacement.
            DevExpress.Pdf.Localization.PdfCoreLocalizer.Active  = new CYVIVO.Dev.Localization.Localizations.PdfCoreLocalizer();
            BarsLocalizer.Active = new XpfBarsLocalizer();
            ChartLocalizer.Active = new XpfChartsLocalizer();
            ConditionalFormattingLocalizer.Active = new XpfConditionalFormattingLocalizer();
            DockingLocalizer.Active = new XpfDockingLocalizer();
            DocumentViewerLocalizer.Active = new XpfDocumentViewerLocalizer();
            DXMessageBoxLocalizer.Active = new XpfDXMessageBoxLocalizer();
            EditorLocalizer.Active = new XpfEditorsLocalizer();
            GridControlLocalizer.Active = new XpfGridControlLocalizer();
            GaugeLocalizer.Active = new XpfGuegesLocalizer();
            NavBarLocalizer.Active = new XpfNavBarLocalizer();
            NavigationLocalizer.Active = new XpfNavigetionLocalizer();
            PdfViewerLocalizer.Active = new XpfPdfViewerLoaclizer();
            PrintingLocalizer.Active = new XpfPrintingLocalizer();
            PropertyGridControlLocalizer.Active = new XpfPropertyGridLocalizer();
            ReportDesignerLocalizer.Active = new XpfReportDesignerLocalizer();
            RibbonLocalizer.Active = new XpfRibbonLocalizer();
            DevExpress.Xpf.RichEdit.RichEditControlLocalizer.Active = new XpfRichEditLocalizer();
            SchedulerControlLocalizer.Active = new XpfScheduleLocalizer();
            SearchPanelLocalizer.Active = new XpfSearchPanelLocalizer();
            // The right side is qualified to take the replacement from the project's Localizations
            // namespace.
            ReportLocalizer.Active  = new CYVIVO.Dev.Localization.Localizations.XtraReportLocalizer();
            SpreadsheetControlLocalizer.Active = new XpfSpreadsheetLocalizer();
            DevExpress.Xpf.Controls.WizardLocalizer.Active = new XpfWizardLocalizer();
        }

        
    }
}
