/*
 * Holds the search conditions for stock count rules (code, name, count type, warehouse, creator
 * and a creation-date range), each kept in a registered managed property rather than a plain
 * field. Reference values come in pairs: an id property, and an entity property registered against
 * that id, so both sides read and write one reference. When the query runs, Fetch passes the whole
 * criteria object to the resolved StockCountRuleController, which builds the result list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点规则查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("盘点规则查询实体")]
    public class StockCountRuleCriteria : Criteria
    {
        #region 构造方法

        /// <summary>
        /// Every new criteria starts with a range object already assigned to CreateDate, so
        /// CreateDate is non-null unless a caller later sets it to null.
        /// </summary>
        public StockCountRuleCriteria()
        {
            // Afternoon and Body are the initial settings of the range; what they select is
            // decided by DateRange and by the code that reads the criteria.
            this.CreateDate = new DateRange
            {
                DateTimePart = DateTimePart.Afternoon,
                DateRangeType = DateRangeType.Body,
            };
        }

        #endregion

        #region 属性

        /// <summary>
        /// 编码属性
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StockCountRuleCriteria>.Register(e => e.Code);
        /// <summary>
        /// 名称属性
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StockCountRuleCriteria>.Register(e => e.Name);
        /// <summary>
        /// 操作类型属性
        /// </summary>
        public StockCountType? OperationType
        {
            get
            {
                return this.GetProperty(OperationTypeProperty);
            }
            set
            {
                this.SetProperty(OperationTypeProperty, value);
            }
        }

        /// <summary>
        /// The type is a nullable enum, so null stays distinct from every StockCountType value.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<StockCountType?> OperationTypeProperty = P<StockCountRuleCriteria>.Register(e => e.OperationType);
        /// <summary>
        /// 仓库，值为OBJECTID
        /// </summary>
        public double? WarehouseId
        {
            get
            {
                // The stored id comes back untyped and is cast to double?, which matches the
                // double key type used in the registration below.
                return (double?)this.GetRefId(WarehouseIdProperty);
            }
            set
            {
                this.SetRefId(WarehouseIdProperty, value);
            }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty =
           P<StockCountRuleCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 仓库属性，不序列化到数据库，在视图上显示，属性值为运行时根据ID投影生成。
        /// </summary>
        public Warehouse Warehouse
        {
            get
            {
                return this.GetRefEntity(WarehouseProperty);
            }
            set
            {
                this.SetRefEntity(WarehouseProperty, value);
            }
        }

        /// <summary>
        /// Registered against WarehouseIdProperty, so the Warehouse entity is resolved from that id
        /// and shares one reference with WarehouseId.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<StockCountRuleCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 创建时间属性
        /// </summary>
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<StockCountRuleCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建人，值为OBJECTID
        /// </summary>
        public double? CreateById
        {
            get
            {
                // The creator id goes through the nullable-id accessor pair, which fits its
                // double? type.
                return (double?)this.GetRefNullableId(CreateByIdProperty);
            }
            set
            {
                this.SetRefNullableId(CreateByIdProperty, value);
            }
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
           P<StockCountRuleCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Normal);

        /// <summary>
        /// 创建人属性，不序列化到数据库，在视图上显示，显示模式为：#(Code)#(Name)(#(JobNumber))，属性值为运行时根据ID投影生成。
        /// </summary>
        public Employee CreateBy
        {
            get
            {
                return this.GetRefEntity(CreateByProperty);
            }
            set
            {
                this.SetRefEntity(CreateByProperty, value);
            }
        }

        /// <summary>
        /// Tied to CreateByIdProperty, so the Employee shown for the creator is resolved from that
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty =
            P<StockCountRuleCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        #endregion

        #region 方法
        /// <summary>
        /// The controller is resolved from the service container on each call and receives this
        /// object itself, so every condition set above reaches GetStockCountRules; the list it
        /// returns is handed back unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRules(this);
        }
        #endregion
    }
}
