/*
 * Opens an input-settings dialog for the current security V2 view model and applies the chosen
 * settings when it closes with OK. It sets grid column visibility from the column metadata
 * registry, seeds default detail rows when none exist, stores the edited copy on the view model
 * and updates the input matrix. The dialog edits a clone, so cancelling changes nothing.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Grid;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.MES.Security.V2;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.MES.Security.V2.Commands
{
    [Command(ImageName = "CalendarRemove",
        Label = "录入信息",
        ToolTip = "录入信息",
        GroupType = GroupType.CrudImform)]
    class InputInfoV2Command : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityV2ViewModel vm)) return;

            if (!vm.CheckDataIsSubmit())
            {
                return;
            }

            var uiTemplate = new DetailsUITemplate(typeof(InputInfoViewModel),
                CYVIVO.MetaModel.View.ViewConfig.DetailsViewGroup, view.ModuleKey);
            var input = new InputInfoViewModel();
            // Cloning keeps the view model's own settings unchanged until OK is confirmed.
            input.Clone(vm.InputInfo);
            var content = uiTemplate.CreateUI();
            content.MainView.Data = input;
            ClientRuntime.Workbench.ShowDialog(content, w =>
            {
                w.Title = "录入信息".L10N();
                w.Height = 500;
                w.Width = 350;
                w.Closing += (s, e) =>
                {
                    // Any result other than OK closes the dialog without applying anything.
                    if (w.Result == DialogResult.OK)
                    {
                        vm.ValidationTemplateEnable(vm.WorkOrderId.Value);
                        ShowDetailViewColumns(view, input, vm);
                        CreateDetailDatas(view, input, vm);
                        vm.InputInfo = input;
                        vm.UpdateInputMatrix(input);
                    }
                };
            });
        }

        private void ShowDetailViewColumns(DetailLogicalView view, InputInfoViewModel input,
            SecurityV2ViewModel vm)
        {
            var detailView = view.ChildrenViews[0] as ListLogicalView;
            var gridControl = detailView.Control;

            // 根据元数据注册表自动控制列的显示/隐藏
            foreach (var meta in ColumnMetadataRegistry.All())
            {
                SetColumnVisible(gridControl, meta.FieldName, meta.EnabledGetter(input));
            }

            vm.Control = gridControl;
        }

        private void SetColumnVisible(CYVIVO.Wpf.Controls.PagingGridControl ctrl, string fieldName, bool visible)
        {
            var col = ctrl.Columns.FirstOrDefault(p => p.FieldName == fieldName);
            if (col != null) col.Visible = visible;
        }

        private void CreateDetailDatas(DetailLogicalView view, InputInfoViewModel input,
            SecurityV2ViewModel vm, int defaultCount = 10)
        {
            var registerInfo = AppRuntime.Service.Resolve<RegisterInfoController>()
                .GetRegisterInfos(vm.WorkOrder?.ProductId ?? 0).FirstOrDefault();

            var detailView = view.ChildrenViews.FirstOrDefault() as ListLogicalView;
            if (detailView == null) return;

            // Rows are seeded only into an empty list, ten by default, so reopening the dialog
            // after rows exist adds none.
            if (vm.WoSecurityList.IsNullOrEmpty())
            {
                // Computed once for all rows: the register info's UdiModel if it is non-empty,
                // else the product's. With no register info and no work order it is null.
                string udiModel = string.IsNullOrEmpty(registerInfo?.UdiModel)
                    ? vm.WorkOrder?.Product?.UdiModel
                    : registerInfo?.UdiModel;

                for (int i = 0; i < defaultCount; i++)
                {
                    if (detailView.CreateNewItem() is WOSecurity wo)
                    {
                        wo.CreateDate = DateTime.Now;
                        wo.UdiModel = AppRuntime.Service.Resolve<WOSecurityController>().GetUdiModelByCode(udiModel);
                        wo.ModelTypeName = udiModel;
                        wo.ProdName = vm.WorkOrder?.Product?.Name;
                        // Process and station Ids fall back to 0 when the workstation has none.
                        wo.ProcessId = vm.Workstation.ProcessId.GetValueOrDefault();
                        wo.StationId = vm.Workstation.StationId.GetValueOrDefault();
                        vm.WoSecurityList.Add(wo);
                    }
                }
            }
        }
    }
}
