/*
 * Defines the silk work order, a WorkOrder root entity that adds its list of silk production
 * notes, scheduling fields, an assigned weight and a selection flag. Each value is a registered
 * managed property read and written through GetProperty and SetProperty. Storage comes from
 * SilkWorkOrderConfig, which maps the entity to the WO table but leaves AssignWeight and
 * IsCheckedDontMap unmapped, so those two live only on the object in memory. The note list is
 * loaded lazily on first read.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MES.SilkWorkOrders.Enum;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 草丝生产通知单-工单
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [Label("草丝生产通知单-工单")]
    public class SilkWorkOrder : WorkOrder
    {
        public SilkWorkOrder()
        {
        }

        /// <summary>
        /// 生产通知单集合
        /// </summary>
        public static readonly ListProperty<EntityList<SilkWOProdNote>> ProductNoteListProperty = P<SilkWorkOrder>.RegisterList(e => e.ProductNoteList);
        /// <summary>
        /// Read-only; GetLazyList loads the child SilkWOProdNote entities when the list is first
        /// read rather than with the work order itself.
        /// </summary>
        public EntityList<SilkWOProdNote> ProductNoteList
        {
            get { return GetLazyList(ProductNoteListProperty); }
        }

        /// <summary>
        /// 强制关闭前的工单状态（工单恢复时按它还原）
        /// </summary>
        [Label("关闭前状态")]
        public static readonly Property<CYVIVO.Core.WorkOrders.WorkOrderState?> HelpStateProperty = P<SilkWorkOrder>.Register(e => e.HelpState);
        /// <summary>
        /// Typed with the core WorkOrderState enum, named in full, not the ScheduleState enum
        /// imported from the Enum namespace.
        /// </summary>
        public CYVIVO.Core.WorkOrders.WorkOrderState? HelpState
        {
            get { return GetProperty(HelpStateProperty); }
            set { SetProperty(HelpStateProperty, value); }
        }

        /// <summary>
        /// 分配重量
        /// </summary>
        [Label("分配重量")]
        public static readonly Property<decimal> AssignWeightProperty = P<SilkWorkOrder>.Register(e => e.AssignWeight);
        /// <summary>
        /// Not persisted: SilkWorkOrderConfig excludes it from column mapping, so a value set here
        /// is not kept when the order is reloaded.
        /// </summary>
        public decimal AssignWeight
        {
            get { return GetProperty(AssignWeightProperty); }
            set { SetProperty(AssignWeightProperty, value); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        [Label("是否选中")]
        public static readonly Property<bool> IsCheckedDontMapProperty = P<SilkWorkOrder>.Register(e => e.IsCheckedDontMap);
        /// <summary>
        /// Also excluded from column mapping, so it holds only a transient check mark on the
        /// current object.
        /// </summary>
        public bool IsCheckedDontMap
        {
            get { return GetProperty(IsCheckedDontMapProperty); }
            set { this.SetProperty(IsCheckedDontMapProperty, value); }
        }

        /// <summary>
        /// 排产状态
        /// </summary>
        [Label("排产状态")]
        public static readonly Property<ScheduleState?> ScheduleStateProperty = P<SilkWorkOrder>.Register(e => e.ScheduleState);
        public ScheduleState? ScheduleState
        {
            get { return GetProperty(ScheduleStateProperty); }
            set { SetProperty(ScheduleStateProperty, value); }
        }

        /// <summary>
        /// 排产单号
        /// </summary>
        [Label("排产单号")]
        public static readonly Property<string> ScheduleNoProperty = P<SilkWorkOrder>.Register(e => e.ScheduleNo);
        public string ScheduleNo
        {
            get { return GetProperty(ScheduleNoProperty); }
            set { SetProperty(ScheduleNoProperty, value); }
        }

        /// <summary>
        /// 待产数量
        /// </summary>
        [Label("待产数量")]
        public static readonly Property<decimal?> DeliveredQtyProperty = P<SilkWorkOrder>.Register(e => e.DeliveredQty);
        /// <summary>
        /// Nullable decimal, so a missing quantity is distinct from zero and readers must handle
        /// null.
        /// </summary>
        public decimal? DeliveredQty
        {
            get { return GetProperty(DeliveredQtyProperty); }
            set { SetProperty(DeliveredQtyProperty, value); }
        }
    }
}
