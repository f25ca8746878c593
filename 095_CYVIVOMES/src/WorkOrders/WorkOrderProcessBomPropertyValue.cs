/*
 * Defines a child data entity that holds one string value for an item property definition, owned
 * by a work-order process BOM, and maps it to a table. Each Id property is registered as the key
 * of a reference property, so the Id and its entity describe the same link. DefinitionName is a
 * read-only view that takes its value from Definition.Name. The config class maps the properties
 * to WO_PROC_BOM_PROP_VAL, enables phantoms and indexes the parent id column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Lib;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.WMS.INV;
using CYVIVO.MetaModel;


namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序BOM属性值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序BOM属性值")]
    public class WorkOrderProcessBomPropertyValue : DataEntity
    {
        #region Definition
        #region Property Definition

        /// <summary>
        /// Value的属性
        /// </summary>
        [Required]
        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<WorkOrderProcessBomPropertyValue>.Register(e => e.Value);

        /// <summary>
        /// DefinitionId的属性
        /// </summary>
        [Required]
        [Label("物料属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<WorkOrderProcessBomPropertyValue>.RegisterRefId(e => e.DefinitionId);

        /// <summary>
        /// Definition的属性
        /// </summary>
        [Label("物料属性定义")]
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<WorkOrderProcessBomPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);

        /// <summary>
        /// DefinitionName的属性
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> DefinitionNameProperty = P<WorkOrderProcessBomPropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);

        /// <summary>
        /// ProcessBomId的属性
        /// </summary>
        [Required]
        [Label("物料属性定义")]
        public static readonly IRefIdProperty ProcessBomIdProperty = P<WorkOrderProcessBomPropertyValue>.RegisterRefId(e => e.ProcessBomId, ReferenceType.Parent);

        /// <summary>
        /// ProcessBom的属性
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderProcessBom> ProcessBomProperty = P<WorkOrderProcessBomPropertyValue>.RegisterRef(e => e.ProcessBom, ProcessBomIdProperty);
        #endregion

        #region Model Define

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            // Value is marked Required, so an empty row is not expected to pass validation.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// DefinitionId
        /// </summary>
        public Double DefinitionId
        {
            // Ids are held as Double. DefinitionProperty was registered against this id property,
            // so this number and the Definition entity refer to the same item property definition.
            get { return GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }

        /// <summary>
        /// Definition
        /// </summary>
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// DefinitionName
        /// </summary>
        public string DefinitionName
        {
            // There is no setter, because RegisterView binds this property to Definition.Name.
            // Code that needs a different name must change Definition instead.
            get { return GetProperty(DefinitionNameProperty); }
        }

        /// <summary>
        /// ProcessBomId
        /// </summary>
        public Double ProcessBomId
        {
            // ProcessBomIdProperty is registered with ReferenceType.Parent, which makes this id
            // the link from the row to its owning WorkOrderProcessBom.
            get { return GetRefId(ProcessBomIdProperty); }
            set { SetRefId(ProcessBomIdProperty, value); }
        }

        /// <summary>
        /// ProcessBom
        /// </summary>
        public WorkOrderProcessBom ProcessBom
        {
            get { return GetRefEntity(ProcessBomProperty); }
            set { SetRefEntity(ProcessBomProperty, value); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// The framework picks up this metadata for the entity. The entity class itself declares no
    /// table or storage details.
    /// </summary>
    class ProcessBomPropertyValueConfig: EntityConfig<WorkOrderProcessBomPropertyValue>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity's registered properties to columns of the WO_PROC_BOM_PROP_VAL
            // table.
            Meta.MapTable("WO_PROC_BOM_PROP_VAL").MapAllProperties();
            // Phantom support is switched on here, as it is for WorkOrderRoutingLayout.
            Meta.EnablePhantoms();
            // The column that ties each row to its parent BOM gets an index, which serves lookups
            // of one BOM's property values.
            Meta.Property(WorkOrderProcessBomPropertyValue.ProcessBomIdProperty).ColumnMeta.HasIndex();
        }
    }
}
