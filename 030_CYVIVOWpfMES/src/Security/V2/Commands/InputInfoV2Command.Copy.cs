/*
 * Runs the "enter info" command on a security detail view. It first checks that the current
 * SecurityV2ViewModel can proceed. It then opens a dialog that edits a new InputInfoViewModel
 * filled by Clone from the model's InputInfo. The dialog's work runs only when it closes with OK:
 * it enables validation templates, shows or hides detail grid columns from the registry, and seeds
 * default rows. It then stores the input and rebuilds the header matrix. On any other result the
 * closing handler changes nothing on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using CYVIVO.Domain;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.Security.V2.Models;
using WIP.Resources;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.V2.Commands
{
    [CommandAttribute(ImageName = "CalendarRemove", Label = "录入信息", ToolTip = "录入信息", GroupType = CommandGroupType.AuxiliaryOperation)]
    class InputInfoV2Command : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityV2ViewModel vm)) return;
            if (!vm.CheckDataIsSubmit()) return;
            var template = new DetailsUITemplate(typeof(InputInfoViewModel), "DetailsView", view.ModuleKey);
            var input = new InputInfoViewModel();
            // Edits go into a separate instance, so vm.InputInfo is replaced only on OK.
            input.Clone(vm.InputInfo);
            var control = template.CreateUI();
            control.MainView.Data = input;
            ClientRuntime.Workbench.ShowDialog(control, w =>
            {
                w.Title = "录入信息".L10N();
                w.Height = 500;
                w.Width = 350;
                w.Closing += (s, e) =>
                {

                    // The closing handler acts only on Commons.ResultEnum.OK, which is 0.
                    if (w.Result == Commons.ResultEnum.OK)
                    {
                        // Requires WorkOrderId to have a value, because .Value throws when it is
                        // null.
                        vm.ValidationTemplateEnable(vm.WorkOrderId.Value);
                        // These steps receive input as a parameter, because vm.InputInfo is
                        // assigned only after them.
                        ShowDetailViewColumns(view, input, vm);
                        CreateDetailDatas(view, input, vm);

                        //记录录入信息
                        vm.InputInfo = input;
                        //生成头部数据"UDI^TEMP^SN^MD^PN^MAT"
                        vm.UpdateInputMatrix(input);
                    }
                };
            });
        }
        /// <summary>
        /// Shows each registered column on the first child list view's grid when the column's
        /// EnabledGetter returns true for the entered input, and hides it otherwise. It then hands
        /// the grid to the view model.
        /// </summary>
        private void ShowDetailViewColumns(DetailLogicalView view, InputInfoViewModel input, SecurityV2ViewModel vm)
        {
            // Assumes the first child view is a ListLogicalView; otherwise the as-cast yields
            // null.
            var masterView = view.ChildrenViews[0] as ListLogicalView;
            var ctrl = masterView.Control;

            foreach (var etry in ColumnMetadataRegistry.All())
            {
                SetColumnVisible(ctrl, etry.FieldName, etry.EnabledGetter(input));
            }
            vm.Control = ctrl;
        }
        private void SetColumnVisible(PagingGridControl ctrl, string fieldName, bool visible)
        {
            var col = ((GridControl)ctrl).Columns.FirstOrDefault(p => p.FieldName == fieldName);
            // Registry entries with no matching grid column are skipped.
            if (col != null) col.Visible = visible;
        }
        /// <summary>
        /// Seeds defaultCount rows, 10 by default, only when the model's list has no rows.
        /// Re-entering info on a populated list therefore adds none.
        /// </summary>
        private void CreateDetailDatas(DetailLogicalView view, InputInfoViewModel input, SecurityV2ViewModel vm, int defaultCount = 10)
        {
            //获取默认的产品注册证
            var registerInfo = AppRuntime.Service.Resolve<RegisterInfoController>().GetRegisterInfos(vm.WorkOrder?.ProductId ?? 0).FirstOrDefault();
            var detailView = view.ChildrenViews.FirstOrDefault() as ListLogicalView;
            if (detailView == null) return;
            if (vm.WoSecurityList.IsNullOrEmpty())
            {
                // The register info's UdiModel wins; if it is null or empty, the work order
                // product's UdiModel is used instead.
                var udiModel = string.IsNullOrEmpty(registerInfo?.UdiModel) ? vm.WorkOrder?.Product?.UdiModel : registerInfo?.UdiModel;
                for (int arg = 0; arg < defaultCount; arg++)
                {
                    // New items that are not WOSecurity are skipped, so fewer than defaultCount
                    // rows can be added.
                    if (detailView.CreateNewItem() is WOSecurity woSecurity)
                    {
                        woSecurity.CreateDate = DateTime.Now;
                        woSecurity.UdiModel = udiModel;
                        woSecurity.ModelTypeName = udiModel;
                        woSecurity.ProdName = vm.WorkOrder?.Product?.Name;
                        // A missing process or station id becomes 0.
                        woSecurity.ProcessId = vm.Workstation.ProcessId.GetValueOrDefault();
                        woSecurity.StationId = vm.Workstation.StationId.GetValueOrDefault();
                        vm.WoSecurityList.Add(woSecurity);
                    }
                }
            }
        }
    }
}
