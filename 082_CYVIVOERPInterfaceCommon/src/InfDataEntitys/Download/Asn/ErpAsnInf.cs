/*
 * Defines the flat staging record for an advance shipping notice downloaded from the ERP. It is a
 * serializable root entity that can be queried by criteria. Every field is a string held in the
 * framework's managed property store. A static Property<string> registered through
 * P<ErpAsnInf>.Register names each slot, and the matching instance property reads and writes that
 * slot through GetProperty and SetProperty. Header values such as No, BillType and WarehouseCode
 * sit on the same entity as line, serial, production-order and BOM values. ErpAsnInfConfig maps
 * the entity to INF_ERP_ASN, and ErpFinAsnInfInf derives from it.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.PO;
using CYVIVO.WMS;
using CYVIVO.Warehouses;
using CYVIVO.Tech;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    /// <summary>
    /// ASN下载中间表
    /// </summary> 

    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("ASN下载中间表")]
    public class ErpAsnInf : DownloadBaseEntity
	{ 	
		/// <summary>
		/// The lambda ties this static descriptor to No. The descriptor, not a private field, is
		/// the key under which the value is stored, so the getter and setter must pass this same
		/// object.
		/// </summary>
		[Label("单据编号")]
		public static readonly Property<string> NoProperty = P<ErpAsnInf>.Register(e => e.No);
		/// <summary>
		/// 单据编号 
		/// </summary>
		
		public string No
		{
			// Every accessor in the class follows this pair: both the read and the write go
			// through the property's own descriptor, so renaming a descriptor means changing both
			// lines.
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}
		
		/// <summary>
		/// Kept as free text: nothing here limits BillType to a fixed set of values, so any check
		/// on the document type has to happen where rows are read.
		/// </summary>
		[Label("单据类型")]
		public static readonly Property<string> BillTypeProperty = P<ErpAsnInf>.Register(e => e.BillType);
		/// <summary>
		/// 单据类型 
		/// </summary>
		
		public string BillType
		{
			get { return GetProperty(BillTypeProperty); }
			set { SetProperty(BillTypeProperty, value); }
		}
		
		[Label("收货仓库")]
		public static readonly Property<string> WarehouseCodeProperty = P<ErpAsnInf>.Register(e => e.WarehouseCode);
		/// <summary>
		/// 收货仓库 
		/// </summary>
		
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
			set { SetProperty(WarehouseCodeProperty, value); }
		}
		
		/// <summary>
		/// The delivery date is held as text, not as DateTime, and no format is enforced here. Code
		/// that compares or sorts dates must parse the value first, and the setter accepts any
		/// string, including one that does not parse.
		/// </summary>
		[Label("交货日期")]
		public static readonly Property<string> FDateProperty = P<ErpAsnInf>.Register(e => e.FDate);
		/// <summary>
		/// 交货日期 
		/// </summary>
		
		public string FDate
		{
			get { return GetProperty(FDateProperty); }
			set { SetProperty(FDateProperty, value); }
		}
		
		/// <summary>
		/// Together with Seq, FEntryId places a row on one line of the document named by No, so the
		/// header fields above repeat on every such row.
		/// </summary>
		[Label("明细内码")]
		public static readonly Property<string> FEntryIdProperty = P<ErpAsnInf>.Register(e => e.FEntryId);
		/// <summary>
		/// 明细内码 
		/// </summary>
		
		public string FEntryId
		{
			get { return GetProperty(FEntryIdProperty); }
			set { SetProperty(FEntryIdProperty, value); }
		}
		
		[Label("序号")]
		public static readonly Property<string> SeqProperty = P<ErpAsnInf>.Register(e => e.Seq);
		/// <summary>
		/// 序号 
		/// </summary>
		
		public string Seq
		{
			get { return GetProperty(SeqProperty); }
			set { SetProperty(SeqProperty, value); }
		}
		
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ErpAsnInf>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料编码 
		/// </summary>
		
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
		
		/// <summary>
		/// The received quantity is a string as well, so "12.5" is stored exactly as given.
		/// Arithmetic needs parsing, and this setter does not reject a non-numeric value.
		/// </summary>
		[Label("实收数量")]
		public static readonly Property<string> QtyProperty = P<ErpAsnInf>.Register(e => e.Qty);
		/// <summary>
		/// 实收数量 
		/// </summary>
		
		public string Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}
		
		[Label("批号")]
		public static readonly Property<string> LotCodeProperty = P<ErpAsnInf>.Register(e => e.LotCode);
		/// <summary>
		/// 批号 
		/// </summary>
		
		public string LotCode
		{
			get { return GetProperty(LotCodeProperty); }
			set { SetProperty(LotCodeProperty, value); }
		}
		
		/// <summary>
		/// FSerialId, FSerialNo and FSerialNote hold a single serial on the same row as its line. A
		/// line with three serials therefore needs three rows that repeat the line's values.
		/// </summary>
		[Label("序列号内码")]
		public static readonly Property<string> FSerialIdProperty = P<ErpAsnInf>.Register(e => e.FSerialId);
		/// <summary>
		/// 序列号内码 
		/// </summary>
		
		public string FSerialId
		{
			get { return GetProperty(FSerialIdProperty); }
			set { SetProperty(FSerialIdProperty, value); }
		}
		
		[Label("序列号")]
		public static readonly Property<string> FSerialNoProperty = P<ErpAsnInf>.Register(e => e.FSerialNo);
		/// <summary>
		/// 序列号 
		/// </summary>
		
		public string FSerialNo
		{
			get { return GetProperty(FSerialNoProperty); }
			set { SetProperty(FSerialNoProperty, value); }
		}
		
		[Label("序列号备注")]
		public static readonly Property<string> FSerialNoteProperty = P<ErpAsnInf>.Register(e => e.FSerialNote);
		/// <summary>
		/// 序列号备注 
		/// </summary>
		
		public string FSerialNote
		{
			get { return GetProperty(FSerialNoteProperty); }
			set { SetProperty(FSerialNoteProperty, value); }
		}
		
		[Label("退货客户")]
		public static readonly Property<string> FRetcustIdProperty = P<ErpAsnInf>.Register(e => e.FRetcustId);
		/// <summary>
		/// 退货客户 
		/// </summary>
		
		public string FRetcustId
		{
			get { return GetProperty(FRetcustIdProperty); }
			set { SetProperty(FRetcustIdProperty, value); }
		}
		
		/// <summary>
		/// Kept separate from Qty: the labels distinguish the received quantity from the quantity
		/// due back, and nothing here ties one to the other or checks them against each other.
		/// </summary>
		[Label("应退数量")]
		public static readonly Property<string> FMustqtyProperty = P<ErpAsnInf>.Register(e => e.FMustqty);
		/// <summary>
		/// 应退数量 
		/// </summary>
		
		public string FMustqty
		{
			get { return GetProperty(FMustqtyProperty); }
			set { SetProperty(FMustqtyProperty, value); }
		}
		
		/// <summary>
		/// The production-order line ID and the order number in FMoBillNo are stored side by side
		/// as plain text, and no link between them is enforced here.
		/// </summary>
		[Label("生产订单分录内码")]
		public static readonly Property<string> FMoEntryIdProperty = P<ErpAsnInf>.Register(e => e.FMoEntryId);
		/// <summary>
		/// 生产订单分录内码 
		/// </summary>
		
		public string FMoEntryId
		{
			get { return GetProperty(FMoEntryIdProperty); }
			set { SetProperty(FMoEntryIdProperty, value); }
		}
		
		[Label("生产订单号")]
		public static readonly Property<string> FMoBillNoProperty = P<ErpAsnInf>.Register(e => e.FMoBillNo);
		/// <summary>
		/// 生产订单号 
		/// </summary>
		
		public string FMoBillNo
		{
			get { return GetProperty(FMoBillNoProperty); }
			set { SetProperty(FMoBillNoProperty, value); }
		}
		
		/// <summary>
		/// The name FWorkShopId1, with its trailing 1, is the one registered for this descriptor
		/// and used by both accessors.
		/// </summary>
		[Label("ERP交货部门")]
		public static readonly Property<string> FWorkShopId1Property = P<ErpAsnInf>.Register(e => e.FWorkShopId1);
		/// <summary>
		/// ERP交货部门 
		/// </summary>
		
		public string FWorkShopId1
		{
			get { return GetProperty(FWorkShopId1Property); }
			set { SetProperty(FWorkShopId1Property, value); }
		}
		
		/// <summary>
		/// The production date, like FExpiryDate, is text, so nothing here checks that expiry comes
		/// after production.
		/// </summary>
		[Label("生产日期")]
		public static readonly Property<string> FProduceDateProperty = P<ErpAsnInf>.Register(e => e.FProduceDate);
		/// <summary>
		/// 生产日期 
		/// </summary>
		
		public string FProduceDate
		{
			get { return GetProperty(FProduceDateProperty); }
			set { SetProperty(FProduceDateProperty, value); }
		}
		
		[Label("有效期至")]
		public static readonly Property<string> FExpiryDateProperty = P<ErpAsnInf>.Register(e => e.FExpiryDate);
		/// <summary>
		/// 有效期至 
		/// </summary>
		
		public string FExpiryDate
		{
			get { return GetProperty(FExpiryDateProperty); }
			set { SetProperty(FExpiryDateProperty, value); }
		}
		
		/// <summary>
		/// FCreatorFName and FCreatedate carry the ERP side's creator and creation time as strings,
		/// exactly as downloaded.
		/// </summary>
		[Label("ERP创建人")]
		public static readonly Property<string> FCreatorFNameProperty = P<ErpAsnInf>.Register(e => e.FCreatorFName);
		/// <summary>
		/// ERP创建人 
		/// </summary>
		
		public string FCreatorFName
		{
			get { return GetProperty(FCreatorFNameProperty); }
			set { SetProperty(FCreatorFNameProperty, value); }
		}
		
		[Label("ERP创建时间")]
		public static readonly Property<string> FCreatedateProperty = P<ErpAsnInf>.Register(e => e.FCreatedate);
		/// <summary>
		/// ERP创建时间 
		/// </summary>
		
		public string FCreatedate
		{
			get { return GetProperty(FCreatedateProperty); }
			set { SetProperty(FCreatedateProperty, value); }
		}
		
		/// <summary>
		/// FDESCRIPTION holds the header remark and FMEMO holds the line remark. Because both sit
		/// on one row, the header remark repeats on each line.
		/// </summary>
		[Label("ERP表头备注")]
		public static readonly Property<string> FDESCRIPTIONProperty = P<ErpAsnInf>.Register(e => e.FDESCRIPTION);
		/// <summary>
		/// ERP表头备注 
		/// </summary>
		
		public string FDESCRIPTION
		{
			get { return GetProperty(FDESCRIPTIONProperty); }
			set { SetProperty(FDESCRIPTIONProperty, value); }
		}
		
		[Label("ERP行备注")]
		public static readonly Property<string> FMEMOProperty = P<ErpAsnInf>.Register(e => e.FMEMO);
		/// <summary>
		/// ERP行备注 
		/// </summary>
		
		public string FMEMO
		{
			get { return GetProperty(FMEMOProperty); }
			set { SetProperty(FMEMOProperty, value); }
		}
		
		/// <summary>
		/// The static field is named FEvtatroPGNameProperty but is registered against FEvtatroPG. Any code
		/// that refers to the field must use FEvtatroPGNameProperty, while the column follows the
		/// property name.
		/// </summary>
		[Label("品管")]
		public static readonly Property<string> FEvtatroPGNameProperty = P<ErpAsnInf>.Register(e => e.FEvtatroPG);
		/// <summary>
		/// 品管 
		/// </summary>
		
		public string FEvtatroPG
		{
			// This accessor must use FEvtatroPGNameProperty, the descriptor registered for
			// FEvtatroPG. Passing a different descriptor here would read and write another
			// property's slot.
			get { return GetProperty(FEvtatroPGNameProperty); }
			set { SetProperty(FEvtatroPGNameProperty, value); }
		}
		
		/// <summary>
		/// FBomId and FBomIdFNumber carry the BOM version's ID and its number as two independent
		/// strings, and nothing here keeps them consistent with each other.
		/// </summary>
		[Label("BOM版本ID")]
		public static readonly Property<string> FBomIdProperty = P<ErpAsnInf>.Register(e => e.FBomId);
		/// <summary>
		/// BOM版本ID 
		/// </summary>
		
		public string FBomId
		{
			get { return GetProperty(FBomIdProperty); }
			set { SetProperty(FBomIdProperty, value); }
		}
		
		[Label("BOM版本编号")]
		public static readonly Property<string> FBomIdFNumberProperty = P<ErpAsnInf>.Register(e => e.FBomIdFNumber);
		/// <summary>
		/// BOM版本编号 
		/// </summary>
		
		public string FBomIdFNumber
		{
			get { return GetProperty(FBomIdFNumberProperty); }
			set { SetProperty(FBomIdFNumberProperty, value); }
		}
		
		/// <summary>
		/// FKH is the customer field; like FRetcustId, it is plain text with no lookup against a
		/// customer list here.
		/// </summary>
		[Label("客户")]
		public static readonly Property<string> FKHProperty = P<ErpAsnInf>.Register(e => e.FKH);
		/// <summary>
		/// 客户 
		/// </summary>
		
		public string FKH
		{
			get { return GetProperty(FKHProperty); }
			set { SetProperty(FKHProperty, value); }
		}
		
		[Label("发货要求")]
		public static readonly Property<string> DeliveryReqProperty = P<ErpAsnInf>.Register(e => e.DeliveryReq);
		/// <summary>
		/// 发货要求 
		/// </summary>
		
		public string DeliveryReq
		{
			get { return GetProperty(DeliveryReqProperty); }
			set { SetProperty(DeliveryReqProperty, value); }
		}
		
		/// <summary>
		/// SupplierCode is the last mapped column and, like the others, is stored unvalidated as
		/// text.
		/// </summary>
		[Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<ErpAsnInf>.Register(e => e.SupplierCode);
		/// <summary>
		/// 供应商编码 
		/// </summary>
		
		public string SupplierCode
		{
			get { return GetProperty(SupplierCodeProperty); }
			set { SetProperty(SupplierCodeProperty, value); }
		}
	}
}
