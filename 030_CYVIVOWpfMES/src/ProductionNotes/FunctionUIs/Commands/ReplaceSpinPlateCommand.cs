/*
 * Replaces the spin plate selected in a production note through a modal detail dialog. CanExecute
 * checks the "喷丝板更换" permission on the module owning MainViewModel. Execute requires a selected
 * plate that has a die head, seeds a ReplaceSpinPlateViewModel with the old plate's code, the note
 * id and the last change date, then shows it in a dialog. The dialog's Closing handler decides by
 * result whether to stay open, clear input or submit the new encode block to the controller.
 * Dc_Loaded resizes the dialog's buttons after the dialog has loaded.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Security;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Windows.Controls;
using System.Windows;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 喷丝板更换命令
    /// </summary>
    public class ReplaceSpinPlateCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "喷丝板更换"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            // A missing view model and a missing selected plate give the same message, because no
            // plate can be chosen without the view model.
            if (uiModel == null || uiModel.SelProductSpinPlate == null)
                throw new ValidationException("请选择需要更换的喷丝板信息。".L10N());

            if (uiModel.SelProductSpinPlate.DieHead == null)
                throw new ValidationException("选择的喷丝板信息的模头为空，不能更换。".L10N());

            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel)); 

            ReplaceSpinPlateViewModel newModel = new ReplaceSpinPlateViewModel();
            newModel.OldSpinPlateCode = uiModel.SelProductSpinPlate.FixtureEncodeCode;
            newModel.ProductionNoteId = uiModel.SilkWOProdNote.ProductionNoteId;
            newModel.LastReplaceDate = uiModel.SelProductSpinPlate?.ChangeDate;
            // MarkSaved makes the seeded values count as clean, so IsDirty in the Closing handler
            // reflects only edits made inside the dialog.
            newModel.MarkSaved();
            // The detail UI is built from the module key, and the logical view's Data is set to
            // the seeded model before the dialog is shown.
            ControlResult control = new DetailsUITemplate<ReplaceSpinPlateViewModel>(module.Key).CreateUI();
            var detailView = control.MainView as DetailLogicalView;
            detailView.Data = newModel;

            ApplicationServices.ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), control.Control, v =>
            {
                v.Title = "喷丝板更换".L10N();
                v.Width = 500;
                v.Height = 300;
                // The default dialog commands are replaced by exactly two: clear first, then
                // submit.
                v.Commands.Clear();
                v.Commands.Add("清除".L10N());
                v.Commands.Add("提交".L10N());

                if (v is DialogContent dc)
                { 
                    // The button resize is attached to Loaded because the dialog's command buttons
                    // must already exist before they can be found and resized.
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }

                v.Closing += (o, e) =>
                {
                    // Result -1 asks for confirmation only when the model has unsaved edits. If
                    // the user declines, the close is cancelled and the dialog stays open.
                    if (v.Result == -1)
                    {
                        if (detailView.Data.IsDirty)
                        {
                            if (!ApplicationServices.ClientRuntime.MessageService.AskQuestion("数据未提交，是否退出？".L10N(), null))
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                    else if (v.Result == 0)
                    {
                        // Result 0 discards the entered encode block and cancels the close, so the
                        // dialog stays open for new input.
                        newModel.FixtureEncode = null;
                        e.Cancel = true;
                    }
                    else if (v.Result == 1)
                    {
                        //提交之前先判断下界面数据是否已经填写，再作处理！
                        if (newModel.FixtureEncode == null)
                        {
                            // Submitting without an encode block shows an error and keeps the
                            // dialog open.
                            ApplicationServices.ClientRuntime.MessageService.ShowError("请录入更换后的喷丝板编码块！".L10N());
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            // When the plate has a previous change date, that date is shown as
                            // yyyy-MM-dd HH:mm:ss in a confirmation. The replacement runs only if
                            // the user agrees, but the dialog still closes either way.
                            if (uiModel.SelProductSpinPlate.ChangeDate != null)
                            {
                                bool result = ApplicationServices.ClientRuntime.MessageService.AskQuestion(string.Format("上次更换喷丝板时间为{0},是否确认提交？".L10N(), uiModel.SelProductSpinPlate.ChangeDate.Value.ToString("yyyy-MM-dd HH:mm:ss")), null);
                                if (result)
                                    AppRuntime.Service.Resolve<SilkWorkOrderController>().ChangedProductSpinPlate(uiModel.SelProductSpinPlate, uiModel.SilkWOProdNote, newModel.FixtureEncode);
                            }
                            else
                                AppRuntime.Service.Resolve<SilkWorkOrderController>().ChangedProductSpinPlate(uiModel.SelProductSpinPlate, uiModel.SilkWOProdNote, newModel.FixtureEncode);

                            // The plate list is reloaded after any submit that passed the encode
                            // check, whether or not the replacement was confirmed.
                            uiModel.InitProductSpinPlates();
                        }
                    }
                };

            });
        }
        /// <summary>
        /// Sets every SimpleButton in the dialog's first XPFItemsControl to 120 by 50; items that
        /// are not SimpleButtons are skipped.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent zone = sender as DialogContent;
            XPFItemsControl control  = zone.GetLogicalChild<XPFItemsControl>();
            foreach (var item in control.Items)
            {
                SimpleButton button = item as SimpleButton;
                if (button != null)
                {
                    button.Height = 50;
                    button.Width = 120;
                }
            }
        }
    }
}
