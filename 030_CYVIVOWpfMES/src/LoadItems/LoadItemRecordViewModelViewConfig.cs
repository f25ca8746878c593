/*
 * Sets up how LoadItemRecordViewModel is shown in WPF: each of seven properties gets a Chinese
 * caption and a display target, declared inside an OrderProperties scope.
 */
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.LoadItems
{
    public class LoadItemRecordViewModelViewConfig : WPFViewConfig<LoadItemRecordViewModel>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties())
            {
                View.Property(p => p.ItemCode).HasLabel("物料编码").Show(ShowInWhere.SearchControl | ShowInWhere.MainView | ShowInWhere.DetailView);
                View.Property(p => p.ItemName).HasLabel("物料名称").Show(ShowInWhere.SearchControl | ShowInWhere.MainView | ShowInWhere.DetailView);
                // Work order and label number go through ShowInList with 180 instead of the Show
                // flags the other five properties use.
                View.Property(p => p.WorkOrderNo).HasLabel("上料工单").ShowInList(180);
                View.Property(p => p.SourceCode).HasLabel("标签号").ShowInList(180);
                View.Property(p => p.SourceType).HasLabel("来源类型").Show(ShowInWhere.SearchControl | ShowInWhere.MainView | ShowInWhere.DetailView);
                View.Property(p => p.LoadQty).HasLabel("上料数量").Show(ShowInWhere.SearchControl | ShowInWhere.MainView | ShowInWhere.DetailView);
                // Qty is captioned as the remaining quantity, apart from LoadQty, which is
                // captioned as the loaded quantity.
                View.Property(p => p.Qty).HasLabel("剩余数量").Show(ShowInWhere.SearchControl | ShowInWhere.MainView | ShowInWhere.DetailView);
            }
        }
    }
}
