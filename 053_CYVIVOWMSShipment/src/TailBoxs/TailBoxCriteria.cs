/*
 * Query entity for tail-box processing records. It holds text filters on document numbers,
 * customer, item and specification, a creator reference, a creation date range, and a flag whose
 * label limits results to records with unpacked tail-box quantity above zero. The constructor
 * presets the date range to the current month and turns that flag on, so a fresh search is already
 * narrowed before anything is entered. When the framework runs the query, Fetch resolves
 * TailBoxController and passes this object to GetTailBoxForCriter. That method turns these fields
 * into the actual conditions.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Resources.Employees;
namespace CYVIVO.WMS.Shipment.TailBoxs
{
    /// <summary>
    /// 尾箱处理查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("尾箱处理查询实体")]
    public class TailBoxCriteria : Criteria
    {

        /// <summary>
        /// Defaults are written through the property setters, so they are ordinary property values
        /// that can be overwritten before Fetch runs.
        /// </summary>
        public TailBoxCriteria()
        {
            //创建日期默认为本月
            CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Month,
                DateRangeType = DateRangeType.Current,
            };
            // HasNotPackQty is a non-nullable bool, so this filter is always either on or off.
            // Starting it as true applies the limit named in its label unless it is switched off.
            HasNotPackQty = true;
        }

        #region 尾箱处理单号
        /// <summary>
        /// 尾箱处理单号注册属性
        /// </summary>
        [Label("尾箱处理单号")]
        public static readonly Property<string> NoProperty = P<TailBoxCriteria>.Register(e => e.No);
        /// <summary>
        /// 尾箱处理单号属性
        /// </summary>
        public string No
        {
            // Like the other string filters here, No only holds the value. How it is matched is
            // decided by the controller method that Fetch calls.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion
        #region 装箱计划单号
        /// <summary>
        /// 装箱计划单号注册属性
        /// </summary>
        [Label("装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<TailBoxCriteria>.Register(e => e.InterPackingPlanNo);
        /// <summary>
        /// 装箱计划单号属性
        /// </summary>
        public string InterPackingPlanNo
        {
            // InterPackingPlanNo and PackingRequireBillNo hold the packing plan and packing
            // requirement numbers named in their labels.
            get { return GetProperty(InterPackingPlanNoProperty); }
            set { SetProperty(InterPackingPlanNoProperty, value); }
        }
        #endregion
        #region 装箱需求单号
        /// <summary>
        /// 装箱需求单号注册属性
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> PackingRequireBillNoProperty = P<TailBoxCriteria>.Register(e => e.PackingRequireBillNo);
        /// <summary>
        /// 装箱需求单号属性
        /// </summary>
        public string PackingRequireBillNo
        {
            get { return GetProperty(PackingRequireBillNoProperty); }
            set { SetProperty(PackingRequireBillNoProperty, value); }
        }
        #endregion
        #region 客户编码
        /// <summary>
        /// 客户编码注册属性
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<TailBoxCriteria>.Register(e => e.CustomerCode);
        /// <summary>
        /// 客户编码属性
        /// </summary>
        public string CustomerCode
        {
            // Customer code and name are separate fields, so either can be entered on its own.
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }
        #endregion
        #region 客户名称
        /// <summary>
        /// 客户名称注册属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<TailBoxCriteria>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称属性
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        #endregion
        #region 物料编码
        /// <summary>
        /// 物料编码注册属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TailBoxCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码属性
        /// </summary>
        public string ItemCode
        {
            // ItemCode, ItemName and SpecificationModel cover the item side of the record.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion
        #region 物料名称
        /// <summary>
        /// 物料名称注册属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TailBoxCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称属性
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
        #region 规格型号
        /// <summary>
        /// 规格型号注册属性
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<TailBoxCriteria>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号属性
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }
        #endregion
        #region 创建人
        /// <summary>
        /// 创建人外键注册属性
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<TailBoxCriteria>.RegisterRefId<double>(e => e.CreateById);

        /// <summary>
        /// 创建人外键属性
        /// </summary>
        public double? CreateById
        {
            // The id is exposed as double? and read by casting the stored object. The CreateBy
            // reference below is registered on top of this id property, so both describe the same
            // employee.
            get { return (double?)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }

        /// <summary>
        /// 创建人注册属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<TailBoxCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 创建人属性
        /// </summary>
        public Employee CreateBy
        {
            // Resolves the creator as an Employee through CreateByIdProperty.
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        #endregion

        #region 创建时间
        /// <summary>
        /// 创建时间注册属性
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<TailBoxCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间属性
        /// </summary>
        public DateRange CreateDate
        {
            // Holds a DateRange rather than two dates, so one value carries both the period part
            // and the range type set in the constructor.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion
        #region 尾箱未装数>0
        /// <summary>
        /// 尾箱未装数>0注册属性
        /// </summary>
        [Label("尾箱未装数>0")]
        public static readonly Property<bool> HasNotPackQtyProperty = P<TailBoxCriteria>.Register(e => e.HasNotPackQty);
        /// <summary>
        /// 尾箱未装数>0属性
        /// </summary>
        public bool HasNotPackQty
        {
            // Starts as true from the constructor.
            get { return GetProperty(HasNotPackQtyProperty); }
            set { SetProperty(HasNotPackQtyProperty, value); }
        }
        #endregion

        /// <summary>
        /// Returns whatever list GetTailBoxForCriter builds from this criteria. The controller is
        /// resolved from AppRuntime.Service on each call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<TailBoxController>().GetTailBoxForCriter(this);
        }
        
    }
}
