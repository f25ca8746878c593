/*
 * Holds the process-route flow chart (route card) used by one product version. Layout holds the
 * route as designed, RunLayout holds the chart used at run time, and Remark holds a note.
 * VersionIdProperty and VersionProperty pair a reference id with the WipProductVersion entity.
 * WipProductRoutingController reads this entity and reuses the existing row for a version when
 * saving. The config maps it to WIP_PRODUCT_ROUTING and widens both chart columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品工艺路线（流程卡）：在制品版本使用的工艺路线流程图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品工艺路线")]
    public class WipProductRouting : DataEntity
    {
        /// <summary>
        /// Reference id of the version. The controller looks up the route card by this value.
        /// </summary>
        [Label("在制品版本")]
        public static readonly IRefIdProperty VersionIdProperty = P<WipProductRouting>.RegisterRefId<double>(e => e.VersionId, ReferenceType.Normal);
        /// <summary>
        /// 在制品版本Id
        /// </summary>
        public double VersionId
        {
            get { return (double)GetRefId(VersionIdProperty); }
            set { SetRefId(VersionIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipProductVersion> VersionProperty = P<WipProductRouting>.RegisterRef(e => e.Version, VersionIdProperty);
        /// <summary>
        /// 在制品版本
        /// </summary>
        public WipProductVersion Version
        {
            get { return GetRefEntity(VersionProperty); }
            set { SetRefEntity(VersionProperty, value); }
        }

        /// <summary>
        /// Flow chart stored as a string. Its format is not interpreted here, and the whole string
        /// is written back on each save.
        /// </summary>
        [Label("工艺路线流程图")]
        public static readonly Property<string> LayoutProperty = P<WipProductRouting>.Register(e => e.Layout);
        /// <summary>
        /// 工艺路线流程图
        /// </summary>
        public string Layout
        {
            get { return GetProperty(LayoutProperty); }
            set { SetProperty(LayoutProperty, value); }
        }

        /// <summary>
        /// Second chart kept beside Layout. SaveProductRoutingInfo writes both charts in the same
        /// save.
        /// </summary>
        [Label("运行流程图")]
        public static readonly Property<string> RunLayoutProperty = P<WipProductRouting>.Register(e => e.RunLayout);
        /// <summary>
        /// 运行流程图
        /// </summary>
        public string RunLayout
        {
            get { return GetProperty(RunLayoutProperty); }
            set { SetProperty(RunLayoutProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WipProductRouting>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    internal class WipProductRoutingConfig : EntityConfig<WipProductRouting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT_ROUTING").MapAllProperties();
            // Both chart strings get MAX-length columns, so a large flow chart is not limited to a
            // fixed column size. These lines come after MapAllProperties, so they adjust columns
            // that have already been mapped.
            Meta.Property(WipProductRouting.LayoutProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(WipProductRouting.RunLayoutProperty).ColumnMeta.HasLength("MAX");
        }
    }
}
