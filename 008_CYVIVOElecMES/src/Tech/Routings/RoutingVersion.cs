/*
 * Models a routing version: its owning routing, a version name, an optional product family
 * category, a reference counter, a default flag and an optional flow chart layout.
 * RoutingController finds versions by routing id and name, lists them by category, and adjusts
 * RefTimes with a floor of zero. All registered properties map to TECH_ROUTING_VERSION.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Routings
{
    /// <summary>
    /// 工艺路线版本：所属工艺路线、适用的产品族分类，以及被引用的次数
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("工艺路线版本")]
    public class RoutingVersion : DataEntity
    {
        [Label("工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<RoutingVersion>.RegisterRefId(e => e.RoutingId, ReferenceType.Normal);
        /// <summary>
        /// Required owning routing, held as a normal reference because both are root entities.
        /// </summary>
        public double RoutingId
        {
            get { return (double)GetRefId(RoutingIdProperty); }
            set { SetRefId(RoutingIdProperty, value); }
        }
        public static readonly RefEntityProperty<Routing> RoutingProperty = P<RoutingVersion>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing
        {
            get { return GetRefEntity(RoutingProperty); }
            set { SetRefEntity(RoutingProperty, value); }
        }

        /// <summary>
        /// Version label that RoutingController.GetRoutingVersion matches exactly, together with
        /// RoutingId.
        /// </summary>
        [Label("版本")]
        public static readonly Property<string> NameProperty = P<RoutingVersion>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 适用的产品族分类
        /// </summary>
        [Label("产品族分类")]
        public static readonly Property<double?> ProductFamilyCategoryIdProperty = P<RoutingVersion>.Register(e => e.ProductFamilyCategoryId);
        /// <summary>
        /// Plain nullable value rather than a reference, so no category entity is loaded from it.
        /// </summary>
        public double? ProductFamilyCategoryId
        {
            get { return GetProperty(ProductFamilyCategoryIdProperty); }
            set { SetProperty(ProductFamilyCategoryIdProperty, value); }
        }

        /// <summary>
        /// 被引用次数（工单等引用时加减）
        /// </summary>
        [Label("引用次数")]
        public static readonly Property<int> RefTimesProperty = P<RoutingVersion>.Register(e => e.RefTimes);
        /// <summary>
        /// UpdateVersionRefTimes adds a signed delta to this and clamps the result at zero, so that
        /// path never stores a negative count.
        /// </summary>
        public int RefTimes
        {
            get { return GetProperty(RefTimesProperty); }
            set { SetProperty(RefTimesProperty, value); }
        }

        /// <summary>
        /// 工艺流程图
        /// </summary>
        [Label("默认版本")]
        public static readonly Property<YesNo> IsDefaultProperty = P<RoutingVersion>.Register(e => e.IsDefault);
        /// <summary>
        /// YesNo value marking the default version; no rule here keeps a single default per
        /// routing.
        /// </summary>
        public YesNo IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Optional link to a RoutingLayout, read and written through the nullable id accessors, so
        /// null means no flow chart.
        /// </summary>
        [Label("工艺流程图")]
        public static readonly IRefIdProperty LayoutIdProperty = P<RoutingVersion>.RegisterRefId(e => e.LayoutId, ReferenceType.Normal);
        public double? LayoutId
        {
            get { return (double?)GetRefNullableId(LayoutIdProperty); }
            set { SetRefNullableId(LayoutIdProperty, value); }
        }
        public static readonly RefEntityProperty<RoutingLayout> LayoutProperty = P<RoutingVersion>.RegisterRef(e => e.Layout, LayoutIdProperty);
        public RoutingLayout Layout
        {
            get { return GetRefEntity(LayoutProperty); }
            set { SetRefEntity(LayoutProperty, value); }
        }
    }

    internal class RoutingVersionConfig : EntityConfig<RoutingVersion>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_ROUTING_VERSION").MapAllProperties();
        }
    }
}
