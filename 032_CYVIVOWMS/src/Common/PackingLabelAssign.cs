/*
 * Defines a stored record that ties a package number to an order number, an order type, the
 * package's current state and an optional previous state. Each value lives in a statically
 * registered property and is read and written through GetProperty and SetProperty instead of a
 * backing field. The nested config class maps these properties to one table and indexes the order
 * number.
 */
namespace CYVIVO.WMS.Common
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.Packages;
    using CYVIVO.Items;
    using System.Linq.Expressions;
    using CYVIVO.MetaModel;
    using CYVIVO.WMS.Common;
    using CYVIVO;
using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;

    /// <summary>
    /// 包装分配表
    /// </summary>
    [Serializable]
    [LabelAttribute("包装分配表")]
    [DisplayMemberAttribute("PackageNo")]
    [RootEntity]
    [CriteriaQuery]
    public class PackingLabelAssign : DataEntity
    {
        /// <summary>
        /// 包装号
        /// </summary>
        [LabelAttribute("包装号")]
        [NotDuplicateAttribute]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelAssign>.Register(e => e.PackageNo);
        /// <summary>
        /// The NotDuplicate attribute sits on the registered field above, not on this wrapper,
        /// which only forwards to the base entity's property store.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// 单据号
        /// </summary>
        [LabelAttribute("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingLabelAssign>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        [LabelAttribute("订单类型")]
        public static readonly Property<string> EntityTypeProperty = P<PackingLabelAssign>.Register(e => e.EntityType);
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { this.SetProperty(EntityTypeProperty, value); }
        }
        /// <summary>
        /// 包装状态
        /// </summary>
        [LabelAttribute("包装状态")]
        public static readonly Property<PackageState> PackageStateProperty = P<PackingLabelAssign>.Register(e => e.PackageState);
        public PackageState PackageState
        {
            get { return GetProperty(PackageStateProperty); }
            set { this.SetProperty(PackageStateProperty, value); }
        }
        /// <summary>
        /// 上次包装状态
        /// </summary>
        [LabelAttribute("上次包装状态")]
        public static readonly Property<PackageState?> LastStateProperty = P<PackingLabelAssign>.Register(e => e.LastState);
        /// <summary>
        /// Unlike PackageState, this is nullable, so a record can have no previous state; nothing
        /// in this class copies the current state here when PackageState changes.
        /// </summary>
        public PackageState? LastState
        {
            get { return GetProperty(LastStateProperty); }
            set { this.SetProperty(LastStateProperty, value); }
        }

        /// <summary>
        /// Keeps the table and column mapping for this entity in ConfigMeta, apart from the
        /// property declarations.
        /// </summary>
        internal class PackingLabelAssignConfig : EntityConfig<PackingLabelAssign>
        {
            protected override void ConfigMeta()
            {
                this.Meta.MapTable("PACK_LABEL_ASSIGN").MapAllProperties();
                // The index on OrderNo is non-unique, so several package assignments may share one
                // order number.
                this.Meta.Property(PackingLabelAssign.OrderNoProperty).MapColumn().HasIndex(IndexTypeMeta.NonUnique);
                this.Meta.DisableDataSync();
                this.Meta.EnablePhantoms();
            }
        }
    }
}
