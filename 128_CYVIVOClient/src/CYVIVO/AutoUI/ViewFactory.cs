/*
 * Builds logical views from view metadata produced by UITemplate for an entity type and view
 * group. Detail and list views get their behaviors attached through ViewSetup. The query view
 * always uses the query group and is returned without that step.
 */
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf;

namespace CYVIVO.AutoUI
{
    /// <summary>
    /// 按实体类型与视图组创建逻辑视图（不带工具栏与布局；界面用 UI 模板生成）
    /// </summary>
    public static partial class ViewFactory
    {
        /// <summary>明细视图</summary>
        public static DetailLogicalView CreateDetailView(Type entityType, string viewGroup = ViewConfig.DetailsViewGroup)
        {
            // An explicit null view group falls back to the detail group, just as an omitted
            // argument does.
            var view = new DetailLogicalView(UITemplate.CreateViewMeta(entityType, viewGroup ?? ViewConfig.DetailsViewGroup));
            ViewSetup.AttachBehaviors(view);
            return view;
        }

        /// <summary>列表视图</summary>
        public static ListLogicalView CreateListView(Type entityType, string viewGroup = ViewConfig.ListViewGroup)
        {
            var view = new ListLogicalView(UITemplate.CreateViewMeta(entityType, viewGroup ?? ViewConfig.ListViewGroup));
            ViewSetup.AttachBehaviors(view);
            return view;
        }

        /// <summary>查询视图</summary>
        public static QueryLogicalView CreateQueryView(Type entityType)
            => new QueryLogicalView(UITemplate.CreateViewMeta(entityType, WPFEntityViewMeta.QueryViewGroup));
    }
}
