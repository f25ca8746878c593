/*
 * Two stored entity types describe rows that sit under a DemandAssignDetail. AssignSort holds a
 * property code and name plus an OrderType. AssignWhere holds a property code and name, a target
 * type, code and value, an OperatorType and a LogicalType. Each value lives in a static Property
 * registration, and the instance accessors only pass through GetProperty and SetProperty, so the
 * registrations are what the framework sees for labels, Required checks and storage. Both types
 * tie to their parent through a double key registered as a strong reference, with an entity
 * property registered on top of that key.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using Newtonsoft.Json;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common;
using CYVIVO.APS.ProductionOrders;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
    #region 排序规则
    /// <summary>
    /// 需求分配设置表体排序规则，在需求订单按照指定的需求规则进行合并之前，对需求进行排序
    /// </summary>
    [Serializable]
     public class AssignSort : DataEntity
    {
        /// <summary>
        /// 属性编码
        /// </summary>
        [Required]
        [Label("属性")]
        public static readonly Property<string> PropertyCodeProperty = P<AssignSort>.Register(e =>　e.PropertyCode);

        /// <summary>
        /// PropertyCode and PropertyName both carry Required, so a sort row missing either one is
        /// reported by validation rather than stored blank.
        /// </summary>
        public string PropertyCode
        {
            get { return GetProperty(PropertyCodeProperty); }
            set { SetProperty(PropertyCodeProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Required]
        [Label("属性名称")]
        public static readonly Property<string> PropertyNameProperty = P<AssignSort>.Register(e =>　e.PropertyName);

        public string PropertyName
        {
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// 排序类型
        /// </summary>
        [Required]
        [Label("排序类型")]
        public static readonly Property<OrderType> OrderByTypeProperty = P<AssignSort>.Register(e =>　e.OrderByType);

        /// <summary>
        /// The OrderType is only stored on the row; nothing in this type orders any demands itself.
        /// </summary>
        public OrderType OrderByType
        {
            get { return GetProperty(OrderByTypeProperty); }
            set { SetProperty(OrderByTypeProperty, value); }
        }

        
        /// <summary>
        /// 需求分配设置表体引用
        /// </summary>
        public static readonly IRefIdProperty DemandAssignDetailIdProperty = P<AssignSort>.RegisterRefId(e => e.DemandAssignDetailId, ReferenceType.Strong);

        /// <summary>
        /// The parent key is a double. DemandAssignDetailProperty below is registered against this
        /// same id property, so setting the id and setting the entity both act on one reference.
        /// </summary>
        public double DemandAssignDetailId
        {
            get { return GetRefId(DemandAssignDetailIdProperty); }
            set { SetRefId(DemandAssignDetailIdProperty, value); }
        }

        /// <summary>
        /// 需求分配设置表体
        /// </summary>
        public static readonly RefEntityProperty<DemandAssignDetail> DemandAssignDetailProperty = P<AssignSort>.RegisterRef(e => e.DemandAssignDetail, DemandAssignDetailIdProperty);

        public DemandAssignDetail DemandAssignDetail
        {
            // Reads the parent through the reference registered on DemandAssignDetailIdProperty
            // rather than through a separate backing field.
            get { return GetRefEntity(DemandAssignDetailProperty); }
            set { SetRefEntity(DemandAssignDetailProperty, value); }
        }

    }
    #endregion

    #region 匹配条件
    /// <summary>
    /// 需求分配设置表体匹配条件，在需求订单按照指定的需求规则进行合并之前，对关键属性进行是否相同的判断
    /// </summary>
    [Serializable]
     public class AssignWhere : DataEntity
    {
        /// <summary>
        /// 属性编码
        /// </summary>
        [Required]
        [Label("属性")]
        public static readonly Property<string> PropertyCodeProperty = P<AssignWhere>.Register(e =>　e.PropertyCode);

        /// <summary>
        /// Where AssignSort stores a direction, this row names a property whose operator, target
        /// and logical connective are held in the fields below.
        /// </summary>
        public string PropertyCode
        {
            get { return GetProperty(PropertyCodeProperty); }
            set { SetProperty(PropertyCodeProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Required]
        [Label("属性名称")]
        public static readonly Property<string> PropertyNameProperty = P<AssignWhere>.Register(e =>　e.PropertyName);

        public string PropertyName
        {
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// 目标类型
        /// </summary>
        [Label("目标类型")]
        public static readonly Property<string> TargetTypeProperty = P<AssignWhere>.Register(e =>　e.TargetType);

        /// <summary>
        /// TargetType and TargetCode carry no Required attribute, so a condition may be saved with
        /// TargetValue as the only filled target field.
        /// </summary>
        public string TargetType
        {
            get { return GetProperty(TargetTypeProperty); }
            set { SetProperty(TargetTypeProperty, value); }
        }

        /// <summary>
        /// 目标编码
        /// </summary>
        [Label("目标编码")]
        public static readonly Property<string> TargetCodeProperty = P<AssignWhere>.Register(e =>　e.TargetCode);

        public string TargetCode
        {
            get { return GetProperty(TargetCodeProperty); }
            set { SetProperty(TargetCodeProperty, value); }
        }

        /// <summary>
        /// 目标值
        /// </summary>
        [Required]
        [Label("目标值")]
        public static readonly Property<string> TargetValueProperty = P<AssignWhere>.Register(e =>　e.TargetValue);

        /// <summary>
        /// TargetValue is a string whatever OperatorType is chosen; no conversion to another type
        /// happens in this class.
        /// </summary>
        public string TargetValue
        {
            get { return GetProperty(TargetValueProperty); }
            set { SetProperty(TargetValueProperty, value); }
        }

        /// <summary>
        /// 操作运算符
        /// </summary>
        [Required]
        [Label("操作运算符")]
        public static readonly Property<OperatorType> OperatorTypeProperty = P<AssignWhere>.Register(e =>　e.OperatorType);

        public OperatorType OperatorType
        {
            get { return GetProperty(OperatorTypeProperty); }
            set { SetProperty(OperatorTypeProperty, value); }
        }

        /// <summary>
        /// 逻辑运算符
        /// </summary>
        [Required]
        [Label("逻辑运算符")]
        public static readonly Property<LogicalType> LogicalTypeProperty = P<AssignWhere>.Register(e =>　e.LogicalType);

        /// <summary>
        /// LogicalType is Required as well, so every condition row carries one, including a row
        /// that is the only condition of its detail.
        /// </summary>
        public LogicalType LogicalType
        {
            get { return GetProperty(LogicalTypeProperty); }
            set { SetProperty(LogicalTypeProperty, value); }
        }

        
        /// <summary>
        /// 需求分配设置表体引用
        /// </summary>
        public static readonly IRefIdProperty DemandAssignDetailIdProperty = P<AssignWhere>.RegisterRefId(e => e.DemandAssignDetailId, ReferenceType.Strong);

        /// <summary>
        /// Same strong-reference pattern as AssignSort: the entity property below is registered on
        /// this id property, so both accessors work on one parent row.
        /// </summary>
        public double DemandAssignDetailId
        {
            get { return GetRefId(DemandAssignDetailIdProperty); }
            set { SetRefId(DemandAssignDetailIdProperty, value); }
        }

        /// <summary>
        /// 需求分配设置表体
        /// </summary>
        public static readonly RefEntityProperty<DemandAssignDetail> DemandAssignDetailProperty = P<AssignWhere>.RegisterRef(e => e.DemandAssignDetail, DemandAssignDetailIdProperty);

        public DemandAssignDetail DemandAssignDetail
        {
            get { return GetRefEntity(DemandAssignDetailProperty); }
            set { SetRefEntity(DemandAssignDetailProperty, value); }
        }

    }
    #endregion

}
