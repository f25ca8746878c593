/*
 * Defines a read-only-style planning row for one process tech order, which the entity config below
 * fills from a query over the order table joined to its item. Each value is held through a static
 * registered property plus an instance wrapper that calls GetProperty/SetProperty, so no backing
 * fields exist. Links to other records come in pairs. An id property holds the key that the query
 * selects, and a reference property is registered against that id to reach the linked entity. Most
 * columns copy the order row, while the item code, name and specification come from the joined
 * item.
 */
using System;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// Entity&lt;double&gt; makes Id a double, and the config fills it from the order's own Id, so
    /// each view row shares its key with one process tech order.
    /// </summary>
    [Serializable]
	[RootEntity]
	public class ProcessTechOrderViewModel : Entity<double>
	{		
		/// <summary>
		/// The lambda passed to Register names the instance property that the static descriptor
		/// belongs to. Getters and setters must pass this same descriptor, or they would read and
		/// write another property's slot.
		/// </summary>
		public static readonly Property<string> CodeProperty = P<ProcessTechOrderViewModel>.Register(e => e.Code);
		/// <summary>
		/// 编号
		/// </summary>		
		public string Code 
		{ 
			get 
			{
				// Reads go through the managed property store rather than a field, so the value is
				// whatever the mapped view column supplied.
				return GetProperty(CodeProperty); 
			}
			set { SetProperty(CodeProperty, value); } 
		}
		
		public static readonly Property<decimal> QtyProperty = P<ProcessTechOrderViewModel>.Register(e => e.Qty);
		/// <summary>
		/// 数量
		/// </summary>		
		public decimal Qty 
		{ 
			get 
			{
				return GetProperty(QtyProperty); 
			}
			set { SetProperty(QtyProperty, value); } 
		}

		/// <summary>
		/// Label is attached to the static descriptor, not to the instance property. Only some
		/// descriptors in this class carry one, among them IsStartNode, IsEndNode, NodeNumber,
		/// BatchRatio, ResourceGroupId, SuggestStart, SuggestEnd, IntervalDays and IsLocked.
		/// </summary>
		[Label("是否开始节点")]
        public static readonly Property<bool> IsStartNodeProperty = P<ProcessTechOrderViewModel>.Register(e => e.IsStartNode);
		/// <summary>
		/// 是否开始节点
		/// </summary>		
		public bool IsStartNode 
		{ 
			get 
			{
				return GetProperty(IsStartNodeProperty); 
			}
			set { SetProperty(IsStartNodeProperty, value); } 
		}
        
        [Label("是否结束节点")]
        public static readonly Property<bool> IsEndNodeProperty = P<ProcessTechOrderViewModel>.Register(e => e.IsEndNode);
		/// <summary>
		/// 是否结束节点
		/// </summary>		
		public bool IsEndNode 
		{ 
			get 
			{
				return GetProperty(IsEndNodeProperty); 
			}
			set { SetProperty(IsEndNodeProperty, value); } 
		}
		
		[Label("节点序号")]
        public static readonly Property<int> NodeNumberProperty = P<ProcessTechOrderViewModel>.Register(e => e.NodeNumber);
		/// <summary>
		/// Unlike most properties here, NodeNumber has no summary comment, and its accessors are
		/// written on single lines.
		/// </summary>
		public int NodeNumber
		{
            get { return GetProperty(NodeNumberProperty); }
            set { SetProperty(NodeNumberProperty, value); }
        }

        public static readonly Property<string> MergeOrderAttrProperty = P<ProcessTechOrderViewModel>.Register(e => e.MergeOrderAttr);
		/// <summary>
		/// 结合工艺属性
		/// </summary>		
		public string MergeOrderAttr 
		{ 
			get 
			{
				return GetProperty(MergeOrderAttrProperty); 
			}
			set { SetProperty(MergeOrderAttrProperty, value); } 
		}
		
		/// <summary>
		/// The date is nullable, so a row whose source order has no date yields null here rather
		/// than a default DateTime.
		/// </summary>
		public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProcessTechOrderViewModel>.Register(e => e.RawMaterialDate);
		/// <summary>
		/// 原材料齐套日期
		/// </summary>		
		public DateTime? RawMaterialDate 
		{ 
			get 
			{
				return GetProperty(RawMaterialDateProperty); 
			}
			set { SetProperty(RawMaterialDateProperty, value); } 
		}
		
		public static readonly Property<DateTime?> CruxCompleteDateProperty = P<ProcessTechOrderViewModel>.Register(e => e.CruxCompleteDate);
		/// <summary>
		/// 关键件齐套日期
		/// </summary>		
		public DateTime? CruxCompleteDate 
		{ 
			get 
			{
				return GetProperty(CruxCompleteDateProperty); 
			}
			set { SetProperty(CruxCompleteDateProperty, value); } 
		}
		
		public static readonly Property<bool> IsProgressCompleteProperty = P<ProcessTechOrderViewModel>.Register(e => e.IsProgressComplete);
		/// <summary>
		/// 是否生产转序齐套
		/// </summary>		
		public bool IsProgressComplete 
		{ 
			get 
			{
				return GetProperty(IsProgressCompleteProperty); 
			}
			set { SetProperty(IsProgressCompleteProperty, value); } 
		}
		
		/// <summary>
		/// TransferBatch, BatchRatio and TransportTime are plain ints copied from the order row;
		/// nothing in this class checks their range.
		/// </summary>
		public static readonly Property<int> TransferBatchProperty = P<ProcessTechOrderViewModel>.Register(e => e.TransferBatch);
		/// <summary>
		/// 首次转序批量
		/// </summary>		
		public int TransferBatch 
		{ 
			get 
			{
				return GetProperty(TransferBatchProperty); 
			}
			set { SetProperty(TransferBatchProperty, value); } 
		}
		
		[Label("批量系数")]
        public static readonly Property<int> BatchRatioProperty = P<ProcessTechOrderViewModel>.Register(e => e.BatchRatio);
		/// <summary>
		/// 批量系数
		/// </summary>		
		public int BatchRatio 
		{ 
			get 
			{
				return GetProperty(BatchRatioProperty); 
			}
			set { SetProperty(BatchRatioProperty, value); } 
		}
		
		public static readonly Property<int> TransportTimeProperty = P<ProcessTechOrderViewModel>.Register(e => e.TransportTime);
		/// <summary>
		/// 转运时间
		/// </summary>		
		public int TransportTime 
		{ 
			get 
			{
				return GetProperty(TransportTimeProperty); 
			}
			set { SetProperty(TransportTimeProperty, value); } 
		}
		
		/// <summary>
		/// This is a required link. The id is a non-nullable double read through GetRefId and
		/// written through SetRefId, while the optional links below use the nullable variants.
		/// </summary>
		public static readonly IRefIdProperty ProductOrderIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.ProductOrderId);	
		/// <summary>
		/// 备货计划
		/// </summary>		
		public double ProductOrderId 
		{ 
			get 
			{ 
				// GetRefId's result is cast to double to fit the key type used throughout this
				// class.
				return (double)GetRefId(ProductOrderIdProperty); 
			} 
			set { SetRefId(ProductOrderIdProperty, value); }
		}

		/// <summary>
		/// The reference property is registered against ProductOrderIdProperty, so it resolves the
		/// ProductOrder whose key is stored in ProductOrderId. The view supplies only the id
		/// column.
		/// </summary>
		public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
		/// <summary>
		/// 备货计划
		/// </summary>		
		public ProductOrder ProductOrder
		{
			get { return GetRefEntity(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
		}
		
		/// <summary>
		/// Despite the name, this is an ordinary nullable value property and not a reference. It is
		/// copied from the order's ProductRelation.
		/// </summary>
		public static readonly Property<ProductRelation?> ProductRelationProperty = P<ProcessTechOrderViewModel>.Register(e => e.ProductRelation);
		/// <summary>
		/// 装配关系
		/// </summary>		
		public ProductRelation? ProductRelation 
		{ 
			get 
			{
				return GetProperty(ProductRelationProperty); 
			}
			set { SetProperty(ProductRelationProperty, value); } 
		}
		
		/// <summary>
		/// This optional link has a nullable id, so a row with no following step holds null here
		/// instead of a key.
		/// </summary>
		public static readonly IRefIdProperty NextProcessTechOrderIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.NextProcessTechOrderId);	
		/// <summary>
		/// 下个工序
		/// </summary>		
		public double? NextProcessTechOrderId 
		{ 
			get 
			{ 
				// GetRefNullableId is cast to double?, so a missing link comes back as null
				// instead of raising an error.
				return (double?)GetRefNullableId(NextProcessTechOrderIdProperty); 
			} 
			set { SetRefNullableId(NextProcessTechOrderIdProperty, value); }
		}

		/// <summary>
		/// The target type is ProcessTechOrder and not this view model. Following the link
		/// therefore gives the underlying order record, not another view row.
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrder> NextProcessTechOrderProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.NextProcessTechOrder, NextProcessTechOrderIdProperty);
		/// <summary>
		/// 下个工序
		/// </summary>		
		public ProcessTechOrder NextProcessTechOrder
		{
			get { return GetRefEntity(NextProcessTechOrderProperty); }
            set { SetRefEntity(NextProcessTechOrderProperty, value); }
		}
		
		public static readonly IRefIdProperty NextSchedulingOrderIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.NextSchedulingOrderId);	
		/// <summary>
		/// 下个排产工序
		/// </summary>		
		public double? NextSchedulingOrderId 
		{ 
			get 
			{ 
				return (double?)GetRefNullableId(NextSchedulingOrderIdProperty); 
			} 
			set { SetRefNullableId(NextSchedulingOrderIdProperty, value); }
		}

		/// <summary>
		/// This uses the same pattern as NextProcessTechOrder, with a separate id. An order can
		/// name a next step in the route and, independently, a next step for scheduling.
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrder> NextSchedulingOrderProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.NextSchedulingOrder, NextSchedulingOrderIdProperty);
		/// <summary>
		/// 下个排产工序
		/// </summary>		
		public ProcessTechOrder NextSchedulingOrder
		{
			get { return GetRefEntity(NextSchedulingOrderProperty); }
            set { SetRefEntity(NextSchedulingOrderProperty, value); }
		}
		
		/// <summary>
		/// The process tech and the route are required links with non-nullable double ids, like
		/// ProductOrderId.
		/// </summary>
		public static readonly IRefIdProperty ProcessTechIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.ProcessTechId);	
		/// <summary>
		/// 组织工艺
		/// </summary>		
		public double ProcessTechId 
		{ 
			get 
			{ 
				return (double)GetRefId(ProcessTechIdProperty); 
			} 
			set { SetRefId(ProcessTechIdProperty, value); }
		}

		public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
		/// <summary>
		/// 组织工艺
		/// </summary>		
		public ProcessTech ProcessTech
		{
			get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
		}

        /// <summary>
        /// The resource group is optional, so an order that has not been assigned a group has a
        /// null ResourceGroupId.
        /// </summary>
        [Label("分配资源组")]
		public static readonly IRefIdProperty ResourceGroupIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.ResourceGroupId);	
		/// <summary>
		/// 分配资源组
		/// </summary>		
		public double? ResourceGroupId 
		{ 
			get 
			{ 
				return (double?)GetRefNullableId(ResourceGroupIdProperty); 
			} 
			set { SetRefNullableId(ResourceGroupIdProperty, value); }
		}

		public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
		/// <summary>
		/// 分配资源组
		/// </summary>		
		public ResourceGroup ResourceGroup
		{
			get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
		}
		
		public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.ProcessTechRouteId);	
		/// <summary>
		/// 工艺路线
		/// </summary>		
		public double ProcessTechRouteId 
		{ 
			get 
			{ 
				return (double)GetRefId(ProcessTechRouteIdProperty); 
			} 
			set { SetRefId(ProcessTechRouteIdProperty, value); }
		}

		public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
		/// <summary>
		/// 工艺路线
		/// </summary>		
		public ProcessTechRoute ProcessTechRoute
		{
			get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
		}
		
		/// <summary>
		/// This nullable id is the join key in the config's left join. An order with no item still
		/// produces a row, but the item code, name and specification fields are then empty.
		/// </summary>
		public static readonly IRefIdProperty ProcessTechItemIdProperty = P<ProcessTechOrderViewModel>.RegisterRefId(e => e.ProcessTechItemId);	
		/// <summary>
		/// 工序物料
		/// </summary>		
		public double? ProcessTechItemId 
		{ 
			get 
			{ 
				return (double?)GetRefNullableId(ProcessTechItemIdProperty); 
			} 
			set { SetRefNullableId(ProcessTechItemIdProperty, value); }
		}

		public static readonly RefEntityProperty<Item> ProcessTechItemProperty = P<ProcessTechOrderViewModel>.RegisterRef(e => e.ProcessTechItem, ProcessTechItemIdProperty);
		/// <summary>
		/// 工序物料
		/// </summary>		
		public Item ProcessTechItem
		{
			get { return GetRefEntity(ProcessTechItemProperty); }
            set { SetRefEntity(ProcessTechItemProperty, value); }
		}
		
		/// <summary>
		/// The order state is copied as is from the order row, typed as ProcessTechOrderState.
		/// </summary>
		public static readonly Property<ProcessTechOrderState> OrderStateProperty = P<ProcessTechOrderViewModel>.Register(e => e.OrderState);
		/// <summary>
		/// 单据状态
		/// </summary>		
		public ProcessTechOrderState OrderState 
		{ 
			get 
			{
				return GetProperty(OrderStateProperty); 
			}
			set { SetProperty(OrderStateProperty, value); } 
		}
		
		/// <summary>
		/// This value comes from the joined item's Code and not from the order row.
		/// </summary>
		public static readonly Property<string> ProcessTechItemCodeProperty = P<ProcessTechOrderViewModel>.Register(e => e.ProcessTechItemCode);
		/// <summary>
		/// 工序物料编码
		/// </summary>		
		public string ProcessTechItemCode 
		{ 
			get 
			{
				return GetProperty(ProcessTechItemCodeProperty); 
			}
			set { SetProperty(ProcessTechItemCodeProperty, value); } 
		}

        /// <summary>
        /// ItemExtProp and ItemExtPropName come from the order row, not from the joined item.
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<ProcessTechOrderViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料属性
        /// </summary>		
        public string ItemExtProp
        {
            get
            {
                return GetProperty(ItemExtPropProperty);
            }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessTechOrderViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料属性名
        /// </summary>		
        public string ItemExtPropName
        {
            get
            {
                return GetProperty(ItemExtPropNameProperty);
            }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        public static readonly Property<string> TechParamCategoryProperty = P<ProcessTechOrderViewModel>.Register(e => e.TechParamCategory);
        /// <summary>
        /// 工艺参数类型
        /// </summary>		
        public string TechParamCategory
        {
            get
            {
                return GetProperty(TechParamCategoryProperty);
            }
            set { SetProperty(TechParamCategoryProperty, value); }
        }

        /// <summary>
        /// This is taken from the joined item's Name.
        /// </summary>
        public static readonly Property<string> ProcessTechItemNameProperty = P<ProcessTechOrderViewModel>.Register(e => e.ProcessTechItemName);
		/// <summary>
		/// 工序物料名称
		/// </summary>		
		public string ProcessTechItemName 
		{ 
			get 
			{
				return GetProperty(ProcessTechItemNameProperty); 
			}
			set { SetProperty(ProcessTechItemNameProperty, value); } 
		}
		
		/// <summary>
		/// This is taken from the joined item's SpecificationModel. The Pt prefix is kept as is in
		/// the view alias Pt_Specification_Model.
		/// </summary>
		public static readonly Property<string> PtSpecificationModelProperty = P<ProcessTechOrderViewModel>.Register(e => e.PtSpecificationModel);
		/// <summary>
		/// 工序规格型号
		/// </summary>		
		public string PtSpecificationModel
		{
			get 
			{
				return GetProperty(PtSpecificationModelProperty); 
			}
			set 
			{
				SetProperty(PtSpecificationModelProperty, value); 
			} 
		}

        /// <summary>
        /// The suggested start and end dates are copied from the order and stay null when the order
        /// has none.
        /// </summary>
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<ProcessTechOrderViewModel>.Register(e => e.SuggestStart);
        /// <summary>
        /// 建议开始日期
        /// </summary>		
        public DateTime? SuggestStart
        {
            get
            {
                return GetProperty(SuggestStartProperty);
            }
            set { SetProperty(SuggestStartProperty, value); }
        }

        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty = P<ProcessTechOrderViewModel>.Register(e => e.SuggestEnd);
        /// <summary>
        /// 建议结束日期
        /// </summary>		
        public DateTime? SuggestEnd
        {
            get
            {
                return GetProperty(SuggestEndProperty);
            }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// The interval is a nullable decimal, so it can hold fractional days or be absent.
        /// </summary>
        [Label("间隔天数")]
        public static readonly Property<decimal?> IntervalDaysProperty = P<ProcessTechOrderViewModel>.Register(e => e.IntervalDays);
        /// <summary>
        /// 间隔天数
        /// </summary>		
        public decimal? IntervalDays
        {
            get
            {
                return GetProperty(IntervalDaysProperty);
            }
            set { SetProperty(IntervalDaysProperty, value); }
        }

        /// <summary>
        /// The lock flag is copied from the order row.
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<ProcessTechOrderViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// 是否锁定
        /// </summary>		
        public bool IsLocked
        {
            get
            {
                return GetProperty(IsLockedProperty);
            }
            set { SetProperty(IsLockedProperty, value); }
        }
    }
}
