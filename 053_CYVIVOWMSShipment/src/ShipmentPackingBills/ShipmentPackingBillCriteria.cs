using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 出货装箱查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("装箱清单查询实体")]
    public class ShipmentPackingBillCriteria : Criteria
    {
        /// <summary>
        /// Each criteria field is registered as a managed property so the query UI can bind and
        /// label it. Empty fields are passed on as they are.
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> NoProperty = P<ShipmentPackingBillCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [Label("箱码号")]
        public static readonly Property<string> BoxNoProperty = P<ShipmentPackingBillCriteria>.Register(e => e.BoxNo);
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { this.SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// Only the customer id is stored. The Customer entity below is resolved from that id, so
        /// setting either one changes the same reference.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShipmentPackingBillCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Default);
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        /// <summary>返回 <see cref="Customer"/> 实体。</summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShipmentPackingBillCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// The packing state is held as text, not as the PackingState enum, so it is matched as a
        /// string.
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<string> PackingStateTextProperty = P<ShipmentPackingBillCriteria>.Register(e => e.PackingStateText);
        public string PackingStateText
        {
            get { return GetProperty(PackingStateTextProperty); }
            set { this.SetProperty(PackingStateTextProperty, value); }
        }

		[Label("序列号")]
		public static readonly Property<string> SnProperty = P<ShipmentPackingBillCriteria>.Register(e => e.Sn);
		public string Sn
		{
			get { return GetProperty(SnProperty); }
			set { this.SetProperty(SnProperty, value); }
		}

		/// <summary>
		/// Fetch does no filtering of its own. It hands the whole criteria object to the
		/// controller, which builds and runs the packing list query.
		/// </summary>
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<ShipmentPackingBillController>().GetPacingLists(this);
		}
	}
}
