/*
 * Adds a test command to the print-task list. It opens a 400 by 200 dialog that edits a new
 * TestViewModel. When the user closes the dialog with Yes, the model is validated for saving and
 * then passed to TestController.CreateTask. A validation failure or an exception cancels the
 * close, so the dialog stays open with the entered values.
 */
using CYVIVO.Print;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using System;
using System.Windows;

namespace CYVIVO.Wpf.Print.Tests
{
    [Command(ImageName = "AddLabel", Label = "添加测试任务", ToolTip = "添加测试任务", GroupType = CommandGroupType.Add)]
    public class PrintTaskTestAddCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            var detailsView = AutoUI.ViewFactory.CreateDetailView(typeof(TestViewModel), "DetailsView", null);
            var testViewModel = new TestViewModel();
            detailsView.Data = testViewModel;
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), detailsView.Control, d => {
                d.Width = 400;
                d.Height = 200;
                // The work runs in Closing so that it can set e.Cancel; any result other than Yes
                // closes the dialog and creates nothing.
                d.Closing += (s, e) => {
                    //保存处理

                    if (d.Result == DialogResultType.Yes)
                    {
                        //业务验证
                        var broken = CYVIVO.Domain.Validation.Validator.Validate(testViewModel, CYVIVO.Domain.Validation.ValidatorActions.Save);
                        // Broken rules are shown in a message box, and the return skips task
                        // creation.
                        if (broken.Count > 0)
                        {
                            MessageBox.Show(broken.ToString(), "条件错误".L10N(), MessageBoxButton.OK);
                            e.Cancel = true;
                            return;
                        }

                        try
                        {
                            AppRuntime.Service.Resolve<CYVIVO.Print.Tests.TestController>().CreateTask(testViewModel.Name, testViewModel.Template, testViewModel.Config);
                        }
                        catch (Exception ex)
                        {
                            // The error is shown through Extenstion.Alert, and cancelling the
                            // close keeps the user's input for another try.
                            Extenstion.Alert(ex);
                            e.Cancel = true;
                        }
                        
                    }
                };
            });
        }
    }

    /// <summary>
    /// This second view config for PrintTask only attaches the test command to the list view.
    /// </summary>
    class PrintTaskTestViewConfig : WPFViewConfig<PrintTask>
    {
        protected override void ConfigListView()
        {
            View.UseCommands(typeof(PrintTaskTestAddCommand));
        }
    }
}
