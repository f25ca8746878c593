/*
 * Adds a bill print template from a list view. Execute opens a modal details dialog over a new
 * PrintableViewModel, and a confirmed close runs CheckSave. CheckSave validates the input and
 * matches the entered name against the bill print sources. It then builds a new template file and
 * a sample data file through the named report and opens the report designer. When the designer
 * hands back control, the file is stored as a new PrintTemplate and becomes the list's current
 * row. Any failed check cancels the close so the user can correct the input.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Prints.Commands {
    [Command(ImageName = CommandIcons.DocumentLabel, Label = "添加单据模板", ToolTip = "添加单据模板", GroupType = CommandGroupType.CRUD)]
    public class AddBillPrintSourceCommand : ListViewCommand {
        public override void Execute(ListLogicalView view) {
            PrintableViewModel entity = new PrintableViewModel();
            // Presets the report to the CyvivoDevReport type name, which CheckSave later passes to
            // ReportFactory.GetReport.
            entity.ReportName = typeof(CyvivoDevReport).Name;
            var uiTemplate = new DetailsUITemplate(entity.GetType(),"DetailsView",null)
            {
                ViewGroup = "BillPrint"
            };
            var ui = uiTemplate.CreateUI();
            ui.MainView.Data = entity;
            ((IDirtyAware)ui.MainView.Data).MarkSaved();
            ClientRuntime.Workbench.ShowDialog(ui,w=> {
                w.MinHeight = 250;
                w.Title = "添加单据模板 模板管理";
                w.Width = w.MinWidth;
                w.Height = w.MinHeight;
                w.Closing += (sender, e) => {
                    // A Result of 0 means the dialog was confirmed. Any other result with unsaved
                    // edits asks before closing, and answering no cancels the close.
                    if (w.Result != 0 && ((IDirtyAware)ui.MainView.Data).IsDirty) {
                        if (!ClientRuntime.MessageService.AskQuestion("数据未保存，是否继续退出?".L10N(), "保存提示".L10N())) {
                            e.Cancel = true;
                        }
                    }
                    else if (w.Result == 0) {
                        CheckSave(entity, e, w.Result);
                    }
                };
            });
        }
        
        protected void CheckSave(Entity entity, CancelEventArgs e, int result) {
            var printTemplate = entity as PrintableViewModel;
            var brokenRules = Validator.Validate(printTemplate);
            if (brokenRules.Count > 0) {
                ClientRuntime.MessageService.ShowError(brokenRules.ToString().L10N());
                e.Cancel = true;
                return;
            }
            var printers = AppRuntime.Service.Resolve<PrintsController>()
                .GetAllBillPrintSource();
            // Names are compared exactly. With no match the close is cancelled and the dialog
            // stays open.
            var printable = printers.FirstOrDefault(p => p.Name == printTemplate.Name);
            if (printable == null)
            {
                ClientRuntime.MessageService.ShowError("不存在名称为{0}的标签打印实现类，请确认。".L10nFormat(printTemplate.Name));
                e.Cancel = true;
                return;
            }
            IReport report;
            try
            {
                report = ReportFactory.Current.GetReport(printTemplate.ReportName);
            }
            catch (Exception ex)
            {
                // The report name is appended to the exception message, so the user sees which
                // report could not be created.
                ClientRuntime.MessageService.ShowError(ex.Message + "{0}".L10nFormat(printTemplate.ReportName));
                e.Cancel = true;
                return;
            }

            var fileFullName = report.GetFileFullName(printTemplate.FileName);
            var newTemplateFile = report.GenerateNewTemplate(printable, printTemplate.FileName);
            report.GenerateDataFile(printable, printable.GetSimpleDatas());
            report.ShowDesigner(newTemplateFile, () =>
            {
                var template = new PrintTemplate
                {
                    FileName = fileFullName,
                    Content = System.IO.File.ReadAllBytes(newTemplateFile),
                    EntityType = printable.GetType().GetQualifiedName(),
                    State = State.New
                };
                RepositoryFactory.Save(template);
                // Reloads the saved template by its Id, so the row added to the list is the stored
                // one.
                template = RF.GetById<PrintTemplate>(template.Id);
                View.Data.Add(template);
                View.Current = template;
            });
        }
    }
}
