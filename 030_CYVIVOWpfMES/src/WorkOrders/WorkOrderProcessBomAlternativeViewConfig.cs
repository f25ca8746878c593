/*
 * Configures the WPF view for work order process BOM alternatives with inline editing and an extra
 * "ReadonlyView" group. When that group is active, the view drops its commands and shows the item
 * code and name read-only. Otherwise it keeps the default commands except list save and list copy.
 * In that editable view, the item is picked through a paging lookup that displays its code.
 */
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core.Items;

using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.WorkOrders
{
    /// <summary>
    /// 工序子项替代料视图配置
    ///
    /// 说明：ReadonlyView视图为只读视图，仅展示子项物料编码、名称
    /// </summary>
    internal class WorkOrderProcessBomAlternativeViewConfig : WPFViewConfig<WorkOrderProcessBomAlternative>
    {
        public const string ReadonlyView = "ReadonlyView";

        protected override void ConfigView()
        {
            View.InlineEdit();
            View.DeclareExtendViewGroup(ReadonlyView);

            // The early return keeps the read-only group from getting the default commands and the
            // editable lookup set up below.
            if (ViewGroup == ReadonlyView)
            {
                ReadOnlyView();
                return;
            }

            View.UseDefaultCommands()
                .RemoveCommands(WPFCommandNames.ListSave, WPFCommandNames.ListCopy);
            using (View.OrderProperties())
            {
                // The lookup displays the item's Code property, so users pick by code while the
                // property holds the item itself.
                View.Property(p => p.Item).UsePagingLookUpEditor(p => p.DisplayMember = Item.CodeProperty.Name).Show().HasLabel("物料编码");
                View.Property(p => p.ItemName).Show().HasLabel("物料名称");
            }
        }

        private void ReadOnlyView()
        {
            View.ClearCommands(true);
            using (View.OrderProperties())
            {
                View.Property(p => p.ItemCode).Show().HasLabel("物料编码").Readonly();
                View.Property(p => p.ItemName).Show().HasLabel("物料名称").Readonly();
            }
        }
    }
}
