/*
 * Reopens a stored print template in its report designer. The template is downloaded to a
 * temporary file, and the report is chosen by the template's Type. A sample data file is built
 * from the entity type recorded on the template. Saving in the designer writes the edited file
 * back into the template's Content.
 */
using System;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Prints.Commands {
    [Command(ImageName = CommandIcons.Design, Label = "设计", ToolTip = "设计", GroupType = CommandGroupType.CRUD)]
    public class DesignerCommand : ListViewCommand {
        public override bool CanExecute(ListLogicalView view) {
            return view.Current != null && view.Current is PrintTemplate;
        }

        public override void Execute(ListLogicalView view) {
            var template = view.Current as PrintTemplate;
            // Enabled templates are locked, so only templates in another state can be edited.
            if (template.State == State.Enable)
            {
                throw new ValidationException("状态[{0}]才可编辑".L10nFormat(State.New.ToLabel()));
            }
            var tempFile = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);
            var report = ReportFactory.Current.GetReportByExtension(template.Type);
            if (!GenerateDataFile(report, template)) {
                throw new ValidationException("找不到模板定义的实体类型".L10N());
            }
            // The callback runs when the designer hands back control, and it saves the same
            // template entity with the new file bytes.
            report.ShowDesigner(tempFile, () => {
                template.Content =System.IO.File.ReadAllBytes(tempFile);
                RepositoryFactory.Save(template);
            });
        }

        /// <summary>
        /// Returns false when EntityType is blank or Type.GetType cannot resolve it, so Execute
        /// reports that the entity type is missing. Otherwise it creates an instance with the
        /// parameterless constructor.
        /// </summary>
        bool GenerateDataFile(IReport report, PrintTemplate template) {
            try {
                if (string.IsNullOrWhiteSpace(template.EntityType) ) {
                    return false;
                }
                var entityType = Type.GetType(template.EntityType);
                if (entityType == null) {
                    return false;
                }
                var printable = Activator.CreateInstance(entityType);
                if (printable == null) {
                    return false;
                }

                // A type that implements both interfaces gets its data file generated twice, label
                // data first and bill data second.
                if (printable is ILabelPrintable)
                {
                    var labelPrintable = printable as ILabelPrintable;
                    report.GenerateDataFile(labelPrintable, labelPrintable.GetSimpleDatas());
                }

                if (printable is IBillPrintable)
                {
                    var billPrintable = printable as IBillPrintable;
                    report.GenerateDataFile(billPrintable, billPrintable.GetSimpleDatas());
                }
            }
            catch (Exception ex) {
                ex.Alert();
            }

            return true;
        }
    }
}
