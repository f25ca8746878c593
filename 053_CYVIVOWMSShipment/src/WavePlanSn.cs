/*
 * Defines a wave serial-number record, marked as a root entity rather than a child. It links to
 * its wave plan, assignment line and item only through reference ids. Values live in the
 * managed-property store through registered static descriptors, and each reference is stored as a
 * double id paired with an entity property. The item code and line number are read-only views; the
 * line number is reached through the assignment to its wave plan detail.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Shipment
{
	///<summary>
	///波次序列号
	///</summary>
	[Serializable]
	[CYVIVO.RootEntity]
	[Label("波次序列号")]
	public class WavePlanSn : DataEntity 
	{
		#region Property

		///<summary>
		///上级条码
		///</summary>
		[Label("上级条码")]
		public static readonly Property<string> PackageNoProperty = P<WavePlanSn>.Register(e => e.PackageNo);
		/// <summary>
		/// The parent barcode is kept as plain text, with no link to a package entity.
		/// </summary>
		public string PackageNo
		{
			get { return GetProperty(PackageNoProperty); }
			set { SetProperty(PackageNoProperty, value); }
		}

		///<summary>
		///序列号
		///</summary>
		[Label("序列号")]
		public static readonly Property<string> SNProperty = P<WavePlanSn>.Register(e => e.SN);
		public string SN
		{
			get { return GetProperty(SNProperty); }
			set { SetProperty(SNProperty, value); }
		}

		///<summary>
		///数量
		///</summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<WavePlanSn>.Register(e => e.Qty);
		/// <summary>
		/// Quantity is a decimal, so this class does not limit one serial record to a count of one.
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		///<summary>
		///分配行号
		///</summary>
		[Label("分配行号")]
		public static readonly Property<string> AssignIdProperty = P<WavePlanSn>.Register(e => e.AssignId);
		/// <summary>
		/// AssignId is a string line number kept apart from WavePlanAssignId below, and nothing
		/// here keeps the two consistent.
		/// </summary>
		public string AssignId
		{
			get { return GetProperty(AssignIdProperty); }
			set { SetProperty(AssignIdProperty, value); }
		}

		///<summary>
		///是否播种
		///</summary>
		[Label("是否播种")]
		public static readonly Property<bool> IsSowProperty = P<WavePlanSn>.Register(e => e.IsSow);
		public bool IsSow
		{
			get { return GetProperty(IsSowProperty); }
			set { SetProperty(IsSowProperty, value); }
		}
		
		///<summary>
		///波次计划
		///</summary>
		public static readonly IRefIdProperty WavePlanIdProperty = P<WavePlanSn>.RegisterRefId(e => e.WavePlanId, ReferenceType.Default);
		/// <summary>
		/// Unlike the required link on WavePlanDetail, this wave plan reference is registered as
		/// ReferenceType.Default.
		/// </summary>
		public double WavePlanId
		{
			get { return (double)GetRefId(WavePlanIdProperty); }
			set { SetRefId(WavePlanIdProperty, value); }
		}

        /// <summary>
        ///  波次计划
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WavePlanSn>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);
		/// <summary>
		/// 波次计划
		/// </summary>
		public WavePlan WavePlan
		{
			get { return GetRefEntity(WavePlanProperty) ; }
			set { SetRefEntity(WavePlanProperty, value); }
		}

		///<summary>
		///来源
		///</summary>
		[Label("来源")]
		public static readonly Property<SourceType> SourceTypeProperty = P<WavePlanSn>.Register(e => e.SourceType);
		/// <summary>
		/// Records the origin of the serial as the SourceType enum from the inventory task
		/// namespace.
		/// </summary>
		public SourceType SourceType
		{
			get { return GetProperty(SourceTypeProperty); }
			set { SetProperty(SourceTypeProperty, value); }
		}
		
		///<summary>
		///分配明细
		///</summary>
		public static readonly IRefIdProperty WavePlanAssignIdProperty = P<WavePlanSn>.RegisterRefId(e => e.WavePlanAssignId, ReferenceType.Default);
		/// <summary>
		/// The double cast unboxes the stored id, so the value must be a boxed double or the cast
		/// throws.
		/// </summary>
		public double WavePlanAssignId
		{
			get { return (double)GetRefId(WavePlanAssignIdProperty); }
			set { SetRefId(WavePlanAssignIdProperty, value); }
		}

        /// <summary>
        ///  分配明细
        /// </summary>
        public static readonly RefEntityProperty<WavePlanAssign> WavePlanAssignProperty = P<WavePlanSn>.RegisterRef(e => e.WavePlanAssign, WavePlanAssignIdProperty);
		/// <summary>
		/// 分配明细
		/// </summary>
		public WavePlanAssign WavePlanAssign
		{
			get { return GetRefEntity(WavePlanAssignProperty) ; }
			set { SetRefEntity(WavePlanAssignProperty, value); }
		}
		
		///<summary>
		///物料
		///</summary>
		public static readonly IRefIdProperty ItemIdProperty = P<WavePlanSn>.RegisterRefId(e => e.ItemId, ReferenceType.Default);
		public double ItemId
		{
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

        /// <summary>
        ///  物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<WavePlanSn>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料
		/// </summary>
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity(ItemProperty) ; }
			set { SetRefEntity(ItemProperty, value); }
		}

		///<summary>
		///物料编码
		///</summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<WavePlanSn>.RegisterView<string>(p => p.ItemCode, e=>e.Item.Code);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}
		
		///<summary>
		///行号
		///</summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<WavePlanSn>.RegisterView<string>(e => e.LineNo, p=>p.WavePlanAssign.WavePlanDetail.LineNo);
		/// <summary>
		/// The value is resolved across three references, from WavePlanAssign to its WavePlanDetail
		/// to LineNo, which ties each serial back to the detail line it was assigned under.
		/// </summary>
		public string LineNo
		{
			get { return GetProperty(LineNoProperty); }
		}
		#endregion
	}
}
