/*
 * Work-quota row under a process tech order. For one production resource it records a priority,
 * the standard seconds per unit and an optional standard headcount, plus a read-only resource name
 * taken through the resource reference. ProcessTechOrderSamNotDuplicate rejects a second row for
 * the same order and resource. ProcessTechOrderSamRule rejects a Sam that is not positive.
 */
using CYVIVO;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单工艺定额
    /// </summary>
    [Serializable]
    [Label("制程工艺单工艺定额")]
    [ChildEntity()]
    public class ProcessTechOrderSam : DataEntity
    {
        #region 属性
        #region 优先级
        /// <summary>
        /// Declared range is 1 to 100 inclusive through MinValue and MaxValue. The int default of 0
        /// falls outside it, so a new row needs a priority set.
        /// </summary>
        [Label("优先级")]
        [MaxValue(100)]
        [MinValue(1)]
        public static readonly Property<int> PriorityProperty = P<ProcessTechOrderSam>.Register<int>(e => e.Priority);
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        #endregion
        #region 标准工时
        /// <summary>
        /// MinValue(0) alone admits zero, but ProcessTechOrderSamRule narrows it to strictly
        /// positive: 0 fails and 0.5 passes.
        /// </summary>
        [Label("标准工时(s/单位)")]
        [MinValue(0)]
        public static readonly Property<decimal> SamProperty = P<ProcessTechOrderSam>.Register<decimal>(e => e.Sam);
        public decimal Sam
        {
            get { return GetProperty(SamProperty); }
            set { SetProperty(SamProperty, value); }
        }
        #endregion
        #region 标配人数
        /// <summary>
        /// Nullable, so the headcount may be left blank.
        /// </summary>
        [Label("标配人数")]
        public static readonly Property<int?> StandardNumberProperty = P<ProcessTechOrderSam>.Register<int?>(e => e.StandardNumber);
        public int? StandardNumber
        {
            get { return GetProperty(StandardNumberProperty); }
            set { SetProperty(StandardNumberProperty, value); }
        }
        #endregion
        #region 资源设备
        /// <summary>
        /// Non-nullable double, so every row names a resource. The duplicate rule keys on this id
        /// together with ProcessTechOrderId.
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ProcessTechOrderSam>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.LinkedParent);
        public double WipResourceId
        {
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ProcessTechOrderSam>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// View property whose value follows WipResource.Name. It has no setter, so it changes only
        /// when the row points at a different resource.
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<ProcessTechOrderSam>.RegisterView<string>(
            e => e.WipResourceName, p => p.WipResource.Name);
        public string WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
        }
        #endregion
        #endregion
        #region 制程工艺单
        /// <summary>
        /// Parent link to the owning order, which is the other half of the uniqueness key.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<ProcessTechOrderSam>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Parent);
        public double ProcessTechOrderId
        {
            get { return (double)GetRefId(ProcessTechOrderIdProperty); }
            set { SetRefId(ProcessTechOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<ProcessTechOrderSam>.RegisterRef<ProcessTechOrder>(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }
        #endregion
    }
}
