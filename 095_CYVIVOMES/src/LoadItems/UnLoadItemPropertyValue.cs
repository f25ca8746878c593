/*
 * Stores one property value recorded for an unloaded item. It is a child row owned by its
 * UnloadItem through a Parent reference. It points at an item property definition through a Normal
 * reference and keeps the value itself as a string.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 下料物料的属性值（表 WIP_PROP_VAL，鉴别值 UNLOADITEM，映射见 UnLoadItemPropertyValueConfig）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("下料属性值")]
    public class UnLoadItemPropertyValue : DataEntity
    {
        /// <summary>
        /// The Parent reference places this row inside its UnloadItem's aggregate; the id getter
        /// casts the framework's ref id to double.
        /// </summary>
        [Label("下料")]
        public static readonly IRefIdProperty UnloadItemIdProperty = P<UnLoadItemPropertyValue>.RegisterRefId(e => e.UnloadItemId, ReferenceType.Parent);
        public double UnloadItemId
        {
            get { return (double)GetRefId(UnloadItemIdProperty); }
            set { SetRefId(UnloadItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<UnloadItem> UnloadItemProperty = P<UnLoadItemPropertyValue>.RegisterRef(e => e.UnloadItem, UnloadItemIdProperty);
        public UnloadItem UnloadItem
        {
            get { return GetRefEntity(UnloadItemProperty); }
            set { SetRefEntity(UnloadItemProperty, value); }
        }

        /// <summary>
        /// A Normal reference: the definition is pointed to, not owned by this row.
        /// </summary>
        [Label("物料属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<UnLoadItemPropertyValue>.RegisterRefId(e => e.DefinitionId, ReferenceType.Normal);
        public double DefinitionId
        {
            get { return (double)GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.ItemPropertyDefinition> DefinitionProperty = P<UnLoadItemPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public CYVIVO.Items.ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// The value is kept as text whatever the definition is; this class does no conversion on
        /// it.
        /// </summary>
        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<UnLoadItemPropertyValue>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
    }
}
