/*
 * Holds one BOM detail property value: a free-text Value plus a reference to an item property
 * definition. The reference is stored as a numeric DefinitionId, and the Definition entity is
 * reached through a reference property registered against that id property.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// BOM明细属性值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("BOM明细属性值")]
    public class BaseBomDtlPropertyValue : DataEntity
    {
        //属性值
        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<BaseBomDtlPropertyValue>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

        //属性定义
        [Label("属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<BaseBomDtlPropertyValue>.RegisterRefId(getExpression: e => e.DefinitionId, referenceType: ReferenceType.Reference);
        /// <summary>
        /// The id is typed as double and read and written through GetRefId&lt;double&gt;/SetRefId,
        /// so it must match the id type of the referenced definition.
        /// </summary>
        public double DefinitionId
        {
            get { return GetRefId<double>(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        /// <summary>
        /// Registered with DefinitionIdProperty, so this entity reference is resolved through the
        /// DefinitionId stored above.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemPropertyDefinition> DefinitionProperty = P<BaseBomDtlPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public CYVIVO.Items.ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }
    }
}
