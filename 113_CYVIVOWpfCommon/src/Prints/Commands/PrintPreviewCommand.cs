/*
 * Prints the selected entities of a list whose entity type carries a BillPrintableAttribute.
 * CanExecute creates the attribute's printable once and caches it in a field. Execute fetches the
 * templates registered for that printable. A single template is printed directly; otherwise the
 * user picks an enabled template in a dialog. ShowPrint writes the selected entities to the
 * report's data file, loads the layout into an XtraReport and shows a preview. After printing, the
 * selection is reported back to the printable.
 */
using System;
using System.Linq;
using System.Reflection;
using DevExpress.DataAccess.Sql;
using DevExpress.Xpf.Grid;
using DevExpress.LookAndFeel;
using DevExpress.XtraReports.UI;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Prints.Commands
{
    [Command(ImageName = CommandIcons.PrintData, Label = "打印", ToolTip = "打印", GroupType = 20)]
    public class PrintPreviewCommand : ListViewCommand
    {
        /// <summary>
        /// Filled lazily by CanExecute and reused by Execute and ShowPrint, so Execute relies on
        /// CanExecute having run first.
        /// </summary>
        private IBillPrintable billPrintable;
        public override bool CanExecute(ListLogicalView view)
        {

            if (!view.HasSelectedEntities)
            {
                return false;
            }
            // The attribute lookup only happens while no printable is cached, so later calls skip
            // reflection.
            if (billPrintable == null)
            {
                var printableAttr = view.EntityType.GetCustomAttribute<BillPrintableAttribute>();
                if (printableAttr != null)
                {
                    billPrintable = System.Activator.CreateInstance(printableAttr.PrintableType) as IBillPrintable;
                }
            }
            return billPrintable != null;
        }

        public override void Execute(ListLogicalView view)
        {
            var listView = AutoUI.ViewFactory.CreateListView(typeof(PrintTemplate), "ListView", null);
         
            var printTemplates = AppRuntime.Service.Resolve<PrintsController>().GetPrintTemplates(billPrintable.GetType().GetQualifiedName());
            PrintTemplate printTemplate=null;
            var datas = view.SelectedEntities.ToList();

            // With exactly one template it is printed without a state filter. ShowPrint still
            // rejects it if its state is New.
            if (printTemplates.Count ==1)
            {
                printTemplate = printTemplates.FirstOrDefault();
                ShowPrint(datas, printTemplate);
                view.Current = view.Data.OfType<Entity>().FirstOrDefault();
                return;
            }
            var enablePrints = new EntityList<PrintTemplate>();
            // Only enabled templates are offered. With none, the dialog can only be cancelled,
            // because confirming without a current row is blocked.
            enablePrints.AddRange(printTemplates.Where(p => p.State == State.Enable).ToList());
            listView.Data = enablePrints;
            var dr = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), listView.Control, w =>
            {
                w.Title = "选择打印预览模板".L10N();
                w.Closing += (o, e) =>
                {
                    // Confirming with no row chosen keeps the dialog open.
                    if (w.Result == 0 && listView.Current==null)
                    {
                        ClientRuntime.MessageService.ShowMessage("请选择一个模板".L10N());
                        e.Cancel = true;
                    }
                };
                (listView.Control as GridControl).View.MouseDoubleClick += (o, e) =>
                {
                    if (listView.Current!=null)
                    {
                        w.Close(0);
                    }
                };
            });
            printTemplate = listView.Current as PrintTemplate;
            // The chosen row is printed only after a confirmed result, and the list's current row
            // then moves back to its first entity.
            if (dr == 0 && printTemplate != null)
            {
                ShowPrint(datas, printTemplate);
                view.Current = view.Data.OfType<Entity>().FirstOrDefault();
            }
        }
   
        void ShowPrint(System.Collections.Generic.IEnumerable<Entity> datas, PrintTemplate printTemplate)
        {
            // Templates still in the New state cannot be printed.
            if (printTemplate.State == State.New)
            {
                throw new Domain.Validation.ValidationException("[{0}]打印模板已[{1}]".L10nFormat(printTemplate.FileName, State.New.ToLabel()));
            }
            var tempFile = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(printTemplate.Id);
            var report = ReportFactory.Current.GetReportByExtension(printTemplate.Type);
            report.GenerateDataFile(billPrintable, datas);

            XtraReport xtraReport = new XtraReport();
            xtraReport.LoadLayoutFromXml(tempFile);
            report.UpdateCsvDataPath(xtraReport);
            // Reports the printed entities back to the printable once the report has actually been
            // printed.
            xtraReport.AfterPrint += (o, e) => {
                billPrintable.Printed(datas);
            };

            (report as CyvivoDevReport).TaskValidation();
            xtraReport.ShowPreviewDialog(new UserLookAndFeel(ClientRuntime.Workbench));

            // ShowPreviewDialog is modal, so the SQL connection of a SqlDataSource is closed only
            // after the preview window closes.
            var sqlDataConnection = (xtraReport.DataSource as SqlDataSource)?.Connection;
            sqlDataConnection?.Close();
        }
    }
}
