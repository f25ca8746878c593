/*
 * A child entity holding one property value for a work-order BOM line. Each row points to its
 * parent WorkOrderBom through BomId and to the item property definition it answers through
 * DefinitionId, with the definition's name exposed as a read-only view property.
 * GetWorkOrderBomPropertyValues loads these rows by BomId, which the config indexes.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单BOM属性值
    /// </summary>
    [Serializable()]
    [ChildEntity]
    [DisplayMember("Value")]
    [Label("工单BOM属性值")]
    public class WorkOrderBomPropertyValue : DataEntity
    {
        /// <summary>
        /// 属性值
        /// </summary>
        [Required]
        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<WorkOrderBomPropertyValue>.Register(e => e.Value);
        /// <summary>
        /// Required text of the value, also the entity's display member.
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
        /// <summary>
        /// 物料属性定义ID
        /// </summary>
        [Required]
        [Label("物料属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<WorkOrderBomPropertyValue>.RegisterRefId(e => e.DefinitionId, ReferenceType.Own);
        /// <summary>
        /// Required owned reference to the definition; the id is handled as a double like the other
        /// reference ids here.
        /// </summary>
        public double DefinitionId
        {
            get { return (double)GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        /// <summary>
        /// 物料属性定义
        /// </summary>
        [Label("物料属性定义")]
        public static readonly RefEntityProperty<CYVIVO.Items.ItemPropertyDefinition> DefinitionProperty = P<WorkOrderBomPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public CYVIVO.Items.ItemPropertyDefinition Definition
        {
            get { return GetRefEntity<CYVIVO.Items.ItemPropertyDefinition>(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> DefinitionNameProperty = P<WorkOrderBomPropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// View of Definition.Name with only a getter, so it cannot be assigned, unlike ItemName on
        /// the alternative entity.
        /// </summary>
        public string DefinitionName
        {
            get { return GetProperty(DefinitionNameProperty); }
        }
        /// <summary>
        /// 工单BOM
        /// </summary>
        [Required]
        [Label("工单BOM")]
        public static readonly IRefIdProperty BomIdProperty = P<WorkOrderBomPropertyValue>.RegisterRefId(e => e.BomId, ReferenceType.Parent);
        /// <summary>
        /// Required parent reference; the controller's property-value lookup filters on this id.
        /// </summary>
        public double BomId
        {
            get { return (double)GetRefId(BomIdProperty); }
            set { SetRefId(BomIdProperty, value); }
        }
        /// <summary>
        /// 工单BOM
        /// </summary>
        [Label("工单BOM")]
        public static readonly RefEntityProperty<WorkOrderBom> BomProperty = P<WorkOrderBomPropertyValue>.RegisterRef(e => e.Bom, BomIdProperty);
        public WorkOrderBom Bom
        {
            get { return GetRefEntity<WorkOrderBom>(BomProperty); }
            set { SetRefEntity(BomProperty, value); }
        }
    }
}
