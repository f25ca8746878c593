/*
 * Defines a calibration-device child entity that holds a code, a name and a parent reference to a
 * work order. Each value is stored through a registered static property descriptor and read or
 * written through the base class's GetProperty/SetProperty, GetRefId/SetRefId and
 * GetRefEntity/SetRefEntity helpers, so the public properties have no fields of their own. The
 * work-order id is registered as a Parent reference, and the WorkOrder entity property is
 * registered against that id property, which ties the two together.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 校准设备
    /// </summary>
    [Serializable]
    [ChildEntity, Label("校准设备")]
    public class CalibrateModel : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CalibrateModel>.Register(e => e.Code);
        
        /// <summary>
        /// 编码
        /// </summary>
        /// <value>The code.</value>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CalibrateModel>.Register(e => e.Name);
        
        /// <summary>
        /// 名称
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<CalibrateModel>.RegisterRefId<double>(e => e.WorkOrderId, CYVIVO.Domain.ReferenceType.Parent);
        
        /// <summary>
        /// 工单Id
        /// </summary>
        /// <value>The 工单主体.WidWorkOrder_Id.</value>
        public double WorkOrderId
        {
            // The id is registered as double, so the untyped ref id is cast back to double here.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<CalibrateModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        
        /// <summary>
        /// 工单
        /// </summary>
        /// <value>The 工单.</value>
        public WorkOrder WorkOrder
        {
            // Resolves the work order through WorkOrderProperty, which is registered against
            // WorkOrderIdProperty.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
    }
}
