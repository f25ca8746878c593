/*
 * Submits the current security V2 view model and is enabled only while the current object is one.
 * Validation errors are shown as a plain message under the localized prompt title, and other
 * exceptions go through the exception display; neither is rethrown.
 */
using System;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Wpf.MES.Security.V2.Behaviors;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.V2.Commands
{
    [CommandAttribute(ImageName = "SettingFinish", Label = "提交", ToolTip = "提交", GroupType = CommandGroupType.AuxiliaryOperation)]
    class SubmitSecurityV2Command : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view) =>
            view.Current is SecurityV2ViewModel;

        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityV2ViewModel vm)) return;
            try
            {
                vm.Submit();
            }
            catch (ValidationException ex) { ClientRuntime.MessageService.ShowMessage(ex.Message, "操作提示".L10N()); }
            catch (Exception ex) { ClientRuntime.MessageService.ShowException(ex); }
        }
    }
}
