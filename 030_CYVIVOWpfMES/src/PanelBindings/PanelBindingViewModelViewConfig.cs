using CYVIVO.MES.PanelBindings;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.PanelBindings
{
    /// <summary>
    /// 拼板绑定采集界面：提示、扫描条码与当前拼板、工单信息
    /// </summary>
    public class PanelBindingViewModelViewConfig : WPFViewConfig<PanelBindingViewModel>
    {
        protected override void ConfigView()
        {
            View.AssignAuthorize(typeof(PanelBindingViewModel));
            View.UseCommands(typeof(CollectRestartCommand));
            View.UseDetail(6);
            using (View.OrderProperties(1))
            {
                using (View.DeclareGroup(string.Empty))
                {
                    View.Property(p => p.Tips).UseEditor("TipsEditor").ShowInDetail(0, 6, null, true);
                    View.Property(p => p.Error).UseEditor("ErrorEditor").ShowInDetail(0, 6, null, true);
                }
                using (View.DeclareGroup("扫描信息", null, false))
                {
                    View.Property(p => p.Barcode).UseEditor("BarcodeEditor").ShowInDetail(0, 4, null, true);
                    View.Property(p => p.PanelCode).ShowInDetail(null, 2).Readonly();
                }
                using (View.DeclareGroup("工单信息", null, true))
                {
                    View.Property(p => p.WorkOrder.No).HasLabel("工单号").UseEditor("WorkOrderEditor").ShowInDetail(null, 2).Readonly();
                    View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(null, 2).Readonly();
                    View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(null, 2).Readonly();
                }
            }
        }
    }

    /// <summary>
    /// 拼板绑定采集的拼板与SN条码列表
    /// </summary>
    internal class PanelAndBarcodeViewConfig : WPFViewConfig<PanelAndBarcode>
    {
        protected override void ConfigListView()
        {
            View.ClearCommands(true);
            using (View.OrderProperties())
            {
                View.Property(p => p.PanelCode).Readonly().Show(ShowInWhere.All);
                View.Property(p => p.SN).Readonly().Show(ShowInWhere.All);
                View.Property(p => p.WorkOrder.No).HasLabel("工单号").Readonly().Show(ShowInWhere.All);
                View.Property(p => p.Qty).Readonly().Show(ShowInWhere.All);
            }
        }
    }
}
