/*
 * Holds one row of receipt-related data for a domain entity: item, lot, quantity, warehouse,
 * voucher, sales order, a group of lawn and grass attributes, posting details, and links to an Asn
 * and an AsnDetail. No value lives in a backing field. Each is kept in the base DataEntity's
 * property store, keyed by a static object registered through P<SpecialBusinessInf>, and the
 * matching instance accessor reads and writes through that key. The two links pair a numeric id
 * property with an entity property registered against that id. SpecialBusinessInfConfig supplies
 * the metadata: it binds the entity to the INF_SpecialBusiness table and calls EnablePhantoms
 * inside ConfigMeta.
 */
using CYVIVO.Domain;
using MetaModelTable = CYVIVO.MetaModel.MetaExtension;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Receipts
{
	/// <summary>
	/// 特殊业务中间表
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("特殊业务中间表")]
	public class SpecialBusinessInf : CYVIVO.Domain.DataEntity
	{
		#region 属性

		/// <summary>
		/// 单据小类
		/// </summary>
		[Label("单据小类")]
		public static readonly Property<string> TransactionCodeProperty = P<SpecialBusinessInf>.Register(e => e.TransactionCode);
		/// <summary>
		/// The value is held by the base entity under TransactionCodeProperty, so the static field
		/// and this accessor must stay paired. The registration lambda must also name this exact
		/// property, because the lambda is how the key finds its property.
		/// </summary>
		public string TransactionCode
		{
			// Reads use the registered key. Each plain value property in this region follows the
			// same pattern, so changing a type means changing both the Property<T> type argument
			// and the accessor signature.
			get { return GetProperty(TransactionCodeProperty); }
			// The setter must pass the same key as the getter. With a different key, the setter
			// would store a value that the getter never reads back.
			set { SetProperty(TransactionCodeProperty, value); }
		}

		/// <summary>
		/// 仓库编码
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<SpecialBusinessInf>.Register(e => e.WarehouseCode);
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
			set { SetProperty(WarehouseCodeProperty, value); }
		}

		/// <summary>
		/// SAP凭证
		/// </summary>
		[Label("SAP凭证")]
		public static readonly Property<string> SapVoucherProperty = P<SpecialBusinessInf>.Register(e => e.SapVoucher);
		public string SapVoucher
		{
			get { return GetProperty(SapVoucherProperty); }
			set { SetProperty(SapVoucherProperty, value); }
		}

		/// <summary>
		/// 备注
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<SpecialBusinessInf>.Register(e => e.Remark);
		public string Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		/// <summary>
		/// 行号
		/// </summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<SpecialBusinessInf>.Register(e => e.LineNo);
		/// <summary>
		/// LineNo is a string, as is OrderLineNo, so line numbers compare as text and not as
		/// numbers. For example, an ordinal comparison puts "10" before "9".
		/// </summary>
		public string LineNo
		{
			get { return GetProperty(LineNoProperty); }
			set { SetProperty(LineNoProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<SpecialBusinessInf>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		/// <summary>
		/// 批次
		/// </summary>
		[Label("批次")]
		public static readonly Property<string> LotCodeProperty = P<SpecialBusinessInf>.Register(e => e.LotCode);
		public string LotCode
		{
			get { return GetProperty(LotCodeProperty); }
			set { SetProperty(LotCodeProperty, value); }
		}

		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<SpecialBusinessInf>.Register(e => e.Qty);
		/// <summary>
		/// Qty is a non-nullable decimal, unlike the date fields, so the property type cannot carry
		/// null. Property&lt;decimal&gt; and this accessor must keep the same type argument.
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		/// <summary>
		/// 发货工厂
		/// </summary>
		[Label("发货工厂")]
		public static readonly Property<string> ShippingFactoryProperty = P<SpecialBusinessInf>.Register(e => e.ShippingFactory);
		public string ShippingFactory
		{
			get { return GetProperty(ShippingFactoryProperty); }
			set { SetProperty(ShippingFactoryProperty, value); }
		}

		/// <summary>
		/// 发货库存地点
		/// </summary>
		[Label("发货库存地点")]
		public static readonly Property<string> ShippingWarehouseProperty = P<SpecialBusinessInf>.Register(e => e.ShippingWarehouse);
		public string ShippingWarehouse
		{
			get { return GetProperty(ShippingWarehouseProperty); }
			set { SetProperty(ShippingWarehouseProperty, value); }
		}

		/// <summary>
		/// 特殊库存
		/// </summary>
		[Label("特殊库存")]
		public static readonly Property<string> IsSpecialProperty = P<SpecialBusinessInf>.Register(e => e.IsSpecial);
		/// <summary>
		/// IsSpecial is stored as a string, not a bool, and nothing in this class limits what text
		/// it can hold.
		/// </summary>
		public string IsSpecial
		{
			get { return GetProperty(IsSpecialProperty); }
			set { SetProperty(IsSpecialProperty, value); }
		}

		/// <summary>
		/// 销售订单
		/// </summary>
		[Label("销售订单")]
		public static readonly Property<string> OrderNoProperty = P<SpecialBusinessInf>.Register(e => e.OrderNo);
		public string OrderNo
		{
			get { return GetProperty(OrderNoProperty); }
			set { SetProperty(OrderNoProperty, value); }
		}

		/// <summary>
		/// 销售订单行号
		/// </summary>
		[Label("销售订单行号")]
		public static readonly Property<string> OrderLineNoProperty = P<SpecialBusinessInf>.Register(e => e.OrderLineNo);
		public string OrderLineNo
		{
			get { return GetProperty(OrderLineNoProperty); }
			set { SetProperty(OrderLineNoProperty, value); }
		}

		/// <summary>
		/// 草丝生产工厂
		/// </summary>
		[Label("草丝生产工厂")]
		public static readonly Property<string> ProduceFactoryProperty = P<SpecialBusinessInf>.Register(e => e.ProduceFactory);
		public string ProduceFactory
		{
			get { return GetProperty(ProduceFactoryProperty); }
			set { SetProperty(ProduceFactoryProperty, value); }
		}

		/// <summary>
		/// 草丝生产日期
		/// </summary>
		[Label("草丝生产日期")]
		public static readonly Property<DateTime?> ProduceDateProperty = P<SpecialBusinessInf>.Register(e => e.ProduceDate);
		/// <summary>
		/// ProduceDate, BanthDate and PostingDate are the only DateTime? properties here, so null
		/// is a legal value for each. Code reading them must check HasValue before using the date.
		/// </summary>
		public DateTime? ProduceDate
		{
			get { return GetProperty(ProduceDateProperty); }
			set { SetProperty(ProduceDateProperty, value); }
		}

		/// <summary>
		/// 草丝色母号
		/// </summary>
		[Label("草丝色母号")]
		public static readonly Property<string> GrassCmbProperty = P<SpecialBusinessInf>.Register(e => e.GrassCmb);
		public string GrassCmb
		{
			get { return GetProperty(GrassCmbProperty); }
			set { SetProperty(GrassCmbProperty, value); }
		}

		/// <summary>
		/// 草丝检验结果
		/// </summary>
		[Label("草丝检验结果")]
		public static readonly Property<string> GrassInspectProperty = P<SpecialBusinessInf>.Register(e => e.GrassInspect);
		public string GrassInspect
		{
			get { return GetProperty(GrassInspectProperty); }
			set { SetProperty(GrassInspectProperty, value); }
		}

		/// <summary>
		/// 草丝生产机台
		/// </summary>
		[Label("草丝生产机台")]
		public static readonly Property<string> GrassJitaiProperty = P<SpecialBusinessInf>.Register(e => e.GrassJitai);
		public string GrassJitai
		{
			get { return GetProperty(GrassJitaiProperty); }
			set { SetProperty(GrassJitaiProperty, value); }
		}

		/// <summary>
		/// 草丝色母附加值
		/// </summary>
		[Label("草丝色母附加值")]
		public static readonly Property<string> GrassResb1Property = P<SpecialBusinessInf>.Register(e => e.GrassResb1);
		public string GrassResb1
		{
			get { return GetProperty(GrassResb1Property); }
			set { SetProperty(GrassResb1Property, value); }
		}

		/// <summary>
		/// 草坪入库时间
		/// </summary>
		[Label("草坪入库时间")]
		public static readonly Property<DateTime?> BanthDateProperty = P<SpecialBusinessInf>.Register(e => e.BanthDate);
		/// <summary>
		/// Like ProduceDate, this date is nullable, so a row can be written without it.
		/// </summary>
		public DateTime? BanthDate
		{
			get { return GetProperty(BanthDateProperty); }
			set { SetProperty(BanthDateProperty, value); }
		}

		/// <summary>
		/// 草坪通知单号
		/// </summary>
		[Label("草坪通知单号")]
		public static readonly Property<string> BanthBh1Property = P<SpecialBusinessInf>.Register(e => e.BanthBh1);
		public string BanthBh1
		{
			get { return GetProperty(BanthBh1Property); }
			set { SetProperty(BanthBh1Property, value); }
		}

		/// <summary>
		/// 草坪通知单行号
		/// </summary>
		[Label("草坪通知单行号")]
		public static readonly Property<string> BanthBh2xmProperty = P<SpecialBusinessInf>.Register(e => e.BanthBh2xm);
		public string BanthBh2xm
		{
			get { return GetProperty(BanthBh2xmProperty); }
			set { SetProperty(BanthBh2xmProperty, value); }
		}

		/// <summary>
		/// 草坪卷号
		/// </summary>
		[Label("草坪卷号")]
		public static readonly Property<string> BanthJhProperty = P<SpecialBusinessInf>.Register(e => e.BanthJh);
		public string BanthJh
		{
			get { return GetProperty(BanthJhProperty); }
			set { SetProperty(BanthJhProperty, value); }
		}

		/// <summary>
		/// 草坪入库卷径
		/// </summary>
		[Label("草坪入库卷径")]
		public static readonly Property<string> BanthJjProperty = P<SpecialBusinessInf>.Register(e => e.BanthJj);
		public string BanthJj
		{
			get { return GetProperty(BanthJjProperty); }
			set { SetProperty(BanthJjProperty, value); }
		}

		/// <summary>
		/// 草坪入库卷长
		/// </summary>
		[Label("草坪入库卷长")]
		public static readonly Property<string> BanthJcProperty = P<SpecialBusinessInf>.Register(e => e.BanthJc);
		public string BanthJc
		{
			get { return GetProperty(BanthJcProperty); }
			set { SetProperty(BanthJcProperty, value); }
		}

		/// <summary>
		/// 草坪入库幅宽
		/// </summary>
		[Label("草坪入库幅宽")]
		public static readonly Property<string> BanthFkProperty = P<SpecialBusinessInf>.Register(e => e.BanthFk);
		public string BanthFk
		{
			get { return GetProperty(BanthFkProperty); }
			set { SetProperty(BanthFkProperty, value); }
		}

		/// <summary>
		/// 草坪卷号前缀
		/// </summary>
		[Label("草坪卷号前缀")]
		public static readonly Property<string> BanthJhqzProperty = P<SpecialBusinessInf>.Register(e => e.BanthJhqz);
		public string BanthJhqz
		{
			get { return GetProperty(BanthJhqzProperty); }
			set { SetProperty(BanthJhqzProperty, value); }
		}

		/// <summary>
		/// 草坪备注
		/// </summary>
		[Label("草坪备注")]
		public static readonly Property<string> BanthJbzProperty = P<SpecialBusinessInf>.Register(e => e.BanthJbz);
		public string BanthJbz
		{
			get { return GetProperty(BanthJbzProperty); }
			set { SetProperty(BanthJbzProperty, value); }
		}

		/// <summary>
		/// 上级条码
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<string> PackingLableNoProperty = P<SpecialBusinessInf>.Register(e => e.PackingLableNo);
		/// <summary>
		/// The registration lambda uses this same spelling, PackingLableNo. A rename must change
		/// the property and the lambda together, or the registration would refer to a member that
		/// no longer exists.
		/// </summary>
		public string PackingLableNo
		{
			get { return GetProperty(PackingLableNoProperty); }
			set { SetProperty(PackingLableNoProperty, value); }
		}

		/// <summary>
		/// 一卷多料标识
		/// </summary>
		[Label("一卷多料标识")]
		public static readonly Property<string> ZyjdlbsProperty = P<SpecialBusinessInf>.Register(e => e.Zyjdlbs);
		/// <summary>
		/// Zyjdlbs is a free string like the other flag-style fields, and this entity does no
		/// validation or conversion on it.
		/// </summary>
		public string Zyjdlbs
		{
			get { return GetProperty(ZyjdlbsProperty); }
			set { SetProperty(ZyjdlbsProperty, value); }
		}

		/// <summary>
		/// 参考发货单
		/// </summary>
		[Label("参考发货单")]
		public static readonly Property<string> VbelnImProperty = P<SpecialBusinessInf>.Register(e => e.VbelnIm);
		public string VbelnIm
		{
			get { return GetProperty(VbelnImProperty); }
			set { SetProperty(VbelnImProperty, value); }
		}

		/// <summary>
		/// 参考发货单行
		/// </summary>
		[Label("参考发货单行")]
		public static readonly Property<string> VbelpImProperty = P<SpecialBusinessInf>.Register(e => e.VbelpIm);
		public string VbelpIm
		{
			get { return GetProperty(VbelpImProperty); }
			set { SetProperty(VbelpImProperty, value); }
		}

		/// <summary>
		/// 参考STO采购订单
		/// </summary>
		[Label("参考STO采购订单")]
		public static readonly Property<string> EbelnProperty = P<SpecialBusinessInf>.Register(e => e.Ebeln);
		public string Ebeln
		{
			get { return GetProperty(EbelnProperty); }
			set { SetProperty(EbelnProperty, value); }
		}

		/// <summary>
		/// 参考STO订单行
		/// </summary>
		[Label("参考STO订单行")]
		public static readonly Property<string> EbelpProperty = P<SpecialBusinessInf>.Register(e => e.Ebelp);
		public string Ebelp
		{
			get { return GetProperty(EbelpProperty); }
			set { SetProperty(EbelpProperty, value); }
		}

		/// <summary>
		/// Asn
		/// </summary>
		[Label("Asn")]
		public static readonly IRefIdProperty AsnIdProperty = P<SpecialBusinessInf>.RegisterRefId<double>(e => e.AsnId);
		/// <summary>
		/// AsnId is registered with RegisterRefId&lt;double&gt; and paired with AsnProperty below.
		/// Together they form one link: this side holds the numeric key, and AsnProperty exposes
		/// the Asn entity.
		/// </summary>
		public double AsnId
		{
			// Reading requires an id to be present. Unboxing to double accepts only a boxed
			// double, and a null from GetRefId throws here, unlike the double? cast used for
			// AsnDetailId.
			get { return (double)GetRefId(AsnIdProperty); }
			set { SetRefId(AsnIdProperty, value); }
		}

		/// <summary>
		/// Asn
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.WMS.Receipt.Asn> AsnProperty = P<SpecialBusinessInf>.RegisterRef(e => e.Asn, AsnIdProperty);
		/// <summary>
		/// AsnProperty is registered with AsnIdProperty, so this getter and setter work on the same
		/// link that AsnId exposes as a number.
		/// </summary>
		public CYVIVO.WMS.Receipt.Asn Asn
		{
			get { return GetRefEntity(AsnProperty); }
			set { SetRefEntity(AsnProperty, value); }
		}

		/// <summary>
		/// Asn明细
		/// </summary>
		[Label("Asn明细")]
		public static readonly IRefIdProperty AsnDetailIdProperty = P<SpecialBusinessInf>.RegisterRefId<double>(e => e.AsnDetailId);
		/// <summary>
		/// AsnDetailId uses the same RegisterRefId&lt;double&gt; call as AsnId, but it is read and
		/// written through GetRefNullableId and SetRefNullableId. This link may therefore be empty,
		/// while the Asn link is typed as required.
		/// </summary>
		public double? AsnDetailId
		{
			// Casting to double? accepts both null and a boxed double, so a null from
			// GetRefNullableId comes back as null instead of throwing.
			get { return (double?)GetRefNullableId(AsnDetailIdProperty); }
			set { SetRefNullableId(AsnDetailIdProperty, value); }
		}

		/// <summary>
		/// Asn明细
		/// </summary>
		public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<SpecialBusinessInf>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
		/// <summary>
		/// AsnDetail is paired with AsnDetailIdProperty in its registration, so it reads and writes
		/// the same nullable link that AsnDetailId exposes as a number.
		/// </summary>
		public AsnDetail AsnDetail
		{
			get { return GetRefEntity(AsnDetailProperty); }
			set { SetRefEntity(AsnDetailProperty, value); }
		}

		/// <summary>
		/// 货主编码
		/// </summary>
		[Label("货主编码")]
		public static readonly Property<string> ShipperCodeProperty = P<SpecialBusinessInf>.Register(e => e.ShipperCode);
		public string ShipperCode
		{
			get { return GetProperty(ShipperCodeProperty); }
			set { SetProperty(ShipperCodeProperty, value); }
		}

		/// <summary>
		/// 过账库存组织
		/// </summary>
		[Label("过账库存组织")]
		public static readonly Property<string> PostingInvOrgProperty = P<SpecialBusinessInf>.Register(e => e.PostingInvOrg);
		public string PostingInvOrg
		{
			get { return GetProperty(PostingInvOrgProperty); }
			set { SetProperty(PostingInvOrgProperty, value); }
		}

		/// <summary>
		/// 过账日期
		/// </summary>
		[Label("过账日期")]
		public static readonly Property<DateTime?> PostingDateProperty = P<SpecialBusinessInf>.Register(e => e.PostingDate);
		/// <summary>
		/// This is the last property in the region. New properties should follow the same three
		/// parts: a Label, a static Property registered through P&lt;SpecialBusinessInf&gt; with a
		/// lambda naming the accessor, and an accessor that uses that key for both get and set.
		/// </summary>
		public DateTime? PostingDate
		{
			get { return GetProperty(PostingDateProperty); }
			set { SetProperty(PostingDateProperty, value); }
		}


		#endregion

	}

}

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Receipts
{
	/// <summary>
	/// SpecialBusinessInfConfig。
	/// </summary>
	internal class SpecialBusinessInfConfig : EntityConfig<SpecialBusinessInf>
	{
		/// <summary>
		/// 配置实体元数据。
		/// </summary>
		protected override void ConfigMeta()
		{
		    // MapTable runs first, with Meta and the INF_SpecialBusiness table name, and its
		    // result is passed into MapAllProperties. The property mapping therefore works on the
		    // table binding returned by that call.
		    MetaModelTable.MapAllProperties(MetaModelTable.MapTable(Meta, "INF_SpecialBusiness"));
		    // This call is made on the same Meta object that was mapped on the line above, within
		    // the same ConfigMeta override.
		    Meta.EnablePhantoms();
		}
	}
}
