/*
 * Holds one property value attached to a work order: a required string Value, a required reference
 * to the ItemPropertyDefinition it fills in, and a reference back to the owning WorkOrder. Each
 * reference is kept as a double id property plus an entity property registered against that id, so
 * both describe one link. DefinitionName is a read-only view over Definition.Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单属性值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单属性值")]
    [DisplayMember("DefinitionId")]
    public class WorkOrderPropertyValue : DataEntity
    {
        #region Properties

        /// <summary>
        /// 值
        /// </summary>
        [Required]
        [Label("值")]
        public static readonly Property<string> ValueProperty = 
            P<WorkOrderPropertyValue>.Register(e => e.Value);
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            // Required. WorkOrderPropertyValueNotDuplicateRule compares it together with
            // DefinitionId and WorkOrderId.
            get { return GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 属性定义
        /// </summary>
        [Required]
        [Label("属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = 
            P<WorkOrderPropertyValue>.RegisterRefId(e => e.DefinitionId, ReferenceType.Strong);
        /// <summary>
        /// 属性定义Id
        /// </summary>
        public double DefinitionId
        {
            // Ids are doubles. The Definition property below is registered on this id property, so
            // assigning a definition and assigning its id both address the same link.
            get { return GetRefId<double>(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }

        /// <summary>
        /// 属性定义
        /// </summary>
        [Label("属性定义")]
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = 
            P<WorkOrderPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        /// <summary>
        /// 属性定义
        /// </summary>
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// 工单Id
        /// </summary>
        [Required]
        [Label("工单与属性值关系")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
            P<WorkOrderPropertyValue>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Weak);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            // Registered as a Weak reference, unlike the Strong reference to the definition.
            get { return GetRefId<double>(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<WorkOrderPropertyValue>.RegisterRef(e => e.WorkOrder,
                WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 属性定义名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> DefinitionNameProperty =
            P<WorkOrderPropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// 属性定义名称
        /// </summary>
        public string DefinitionName
        {
            // Getter only: RegisterView takes the value from Definition.Name. It changes when
            // DefinitionId points at another definition, not by assignment.
            get { return GetProperty(DefinitionNameProperty); }
        }

        #endregion //Properties

    }
}
