/*
 * Holds a flow chart layout as one string property; the configuration maps it and widens that
 * column's length.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Routings
{
    /// <summary>
    /// 工艺流程图：工艺路线版本、工单等的流程图布局（表 TECH_RT_LAYOUT，各类布局以鉴别值区分）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工艺流程图")]
    public class RoutingLayout : DataEntity
    {
        /// <summary>
        /// 流程图布局内容
        /// </summary>
        [Label("流程图")]
        public static readonly Property<string> LayoutProperty = P<RoutingLayout>.Register(e => e.Layout);
        public string Layout
        {
            get { return GetProperty(LayoutProperty); }
            set { SetProperty(LayoutProperty, value); }
        }
    }

    internal class RoutingLayoutConfig : EntityConfig<RoutingLayout>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_RT_LAYOUT").MapAllProperties();
            // Layout text can be long, so this column is declared with length MAX instead of the
            // mapping's default string length.
            Meta.Property(RoutingLayout.LayoutProperty).ColumnMeta.HasLength("MAX");
            Meta.EnablePhantoms();
        }
    }
}
