/*
 * Defines the persisted return record for an item label: its remaining and returned quantities,
 * production batch, time, operator, item, resource, work order and workshop. The label number is
 * the display member. The mapping uses the framework's default table name with every registered
 * property mapped.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.LES.RetreatItemManage
{
    /// <summary>
    /// 退料记录：退料收货时按物料标签记录的退料数量、批次、工单与资源
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("退料记录")]
    [DisplayMember(nameof(ItemLabel))]
    public class MaterialWithdrawalRecord : DataEntity
    {
        /// <summary>标签号</summary>
        [Label("标签号")]
        public static readonly Property<string> ItemLabelProperty = P<MaterialWithdrawalRecord>.Register(e => e.ItemLabel);
        /// <summary>
        /// As the display member, this is the text shown when a record is referenced. It is a
        /// string and may be null.
        /// </summary>
        public string ItemLabel
        {
            get { return GetProperty(ItemLabelProperty); }
            set { SetProperty(ItemLabelProperty, value); }
        }

        /// <summary>剩余数量</summary>
        [Label("剩余数量")]
        public static readonly Property<decimal> RemainQtyProperty = P<MaterialWithdrawalRecord>.Register(e => e.RemainQty);
        /// <summary>
        /// Remaining and returned quantities are stored independently. For example, a label with 10
        /// remaining and 4 returned keeps both values as set, and nothing here derives one from the
        /// other.
        /// </summary>
        public decimal RemainQty
        {
            get { return GetProperty(RemainQtyProperty); }
            set { SetProperty(RemainQtyProperty, value); }
        }

        /// <summary>退料数量</summary>
        [Label("退料数量")]
        public static readonly Property<decimal> WithdrawalQtyProperty = P<MaterialWithdrawalRecord>.Register(e => e.WithdrawalQty);
        public decimal WithdrawalQty
        {
            get { return GetProperty(WithdrawalQtyProperty); }
            set { SetProperty(WithdrawalQtyProperty, value); }
        }

        /// <summary>生产批次</summary>
        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<MaterialWithdrawalRecord>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>退料时间</summary>
        [Label("退料时间")]
        public static readonly Property<DateTime> WithdrawalDateProperty = P<MaterialWithdrawalRecord>.Register(e => e.WithdrawalDate);
        /// <summary>
        /// A non-nullable DateTime, so a record saved without a time holds default(DateTime).
        /// </summary>
        public DateTime WithdrawalDate
        {
            get { return GetProperty(WithdrawalDateProperty); }
            set { SetProperty(WithdrawalDateProperty, value); }
        }

        /// <summary>退料人</summary>
        [Label("退料人")]
        public static readonly Property<double?> WithdrawalByIdProperty = P<MaterialWithdrawalRecord>.Register(e => e.WithdrawalById);
        /// <summary>
        /// Nullable user Id; the record may have no operator.
        /// </summary>
        public double? WithdrawalById
        {
            get { return GetProperty(WithdrawalByIdProperty); }
            set { SetProperty(WithdrawalByIdProperty, value); }
        }

        /// <summary>物料</summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<MaterialWithdrawalRecord>.Register(e => e.ItemId);
        /// <summary>
        /// The item Id is non-nullable, unlike the other references, so every record carries an
        /// item Id, which is 0 if never set.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>资源</summary>
        [Label("资源")]
        public static readonly Property<double?> ResourceIdProperty = P<MaterialWithdrawalRecord>.Register(e => e.ResourceId);
        /// <summary>
        /// The resource, work order and workshop are each optional and can be null independently.
        /// </summary>
        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>工单</summary>
        [Label("工单")]
        public static readonly Property<double?> WorkOrderIdProperty = P<MaterialWithdrawalRecord>.Register(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>车间</summary>
        [Label("车间")]
        public static readonly Property<double?> WorkShopIdProperty = P<MaterialWithdrawalRecord>.Register(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetProperty(WorkShopIdProperty); }
            set { SetProperty(WorkShopIdProperty, value); }
        }
    }

    /// <summary>
    /// 退料记录映射到表
    /// </summary>
    internal class MaterialWithdrawalRecordConfig : EntityConfig<MaterialWithdrawalRecord>
    {
        /// <summary>
        /// Calls MapTable with no name, unlike the preparation configs, and does not enable
        /// phantoms.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
