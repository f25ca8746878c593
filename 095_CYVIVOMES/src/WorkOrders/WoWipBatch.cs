/*
 * Defines a work order in-process batch entity tied to one work order, maps it to its own table,
 * and lets a WorkOrder carry one such batch through an extension property. Callers attach a batch
 * with SetAttacWoWipBatch and read it with GetAttacWoWipBatch; both go through the single
 * AttacWoWipBatchProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单在制批次（随工单一起保存）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单在制批次")]
    public class WoWipBatch : DataEntity
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WoWipBatch>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WoWipBatch>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
    }

    /// <summary>
    /// 工单在制批次表映射
    /// </summary>
    internal class WoWipBatchConfig : EntityConfig<WoWipBatch>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }

    /// <summary>
    /// 工单上附带的在制批次（扩展属性，不映射列；工单保存时一起保存）
    /// </summary>
    [CompiledPropertyDeclarer]
    public static class WoWipBatchExt
    {
        /// <summary>
        /// Registered on WorkOrder with WoWipBatchExt as the declaring type, so the property
        /// belongs to every WorkOrder although WorkOrder itself does not declare it.
        /// </summary>
        public static readonly Property<WoWipBatch> AttacWoWipBatchProperty = P<WorkOrder>.RegisterExtension<WoWipBatch>("AttacWoWipBatch", typeof(WoWipBatchExt));

        public static WoWipBatch GetAttacWoWipBatch(this WorkOrder me)
        {
            return me.GetProperty(AttacWoWipBatchProperty);
        }

        public static void SetAttacWoWipBatch(this WorkOrder me, WoWipBatch value)
        {
            me.SetProperty(AttacWoWipBatchProperty, value);
        }
    }
}
