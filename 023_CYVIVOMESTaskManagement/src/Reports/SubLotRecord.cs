/*
 * Defines a sub-lot record and its child serial-number rows. `SubLotRecord` is a root entity with
 * nullable references to a dispatch task and an item, a lot number string, an operator id and a
 * list of `SubLotRecordSn` children. Each `SubLotRecordSn` points back to its record through a
 * parent-type reference and holds one serial number string. Two configs map the parent to
 * `TM_SUB_LOT_REC` and the child to `TM_SUB_LOT_REC_SN`, and both call `EnablePhantoms`. The child
 * config also indexes the parent-id column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 追溯子批记录：任务单下按物料批次建立的子批，记录其序列号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("追溯子批记录")]
    public class SubLotRecord : DataEntity
    {
        [Label("追溯子批号")]
        public static readonly Property<string> RetrospectNoProperty = P<SubLotRecord>.Register(e => e.RetrospectNo);
        public string RetrospectNo
        {
            get { return GetProperty(RetrospectNoProperty); }
            set { SetProperty(RetrospectNoProperty, value); }
        }

        /// <summary>
        /// The id is nullable, so a record can be saved without a task. `DispatchTaskProperty`
        /// below is registered against this id property, so the entity accessor and the id accessor
        /// work on the same reference.
        /// </summary>
        [Label("任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<SubLotRecord>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        public double? DispatchTaskId
        {
            get { return (double?)GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<SubLotRecord>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// This follows the same pairing as the task reference: `ItemProperty` is registered
        /// against this nullable id, so setting either accessor affects the other.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SubLotRecord>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<SubLotRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料批次")]
        public static readonly Property<string> ItemLotNoProperty = P<SubLotRecord>.Register(e => e.ItemLotNo);
        public string ItemLotNo
        {
            get { return GetProperty(ItemLotNoProperty); }
            set { SetProperty(ItemLotNoProperty, value); }
        }

        /// <summary>
        /// This is registered as a plain nullable double, not as a reference id, so no user entity
        /// can be navigated to from it.
        /// </summary>
        [Label("工程师")]
        public static readonly Property<double?> OperateByIdProperty = P<SubLotRecord>.Register(e => e.OperateById);
        public double? OperateById
        {
            get { return GetProperty(OperateByIdProperty); }
            set { SetProperty(OperateByIdProperty, value); }
        }

        [Label("序列号")]
        public static readonly ListProperty<EntityList<SubLotRecordSn>> SubLotRecordSnListProperty = P<SubLotRecord>.RegisterList(e => e.SubLotRecordSnList);
        /// <summary>
        /// The children are read through `GetLazyList` and are not declared as a stored column.
        /// They are reached only through this list property, which exposes only a getter.
        /// </summary>
        public EntityList<SubLotRecordSn> SubLotRecordSnList { get { return GetLazyList(SubLotRecordSnListProperty); } }
    }

    /// <summary>
    /// 追溯子批序列号
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("追溯子批序列号")]
    public class SubLotRecordSn : DataEntity
    {
        /// <summary>
        /// The reference is registered with `ReferenceType.Parent` and a non-nullable double id.
        /// Each serial row therefore belongs to exactly one `SubLotRecord`, and this is the link
        /// the parent's list is built on.
        /// </summary>
        [Label("追溯子批")]
        public static readonly IRefIdProperty SubLotRecordIdProperty = P<SubLotRecordSn>.RegisterRefId<double>(e => e.SubLotRecordId, ReferenceType.Parent);
        public double SubLotRecordId
        {
            get { return (double)GetRefId(SubLotRecordIdProperty); }
            set { SetRefId(SubLotRecordIdProperty, value); }
        }
        public static readonly RefEntityProperty<SubLotRecord> SubLotRecordProperty = P<SubLotRecordSn>.RegisterRef<SubLotRecord>(e => e.SubLotRecord, SubLotRecordIdProperty);
        public SubLotRecord SubLotRecord
        {
            get { return GetRefEntity(SubLotRecordProperty); }
            set { SetRefEntity(SubLotRecordProperty, value); }
        }

        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<SubLotRecordSn>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
    }

    class SubLotRecordConfig : EntityConfig<SubLotRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_SUB_LOT_REC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    class SubLotRecordSnConfig : EntityConfig<SubLotRecordSn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_SUB_LOT_REC_SN").MapAllProperties();
            // This indexes the parent-id column, the column that ties each serial row to its
            // sub-lot record.
            Meta.Property(SubLotRecordSn.SubLotRecordIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }
}
