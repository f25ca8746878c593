/*
 * Holds the search fields for critical-component trace detail records as properties registered
 * with the framework's property system. Fetch passes the whole object to
 * CriticalComponentTraceDetailController.GetPager, which turns each field that is set into a
 * filter and returns one page of results. A field left empty or null adds no filter.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Processes;
using CYVIVO.Services;
using System;

namespace CYVIVO.Items.ProductModels
{
    /// <summary>
    /// 关重件追溯明细查询
    /// </summary>
    [Serializable]
    [Label("关重件追溯明细查询")]
    [QueryEntity]
    public class CriticalComponentTraceDetailCriteria : Criteria
    {
        /// <summary>
        /// A new DateRange is created instead of leaving it null, so new criteria have no date
        /// bounds until BeginValue or EndValue is set.
        /// </summary>
        public CriticalComponentTraceDetailCriteria()
        {
            this.BindDateRange = new DateRange();
        }

        /// <summary>
        /// GetPager matches this as a substring of the record's product SN.
        /// </summary>
        [Label("产品SN")]
        public static readonly Property<string> ProductSnProperty = P<CriticalComponentTraceDetailCriteria>.Register(e => e.ProductSn);
        public string ProductSn {
            get
            {
                return GetProperty(ProductSnProperty);
            }
            set
            {
                SetProperty(ProductSnProperty, value);
            }
        }

        /// <summary>
        /// GetPager matches this as a substring of the record's component SN.
        /// </summary>
        [Label("关重件SN")]
        public static readonly Property<string> ComponentSnProperty = P<CriticalComponentTraceDetailCriteria>.Register(e => e.ComponentSn);
        public string ComponentSn {
            get
            {
                return GetProperty(ComponentSnProperty);
            }
            set
            {
                SetProperty(ComponentSnProperty, value);
            }
        }

        /// <summary>
        /// The id property and the entity property are registered as a pair, so WorkOrderId and
        /// WorkOrder share one stored id. GetPager filters on the id with equality.
        /// </summary>
        [Label("生产订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<CriticalComponentTraceDetailCriteria>.RegisterRefId(e => e.WorkOrderId);
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<CriticalComponentTraceDetailCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public WorkOrder WorkOrder {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// GetPager compares this text exactly with the component type's Code, not with its name or
        /// id.
        /// </summary>
        [Label("关重件类型")]
        public static readonly Property<string> ComponentTypeProperty = P<CriticalComponentTraceDetailCriteria>.Register(e => e.ComponentType);
        public string ComponentType
        {
            get
            {
                return GetProperty(ComponentTypeProperty);
            }
            set
            {
                SetProperty(ComponentTypeProperty, value);
            }
        }

        /// <summary>
        /// GetPager applies this range to the record's CreateDate, including both ends.
        /// </summary>
        [Label("绑定时间")]
        public static readonly Property<DateRange> BindDateRangeProperty = P<CriticalComponentTraceDetailCriteria>.Register(e => e.BindDateRange);
        public DateRange BindDateRange
        {
            get
            {
                return GetProperty(BindDateRangeProperty);
            }
            set
            {
                SetProperty(BindDateRangeProperty, value);
            }
        }

        /// <summary>
        /// BindProcessId and BindProcess share one stored id in the same way as the work order
        /// pair, and GetPager filters on the id with equality.
        /// </summary>
        [Label("绑定工序")]
        public static readonly IRefIdProperty BindProcessIdProperty = P<CriticalComponentTraceDetailCriteria>.RegisterRefId(e => e.BindProcessId);
        public static readonly RefEntityProperty<ProcessExt> BindProcessProperty = P<CriticalComponentTraceDetailCriteria>.RegisterRef(e => e.BindProcess, BindProcessIdProperty);
        public double? BindProcessId
        {
            get { return (double?)GetRefNullableId(BindProcessIdProperty); }
            set { SetRefNullableId(BindProcessIdProperty, value); }
        }
        public ProcessExt BindProcess {
            get { return GetRefEntity(BindProcessProperty); }
            set { SetRefEntity(BindProcessProperty, value); }
        }

        /// <summary>
        /// GetPager matches this as a substring of the creator's name.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<CriticalComponentTraceDetailCriteria>.Register(e => e.CreateByName);
        public string CreateByName
        {
            get
            {
                return GetProperty(CreateByNameProperty);
            }
            set
            {
                SetProperty(CreateByNameProperty, value);
            }
        }

        /// <summary>
        /// The framework calls this to run the query, which hands this object to the controller's
        /// GetPager.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CriticalComponentTraceDetailController>().GetPager(this);
        }
    }
}
