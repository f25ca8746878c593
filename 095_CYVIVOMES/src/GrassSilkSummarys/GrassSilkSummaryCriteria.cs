/*
 * Holds the filter values for querying grass silk summaries: work order number, number, machine,
 * product reference, audit state and a creation date range. Each value is read and written through
 * a registered static property descriptor rather than a backing field. The constructor defaults
 * the date range to the current week at day precision. Fetch hands the whole criteria object to a
 * controller that builds the resulting entity list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.GrassSilkSummarys
{
	[Serializable]
	[RootEntity]
	public class GrassSilkSummaryCriteria : Criteria
	{
		public GrassSilkSummaryCriteria()
		{
			// Without this default, a new criteria would carry no creation date range; callers can
			// still replace it.
			this.CreateDate = new DateRange() 
			{
				DateTimePart = DateTimePart.Day, 
				DateRangeType = DateRangeType.ThisWeek 
			};
		}
		
		/// <summary>
		/// 工单号
		/// </summary>
		[Label("工单号")]
		public static readonly Property<string> WorkOrderNoProperty = P<GrassSilkSummaryCriteria>.Register(e => e.WorkOrderNo);
		public string WorkOrderNo
		{
		    // GetProperty and SetProperty look the value up in the entity's property store by the
		    // descriptor registered above.
		    get { return GetProperty(WorkOrderNoProperty); }
		    set { this.SetProperty(WorkOrderNoProperty, value); }
		}

		/// <summary>
		/// 单号
		/// </summary>
		[Label("单号")]
		public static readonly Property<string> NoProperty = P<GrassSilkSummaryCriteria>.Register(e => e.No);
		public string No
		{
		    get { return GetProperty(NoProperty); }
		    set { this.SetProperty(NoProperty, value); }
		}

		/// <summary>
		/// 机台号
		/// </summary>
		[Label("机台号")]
		public static readonly Property<string> MachineProperty = P<GrassSilkSummaryCriteria>.Register(e => e.Machine);
		public string Machine
		{
		    get { return GetProperty(MachineProperty); }
		    set { this.SetProperty(MachineProperty, value); }
		}

		/// <summary>
		/// 产品
		/// </summary>
		[Label("产品")]
		public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkSummaryCriteria>.RegisterRefId(e => e.ProductId, ReferenceType.Default);
        public double? ProductId
        {
            // The reference id is stored as nullable, so null means no product is set; the cast
            // exposes it as double?.
            get { return (double?)GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProductIdProperty, so this entity reference and ProductId are paired
        /// at registration.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<GrassSilkSummaryCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Product, ProductIdProperty);
        public CYVIVO.Items.Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

		/// <summary>
		/// 审核状态
		/// </summary>
		[Label("审核状态")]
		public static readonly Property<AuditState?> StateProperty = P<GrassSilkSummaryCriteria>.Register(e => e.State);
		public AuditState? State
		{
		    get { return GetProperty(StateProperty); }
		    set { this.SetProperty(StateProperty, value); }
		}

		/// <summary>
		/// 创建时间
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<GrassSilkSummaryCriteria>.Register(e => e.CreateDate);
		public DateRange CreateDate
		{
		    get { return GetProperty(CreateDateProperty); }
		    set { this.SetProperty(CreateDateProperty, value); }
		}
	
		protected override EntityList Fetch()
		{
		    // The controller is resolved on every call and receives this object, so all filter
		    // fields are read there.
		    return AppRuntime.Service.Resolve<GrassSilkSummaryController>().GetGrassSilkSummaries(this);
		}
	}
}
