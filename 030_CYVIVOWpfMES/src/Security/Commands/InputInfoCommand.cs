/*
 * Opens a dialog where the operator picks which codes are entered for the current work order, and
 * applies the choice only when the dialog closes with OK. The dialog edits a copy of the view
 * model's input settings. On OK the command switches the detail grid's columns to match, seeds
 * blank detail rows if the list is empty, stores the copy on the view model, clears the scan
 * dictionary and rebuilds the header data. Nothing opens when the view model reports that its data
 * may not proceed.
 */
using CYVIVO.Wpf.Controls;
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.Securitys;
using CYVIVO.View.Workbench;
using DevExpress.Xpf.Grid;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.MES.RegisterInfos;
using Commons = WIP.Resources.Commons;
using CYVIVO.Packages;
using CYVIVO.MES.WOSecuritys;
using System.Windows;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [CommandAttribute(ImageName = "CalendarRemove", Label = "录入信息", ToolTip = "录入信息", GroupType = CommandGroupType.AuxiliaryOperation)]
    class InputInfoCommand : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            var vm = view.Current as SecurityViewModel;
            // CheckDataIsSubmit decides whether the dialog may open at all; when it returns false
            // the command does nothing further.
            if (!vm.CheckDataIsSubmit()) return;
            var template = new DetailsUITemplate(typeof(InputInfoViewModel), "DetailsView", view.ModuleKey);
            var input = new InputInfoViewModel();
            // The dialog edits a clone, so cancelling leaves vm.InputInfo untouched.
            input.Clone(vm.InputInfo);
            var control = template.CreateUI();
            control.MainView.Data = input;
            ClientRuntime.Workbench.ShowDialog(control, w =>
            {
                w.Title = "录入信息".L10N();
                w.Height = 500;
                w.Width = 350;
                // All changes run inside Closing, and any result other than OK skips them.
                w.Closing += (s, e) =>
                {

                    if (w.Result == Commons.ResultEnum.OK)
                    {
                        vm.ValidationTemplateEnable(vm.WorkOrderId.Value);
                        ShowDetailViewColumns(view, input, vm);
                        CreateDetailDatas(view, input, vm);

                        //记录录入信息
                        vm.InputInfo = input;
                        vm.ScanDict?.Clear();
                        //生成头部数据"UDI^TEMP^SN^MD^PN^MAT"
                        vm.UpdateInputMatrix(input, true);
                    }
                };
            });
        }

        /// <summary>
        /// Maps each input flag to one column of the first child list view's grid, then stores that
        /// grid on the view model.
        /// </summary>
        public void ShowDetailViewColumns(DetailLogicalView view, InputInfoViewModel input, SecurityViewModel vm)
        {
            var masterView = view.ChildrenViews[0] as ListLogicalView;
            var ctrl = masterView.Control;

            //计算录入信息是否开启
            //主机号
            SetColumnVisible(ctrl, "HostCodeStr", input.MainNo);
            //血制品追溯条码
            SetColumnVisible(ctrl, "SecurityCode", input.SecurityCode);
            //助记码1
            SetColumnVisible(ctrl, "HandleCodeStr", input.Handler1);
            //助记码2
            SetColumnVisible(ctrl, "HandleCodeStrB", input.Handler2);
            //隐码
            SetColumnVisible(ctrl, "HideCode", input.InnerCode);
            //关联码1
            SetColumnVisible(ctrl, "UnionCodeA", input.RelationCode1);
            //关联码2
            SetColumnVisible(ctrl, "UnionCodeB", input.RelationCode2);
            //关联码3
            SetColumnVisible(ctrl, "UnionCodeC", input.RelationCode3);
            //配件序列号
            SetColumnVisible(ctrl, "AccessoriesSn", input.AdditionalAccessories);
            vm.Control = ctrl;
        }
        /// <summary>
        /// A field name with no matching column is skipped, so a grid lacking one of the listed
        /// fields stays as it is.
        /// </summary>
        private void SetColumnVisible(PagingGridControl ctrl, string fieldName, bool visible)
        {
            var col = ctrl.Columns.FirstOrDefault(p => p.FieldName == fieldName);
            if (col != null) col.Visible = visible;
        }
        /// <summary>
        /// Seeds defaultCount blank records (ten by default) only when the view model's list is
        /// empty; an existing list is left alone.
        /// </summary>
        public void CreateDetailDatas(DetailLogicalView view, InputInfoViewModel input, SecurityViewModel vm, int defaultCount = 10)
        {
            //获取默认的产品注册证
            var registerInfo = AppRuntime.Service.Resolve<RegisterInfoController>().GetRegisterInfos(vm.WorkOrder?.ProductId ?? 0).FirstOrDefault();
            var detailView = view.ChildrenViews.FirstOrDefault() as ListLogicalView;
            if (detailView == null) return;
            if (vm.WoSecurityList.IsNullOrEmpty())
            {
                for (int arg = 0; arg < defaultCount; arg++)
                {
                    if (detailView.CreateNewItem() is WOSecurity woSecurity)
                    {
                        woSecurity.CreateDate = DateTime.Now;
                        // The model code comes from the register info when its UdiModel is
                        // non-empty, otherwise from the product. For example, an empty register
                        // value and a product value of M1 give M1 here and in ModelTypeName.
                        woSecurity.UdiModel = AppRuntime.Service.Resolve<WOSecurityController>().GetUdiModelByCode(string.IsNullOrEmpty(registerInfo?.UdiModel) ? vm.WorkOrder?.Product?.UdiModel : registerInfo?.UdiModel);
                        woSecurity.ModelTypeName = string.IsNullOrEmpty(registerInfo?.UdiModel) ? vm.WorkOrder?.Product?.UdiModel : registerInfo?.UdiModel;
                        // A missing process or station Id becomes 0.
                        woSecurity.ProcessId = vm.Workstation.ProcessId.GetValueOrDefault();
                        woSecurity.StationId = vm.Workstation.StationId.GetValueOrDefault();
                        vm.WoSecurityList.Add(woSecurity);
                    }
                }
            }
        }
    }
}
