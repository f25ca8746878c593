/*
 * Adds a label print template from a list view. Execute shows a modal details dialog over a new
 * PrintableViewModel, and a confirmed close runs CheckSave. CheckSave validates the entity and
 * looks up a label printable whose Name equals the entered name. It resolves the report by
 * ReportName, generates a new template and a sample data file, and opens the designer. When the
 * designer returns, the template bytes are saved as a new PrintTemplate and selected in the list.
 * Each failed check shows an error and cancels the close.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Prints.Commands {
    [Command(ImageName = CommandIcons.AddLabel, Label = "添加标签模板", ToolTip = "添加标签模板", GroupType = CommandGroupType.CRUD)]
    public class AddPrintableCommand : ListViewCommand {
        public override void Execute(ListLogicalView view) {
            PrintableViewModel entity = new PrintableViewModel();
            // Uses the default details template, and ReportName is not preset, so the report comes
            // from what the user enters.
            var uiTemplate = new DetailsUITemplate(entity.GetType());
            var ui = uiTemplate.CreateUI();
            ui.MainView.Data = entity;
            ((IDirtyAware)ui.MainView.Data).MarkSaved();
            ClientRuntime.Workbench.ShowDialog(ui,w=> {
                w.Height = 300;
                w.Title = "添加标签模板 模板管理";
                w.Width = w.MinWidth;
                w.Height = w.MinHeight * 1.2;
                w.Closing += (sender, e) => {
                    // A Result of 0 is a confirmed close and goes to CheckSave. Other results only
                    // prompt when there are unsaved edits.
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
                .GetAllPrintable();
            // Only label printables from GetAllPrintable are searched, so a bill source name is
            // not found here.
            var printable = printers.FirstOrDefault(p => p.Name == printTemplate.Name);
            if (printable == null) {
                ClientRuntime.MessageService.ShowError("不存在名称为{0}的标签打印实现类，请确认后重新选择".FormatArgs(printTemplate.Name));
                e.Cancel = true;
                return;
            }
            IReport report;
            try {
                report = ReportFactory.Current.GetReport(printTemplate.ReportName);
            }
            catch (Exception ex) {
                ClientRuntime.MessageService.ShowError(ex.Message + "{0}".L10nFormat(printTemplate.ReportName));
                e.Cancel = true;
                return;
            }

            // The full name is taken before the designer opens, and it is what the saved template
            // records as FileName.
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
                // Reloads by Id so the list holds the persisted template rather than the local
                // instance.
                template = RF.GetById<PrintTemplate>(template.Id);
                View.Data.Add(template);
                View.Current = template;
            });
        }
    }
}
