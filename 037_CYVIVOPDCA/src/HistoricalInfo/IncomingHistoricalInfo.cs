/*
 * Extends the historical record for incoming inspections by adding an optional supplier reference
 * and an inspection bill number. These rows are what
 * HistoricalInfoController.GetIncomingHistoricalInfo filters by item and supplier.
 */
namespace CYVIVO.PDCA.HistoricalInfo
{
	using System;
	using System.Xml.Serialization;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.MetaModel;
	using System.Linq.Expressions;
	using mdh = CYVIVO.MetaModel.MetaExtension;
	using CYVIVO.CSM.Suppliers;
	using CYVIVO.Domain.Serialization;
	using CYVIVO.Items;
	using CYVIVO.WorkFlow;
	using CYVIVO.Defects;

	[Serializable]
	[CYVIVO.Domain.RootEntity]
    [CYVIVO.ObjectModel.Label("来料不合格历史信息")]
    public class IncomingHistoricalInfo : HistoricalInfo
    {
		/// <summary>
		/// The id is registered as a double but exposed as double? through the nullable accessors,
		/// so a record may have no supplier. A record with no supplier cannot satisfy the
		/// controller's equality test on SupplierId.
		/// </summary>
		public static readonly CYVIVO.Domain.IRefIdProperty SupplierIdProperty = CYVIVO.Domain.P<IncomingHistoricalInfo>.RegisterRefId<System.Double>(e=>e.SupplierId, ReferenceType.Normal);
		public System.Double? SupplierId
		{
			get
			{
				return (System.Double?)GetRefNullableId(SupplierIdProperty);
			}
			set
			{
				SetRefNullableId(SupplierIdProperty, value);
			}
		}
		/// <summary>
		/// The Supplier entity is resolved from SupplierIdProperty, so the two describe one
		/// reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = CYVIVO.Domain.P<IncomingHistoricalInfo>.RegisterRef<CYVIVO.CSM.Suppliers.Supplier>(e=>e.Supplier, SupplierIdProperty);
		public CYVIVO.CSM.Suppliers.Supplier Supplier
		{
			get
			{
				return GetRefEntity<CYVIVO.CSM.Suppliers.Supplier>(SupplierProperty);
			}
			set
			{
				SetRefEntity(SupplierProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("检验单号")]
		public static readonly CYVIVO.Domain.Property<System.String> BillNoProperty = CYVIVO.Domain.P<IncomingHistoricalInfo>.Register<System.String>(e=>e.BillNo);
		public System.String BillNo
		{
			get
			{
				return GetProperty<System.String>(BillNoProperty);
			}
			set
			{
				SetProperty(BillNoProperty, value);
			}
		}
    }
}
