/*
 * Defines the persisted filter condition: a property and its display name, a target given by code,
 * type and value, a comparison OperatorType, a LogicalType joining it to other conditions, and a
 * text display of the operator. Every field except OperatorTypeDisplay is marked Required.
 * MrpSupplyWhere derives from this class and adds a parent link. MrpWhereConfig maps this base
 * entity to table MrpWhere.
 */
using System;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Serialization;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{
    [Serializable]
    [RootEntity]
    [Label("筛选基类")]
    public class MrpWhere : DataEntity
    {

        #region Property 属性

        /// <summary>
        /// 属性
        /// </summary>
        [Label("属性")]
        [Required]
        public static readonly Property<string> PropertyProperty = P<MrpWhere>.Register(e => e.Property);
        public string Property
        {
            get { return GetProperty(PropertyProperty); }
            set { SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Label("属性名称")]
        [Required]
        public static readonly Property<string> PropertyNameProperty = P<MrpWhere>.Register(e => e.PropertyName);
        public string PropertyName
        {
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// 目标编码
        /// </summary>
        [Label("目标编码")]
        [Required]
        public static readonly Property<string> TargetCodeProperty = P<MrpWhere>.Register(e => e.TargetCode);
        public string TargetCode
        {
            get { return GetProperty(TargetCodeProperty); }
            set { SetProperty(TargetCodeProperty, value); }
        }

        /// <summary>
        /// 目标类型
        /// </summary>
        [Label("目标类型")]
        [Required]
        [MaxLength(2000)]
        public static readonly Property<string> TargetTypeProperty = P<MrpWhere>.Register(e => e.TargetType);
        /// <summary>
        /// Declared with MaxLength(2000), while both MrpWhereConfig and MrpSupplyWhereConfig size
        /// its column at 4000.
        /// </summary>
        public string TargetType
        {
            get { return GetProperty(TargetTypeProperty); }
            set { SetProperty(TargetTypeProperty, value); }
        }

        /// <summary>
        /// 目标值
        /// </summary>
        [Label("目标值")]
        [Required]
        public static readonly Property<string> TargetValueProperty = P<MrpWhere>.Register(e => e.TargetValue);
        /// <summary>
        /// Stored as a string whatever the OperatorType or TargetType, so any typed comparison has
        /// to convert it.
        /// </summary>
        public string TargetValue
        {
            get { return GetProperty(TargetValueProperty); }
            set { SetProperty(TargetValueProperty, value); }
        }

        /// <summary>
        /// 操作运算符
        /// </summary>
        [Label("操作运算符")]
        [Required]
        public static readonly Property<OperatorType> OperatorTypeProperty = P<MrpWhere>.Register(e => e.OperatorType);
        /// <summary>
        /// Its values and labels are the rows listed by
        /// MrpAssignProjectService.GetOperatorTypeLabel.
        /// </summary>
        public OperatorType OperatorType
        {
            get { return GetProperty(OperatorTypeProperty); }
            set { SetProperty(OperatorTypeProperty, value); }
        }

        /// <summary>
        /// 操作运算符显示
        /// </summary>
        [Label("操作运算符显示")]
        public static readonly Property<string> OperatorTypeDisplayProperty = P<MrpWhere>.Register(e => e.OperatorTypeDisplay);
        /// <summary>
        /// The only field here without Required, so a condition may be saved without it.
        /// </summary>
        public string OperatorTypeDisplay
        {
            get { return GetProperty(OperatorTypeDisplayProperty); }
            set { SetProperty(OperatorTypeDisplayProperty, value); }
        }

        /// <summary>
        /// 逻辑运算符
        /// </summary>
        [Label("逻辑运算符")]
        [Required]
        public static readonly Property<LogicalType> LogicalTypeProperty = P<MrpWhere>.Register(e => e.LogicalType);
        /// <summary>
        /// Its values and labels are the rows listed by
        /// MrpAssignProjectService.GetLogicalTypeLabel.
        /// </summary>
        public LogicalType LogicalType
        {
            get { return GetProperty(LogicalTypeProperty); }
            set { SetProperty(LogicalTypeProperty, value); }
        }
        #endregion
    }

    #region 自定义扩展
    class MrpWhereConfig : EntityConfig<MrpWhere>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MrpWhere").MapAllProperties();
            // Sets the column length for TargetType to 4000 in table MrpWhere.
            Meta.Property(MrpWhere.TargetTypeProperty).ColumnMeta.HasLength(4000);
            // EnableSort is set for the base table, but MrpSupplyWhereConfig does not call it for
            // its own table.
            Meta.EnableSort();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
