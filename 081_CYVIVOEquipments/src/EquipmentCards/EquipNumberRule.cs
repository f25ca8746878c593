/*
 * Entity for equipment code rules, mapped by EquipNumberRuleConfig and queried through
 * EquipNumberRuleCriteria. Each rule ties a type category string, an optional department and an
 * optional equipment type to a NumberRule reference. The config rejects a second rule with the
 * same category, department and type. EquipTypeName is read through the referenced EquipType.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Common.NumberRules;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Equipments.EquipTypes;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    ///  设备编码规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(EquipNumberRuleCriteria))]
    [Label("设备编码规则")]
    public partial class EquipNumberRule : DataEntity
    {

        /// <summary>
        /// 设备类别
        /// </summary>
        [Label("设备类别")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipNumberRule>.Register(e => e.TypeCategory);
        /// <summary>
        /// Free string rather than a reference, and one of the three fields that
        /// EquipNumberRuleConfig checks together for duplicates.
        /// </summary>
        public string TypeCategory 
        { 
            get { return GetProperty(TypeCategoryProperty); } 
            set { SetProperty(TypeCategoryProperty, value); } 
        }

        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<EquipNumberRule>.RegisterRefId<double>(e => e.DepartmentId);
        /// <summary>
        /// Nullable, so a rule need not name a department; the paired Department entity is
        /// registered against this id property.
        /// </summary>
        public double? DepartmentId { get { return GetRefNullableId(DepartmentIdProperty); } set { SetRefNullableId(DepartmentIdProperty, value); } }
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<EquipNumberRule>.RegisterRef(e => e.Department, DepartmentIdProperty);
        public Enterprise Department
        {
            get { return GetRefEntity(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }
       

        /// <summary>
        /// 设备类型编码
        /// </summary>
        [Label("设备类型编码")]
        public static readonly IRefIdProperty EquipTypeIdProperty = P<EquipNumberRule>.RegisterRefId<double>(e => e.EquipTypeId);
        public double? EquipTypeId { get { return GetRefNullableId(EquipTypeIdProperty); } set { SetRefNullableId(EquipTypeIdProperty, value); } }
        public static readonly RefEntityProperty<EquipType> EquipTypeProperty = P<EquipNumberRule>.RegisterRef(e => e.EquipType, EquipTypeIdProperty);
        public EquipType EquipType
        {
            get { return GetRefEntity(EquipTypeProperty); }
            set { SetRefEntity(EquipTypeProperty, value); }
        }

        
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<EquipNumberRule>.RegisterRefId<double>((e => e.NumberRuleId));
        /// <summary>
        /// Unlike the other references, this id is a plain double read through GetRefId, so it
        /// cannot be null the way DepartmentId and EquipTypeId can.
        /// </summary>
        public double NumberRuleId { get { return GetRefId(NumberRuleIdProperty); } set { SetRefId(NumberRuleIdProperty, value); } }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<EquipNumberRule>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 设备类型名称
        /// </summary>
        [Label("设备类型名称")]
        public static readonly Property<string> EquipTypeNameProperty = P<EquipNumberRule>.RegisterView<string>((e => e.EquipTypeName), (p => p.EquipType.TypeName));
        /// <summary>
        /// Read-only view property registered with the path EquipType.TypeName, so it has no setter
        /// and follows whichever EquipType is referenced.
        /// </summary>
        public string EquipTypeName
        {
            get { return GetProperty(EquipTypeNameProperty); }
        }
    }
}
