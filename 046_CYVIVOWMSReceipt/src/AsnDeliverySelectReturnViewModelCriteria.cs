/*
 * The caller fills filter values on a query entity, and Fetch hands the whole object to
 * AsnService.GetAsnDeliverySelectReturnViewModels, returning the EntityList it produces. Most
 * filters are strings or nullable values, so "not given" can be told apart from a real value. The
 * exceptions are AsnId, IsEdit and CreateById, which cannot be null. The service is resolved from
 * AppRuntime.Service, aliased to CYVIVO.AppRuntime, on each fetch.
 */
namespace CYVIVO.WMS.Receipt
{
	using System;
	using CYVIVO;
	using CYVIVO.Domain;
	using CYVIVO.ObjectModel;
	using CYVIVO.Resources;
	using CYVIVO.Resources.Employees;
	using CYVIVO.Services;
using AppRuntime = CYVIVO.AppRuntime;

	/// <summary>
	/// Query criteria for choosing outsourced material issue and return records for an ASN delivery
	/// line; each property is one filter passed to the service.
	/// </summary>
	[QueryEntity]
	[Serializable]
	[Label("ASN送货明细选择委外领退数据表视图查询实体")]
	public class AsnDeliverySelectReturnViewModelCriteria : Criteria
	{
		/// <summary>
		/// Non-nullable, so an unset notice id reads as 0 rather than null.
		/// </summary>
		public readonly static Property<double> AsnIdProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.AsnId);
		public double AsnId
		{
			get
			{
				return base.GetProperty(AsnIdProperty);
			}

			set
			{
				this.SetProperty(AsnIdProperty, value);
			}
		}

		/// <summary>
		/// IsEdit has no Label, unlike the other filters, and as a bool it has no null state, so
		/// the service cannot tell an unset flag from false.
		/// </summary>
		public readonly static Property<bool> IsEditProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.IsEdit);
		public bool IsEdit
		{
			get
			{
				return base.GetProperty(IsEditProperty);
			}

			set
			{
				this.SetProperty(IsEditProperty, value);
			}
		}

		/// <summary>
		/// Nullable, unlike AsnId, so "no delivery line given" reaches the service as null instead
		/// of as some id value.
		/// </summary>
		[Label("送货明细Id")]
		public readonly static Property<double?> DeliveryIdProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.DeliveryId);
		public double? DeliveryId
		{
			get
			{
				return base.GetProperty(DeliveryIdProperty);
			}

			set
			{
				this.SetProperty(DeliveryIdProperty, value);
			}
		}

		/// <summary>
		/// This text filter and those below it may be null or empty. Whether each is matched
		/// exactly, partly, or ignored when blank is decided by the service that receives this
		/// object, not here.
		/// </summary>
		[Label("委外用料清单号")]
		public readonly static Property<string> OutSourceItemBillNoProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.OutSourceItemBillNo);
		public string OutSourceItemBillNo
		{
			get
			{
				return base.GetProperty(OutSourceItemBillNoProperty);
			}

			set
			{
				this.SetProperty(OutSourceItemBillNoProperty, value);
			}
		}

		[Label("物料编码")]
		public readonly static Property<string> ItemCodeProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.ItemCode);
		public string ItemCode
		{
			get
			{
				return base.GetProperty(ItemCodeProperty);
			}

			set
			{
				this.SetProperty(ItemCodeProperty, value);
			}
		}

		[Label("物料名称")]
		public readonly static Property<string> ItemNameProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.ItemName);
		public string ItemName
		{
			get
			{
				return base.GetProperty(ItemNameProperty);
			}

			set
			{
				this.SetProperty(ItemNameProperty, value);
			}
		}

		/// <summary>
		/// BillFullNo and PoFullNo are separate filters with different labels; setting one does not
		/// fill or clear the other.
		/// </summary>
		[Label("委外订单号")]
		public readonly static Property<string> BillFullNoProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.BillFullNo);
		public string BillFullNo
		{
			get
			{
				return base.GetProperty(BillFullNoProperty);
			}

			set
			{
				this.SetProperty(BillFullNoProperty, value);
			}
		}

		[Label("采购订单")]
		public readonly static Property<string> PoFullNoProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.PoFullNo);
		public string PoFullNo
		{
			get
			{
				return base.GetProperty(PoFullNoProperty);
			}

			set
			{
				this.SetProperty(PoFullNoProperty, value);
			}
		}

		[Label("委外产品编码")]
		public readonly static Property<string> OutItemCodeProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.OutItemCode);
		public string OutItemCode
		{
			get
			{
				return base.GetProperty(OutItemCodeProperty);
			}

			set
			{
				this.SetProperty(OutItemCodeProperty, value);
			}
		}

		[Label("委外产品名称")]
		public readonly static Property<string> OutItemNameProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.OutItemName);
		public string OutItemName
		{
			get
			{
				return base.GetProperty(OutItemNameProperty);
			}

			set
			{
				this.SetProperty(OutItemNameProperty, value);
			}
		}

		[Label("生产批次")]
		public readonly static Property<string> ProductBatchProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.ProductBatch);
		public string ProductBatch
		{
			get
			{
				return base.GetProperty(ProductBatchProperty);
			}

			set
			{
				this.SetProperty(ProductBatchProperty, value);
			}
		}

		/// <summary>
		/// The enum comes from CYVIVO.MES.OutSourceReturnBills, which this file does not import,
		/// hence the global:: qualified name. The trailing ? lets the filter stay unset as null.
		/// </summary>
		[Label("物料状态")]
		public readonly static Property<global::CYVIVO.MES.OutSourceReturnBills.OutItemState?> OutItemStateProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.OutItemState);
		public global::CYVIVO.MES.OutSourceReturnBills.OutItemState? OutItemState
		{
			get
			{
				return base.GetProperty(OutItemStateProperty);
			}

			set
			{
				this.SetProperty(OutItemStateProperty, value);
			}
		}

		/// <summary>
		/// Registered as a double reference id with ReferenceType.Normal. The getter turns the
		/// value from GetRefId into a double with an explicit cast, so this filter cannot be null.
		/// </summary>
		[Label("创建人")]
		public readonly static IRefIdProperty CreateByIdProperty = P<AsnDeliverySelectReturnViewModelCriteria>.RegisterRefId<double>(e=>e.CreateById, ReferenceType.Normal);
		public double CreateById
		{
			get
			{
				return (double)GetRefId(CreateByIdProperty);
			}

			set
			{
				this.SetRefId(CreateByIdProperty, value);
			}
		}

		/// <summary>
		/// Shares its id with CreateByIdProperty: setting the Employee or the id changes the same
		/// stored reference.
		/// </summary>
		public readonly static RefEntityProperty<Employee> CreateByProperty = P<AsnDeliverySelectReturnViewModelCriteria>.RegisterRef(e=>e.CreateBy, CreateByIdProperty);
		public Employee CreateBy
		{
			get
			{
				return GetRefEntity<Employee>(CreateByProperty);
			}

			set
			{
				this.SetRefEntity(CreateByProperty, value);
			}
		}

		/// <summary>
		/// A DateRange rather than a single DateTime, so the creation-time filter is given as a
		/// range and passed to the service whole.
		/// </summary>
		[Label("创建时间")]
		public readonly static Property<DateRange> CreateDateProperty = P<AsnDeliverySelectReturnViewModelCriteria>.Register(e=>e.CreateDate);
		public CYVIVO.ObjectModel.DateRange CreateDate
		{
			get
			{
				return base.GetProperty(CreateDateProperty);
			}

			set
			{
				this.SetProperty(CreateDateProperty, value);
			}
		}

		
        /// <summary>
        /// Runs the search through AsnService instead of querying here, so filtering and which
        /// return records may be attached are decided by GetAsnDeliverySelectReturnViewModels,
        /// which receives this whole criteria object.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolved anew on every call; the list from the service is returned unchanged, with
            // no further filtering or sorting here.
            return AppRuntime.Service.Resolve<AsnService>().GetAsnDeliverySelectReturnViewModels(this);
        }
	}
}
