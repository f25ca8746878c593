/*
 * View model pairing one item property definition with the string values entered for it on one
 * document row. The row is identified by its CLR Type and ParentId, together with ItemId.
 * Definition is resolved from DefinitionId, and DefinitionName is read through Definition.Name, so
 * it has no setter.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;


namespace CYVIVO.Items.ViewModels {
#region Entity

    /// <summary>
    /// 属性值（某个单据行，如工单、工单物料，的一个物料属性定义及其取值）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("属性值")]
    public class PropertyValueViewModel : ViewModel {

        /// <summary>
        /// 所属单据的类型
        /// </summary>
        public static readonly Property<Type> TypeProperty = P<PropertyValueViewModel>.Register(e => e.Type);
        /// <summary>
        /// Holds a System.Type, not a name, so together with ParentId it identifies the owning row
        /// across different kinds of document.
        /// </summary>
        public Type Type {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 所属单据的Id
        /// </summary>
        public static readonly Property<double> ParentIdProperty = P<PropertyValueViewModel>.Register(e => e.ParentId);
        public double ParentId {
            get { return GetProperty(ParentIdProperty); }
            set { SetProperty(ParentIdProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<PropertyValueViewModel>.Register(e => e.ItemId);
        public double ItemId {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 属性定义
        /// </summary>
        [Label("属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<PropertyValueViewModel>.RegisterRefId(e => e.DefinitionId, ReferenceType.Normal);
        public double DefinitionId {
            // Uses the generic GetRefId<double>, while the entity classes cast or convert the
            // result of plain GetRefId.
            get { return GetRefId<double>(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }

        [Label("属性定义")]
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<PropertyValueViewModel>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public ItemPropertyDefinition Definition {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Label("属性")]
        public static readonly Property<string> DefinitionNameProperty = P<PropertyValueViewModel>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// Read-only, because the value comes from the registered view path p.Definition.Name.
        /// </summary>
        public string DefinitionName {
            get { return GetProperty(DefinitionNameProperty); }
        }

        /// <summary>
        /// 取值（一个属性可有多个值）
        /// </summary>
        [Label("值")]
        public static readonly Property<List<string>> ValuesProperty = P<PropertyValueViewModel>.Register(e => e.Values);
        public List<string> Values {
            get {
                var values = GetProperty(ValuesProperty);
                // On first read, a null list is replaced by a new empty list that is stored, so
                // reading the property changes it. Callers can then add values without a null
                // check, and after null is assigned the next read replaces it again.
                if (values == null) SetProperty(ValuesProperty, values = new List<string>());
                return values;
            }
            set { SetProperty(ValuesProperty, value); }
        }
    }

#endregion Entity
}
