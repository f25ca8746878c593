/*
 * Holds the filter values for querying outsourced material issue and return records: bill, order
 * and purchase-order numbers, material and product codes and names, batch, item state, supplier,
 * creator, creation date range and a special-query flag. Each value sits in a managed property
 * registered through P<OutSourceReturnBillCriteria>. Fetch hands the whole object to
 * OutSourceReturnBillController, resolved from the service container, which builds and runs the
 * query; this class reads none of its own values.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.OutSourceReturnBills
{
    /// <summary>
    /// 委外领退数据表查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("委外领退数据表查询实体")]
    public class OutSourceReturnBillCriteria : Criteria
    {
        /// <summary>
        /// 委外用料清单号
        /// </summary>
        [Label("委外用料清单号")]
        public static readonly Property<string> OutSourceItemBillNoProperty = P<OutSourceReturnBillCriteria>.Register(e => e.OutSourceItemBillNo);
        /// <summary>
        /// 委外用料清单号
        /// </summary>
        [Label("委外用料清单号")]
        public string OutSourceItemBillNo
        {
            // Stored as free text; whether it is matched exactly or partially is decided by the
            // controller that receives this criteria.
            get { return GetProperty<string>(OutSourceItemBillNoProperty); }
            set { SetProperty(OutSourceItemBillNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceReturnBillCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public string ItemCode
        {
            // Filters on the material code, distinct from OutItemCode below, which filters on the
            // outsourced product.
            get { return GetProperty<string>(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceReturnBillCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 委外订单号
        /// </summary>
        [Label("委外订单号")]
        public static readonly Property<string> BillFullNoProperty = P<OutSourceReturnBillCriteria>.Register(e => e.BillFullNo);
       
        /// <summary>
        /// 委外订单号
        /// </summary>
        [Label("委外订单号")]
        public string BillFullNo
        {
            // The outsourced order number, a separate field from OutSourceItemBillNo, which holds
            // the material list number.
            get { return GetProperty<string>(BillFullNoProperty); }
            set { SetProperty(BillFullNoProperty, value); }
        }

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly Property<string> PoFullNoProperty = P<OutSourceReturnBillCriteria>.Register(e => e.PoFullNo);
        
        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public string PoFullNo
        {
            // Kept as a number string rather than a reference id, so no purchase order entity is
            // loaded for it.
            get { return GetProperty<string>(PoFullNoProperty); }
            set { SetProperty(PoFullNoProperty, value); }
        }

        /// <summary>
        /// 委外产品编码
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> OutItemCodeProperty = P<OutSourceReturnBillCriteria>.Register(e => e.OutItemCode);
       
        /// <summary>
        /// 委外产品编码
        /// </summary>
        [Label("委外产品编码")]
        public string OutItemCode
        {
            get { return GetProperty<string>(OutItemCodeProperty); }
            set { SetProperty(OutItemCodeProperty, value); }
        }

        /// <summary>
        /// 委外产品名称
        /// </summary>
        [Label("委外产品名称")]
        public static readonly Property<string> OutItemNameProperty = P<OutSourceReturnBillCriteria>.Register(e => e.OutItemName);
       
        /// <summary>
        /// 委外产品名称
        /// </summary>
        [Label("委外产品名称")]
        public string OutItemName
        {
            get { return GetProperty<string>(OutItemNameProperty); }
            set { SetProperty(OutItemNameProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<OutSourceReturnBillCriteria>.Register(e => e.ProductBatch);
      
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public string ProductBatch
        {
            // Free-text batch value, passed on to the controller like the other strings.
            get { return GetProperty<string>(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 物料状态
        /// </summary>
        [Label("物料状态")]
        public static readonly Property<OutItemState?> OutItemStateProperty = P<OutSourceReturnBillCriteria>.Register(e => e.OutItemState);
   

        /// <summary>
        /// 物料状态
        /// </summary>
        [Label("物料状态")]
        public OutItemState? OutItemState
        {
            // The nullable enum lets the criteria carry "no state chosen", which a non-nullable
            // enum could not express.
            get { return GetProperty<OutItemState?>(OutItemStateProperty); }
            set { SetProperty(OutItemStateProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierKeyProperty = P<OutSourceReturnBillCriteria>.Register(e => e.SupplierKey);
    

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public string SupplierKey
        {
            // A string key rather than a reference id, so there is no navigation property to a
            // supplier entity here.
            get { return GetProperty<string>(SupplierKeyProperty); }
            set { SetProperty(SupplierKeyProperty, value); }
        }

        #region Reference Properties 引用字段属性

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<OutSourceReturnBillCriteria>.RegisterRefId(
            e => e.CreateById, ReferenceType.Normal);

        /// <summary>
        /// 创建人
        /// </summary>
        public double? CreateById
        {
            // Registered as a Normal reference and unboxed to double?, so an unset creator is null
            // rather than a forced value.
            get { return (double?)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }

        #endregion

        #region Navigation Properties 引用实体属性

        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty
            = P<OutSourceReturnBillCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 创建人
        /// </summary>
        public Employee CreateBy
        {
            // Registered over CreateByIdProperty, so this navigation and CreateById describe the
            // same creator link.
            get { return GetRefEntity<Employee>(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        #endregion

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<OutSourceReturnBillCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public DateRange CreateDate
        {
            // A DateRange carries both bounds together; how the bounds are applied to the creation
            // time is left to the controller.
            get { return GetProperty<DateRange>(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

     

        /// <summary>
        /// 是否特殊查询
        /// </summary>
        [Label("是否特殊查询")]
        public static readonly Property<bool> IsSpecialProperty = P<OutSourceReturnBillCriteria>.Register(e => e.IsSpecial);

     

        /// <summary>
        /// 是否特殊查询
        /// </summary>
        [Label("是否特殊查询")]
        public bool IsSpecial
        {
            // Nothing in this class reads the flag; its effect lives entirely in
            // GetOutSourceReturnBills.
            get { return GetProperty<bool>(IsSpecialProperty); }
            set { SetProperty(IsSpecialProperty, value); }
        }

        /// <summary>
        /// 查询委外领退数据
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved again on every call and receives this object as its sole
            // input; the list it returns goes back to the caller as is.
            return AppRuntime.Service.Resolve<OutSourceReturnBillController>().GetOutSourceReturnBills(this);
        }
    }
}
