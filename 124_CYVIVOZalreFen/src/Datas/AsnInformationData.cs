/*
 * Plain data carriers for an ASN document. AsnInfoData holds the header fields plus four child
 * collections, and AsnDeliveryDetailInfo describes one line of AsnDeliveryDetailInfoList. Neither
 * class has constructors, logic or validation, so every value is whatever the caller assigns. The
 * three lists and AsnScheduleInfo start as null and must be created before items are added.
 * Identifiers are held as double, and optional values use Nullable so that an absent value stays
 * distinct from zero.
 */
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Datas
{
    /// <summary>
    /// Asn单数据
    /// </summary>
    public class AsnInfoData
    {
        /// <summary>
        /// Held as double, like WarehouseId, SupplierId and ReleaserId, so code copying ids between
        /// these types and other models has to convert them consistently.
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// Plain flag with no effect inside this class; nothing here excludes deleted records, so
        /// any consumer must check it itself.
        /// </summary>
        public bool IsDelete { get; set; }

        public string No { get; set; }

        /// <summary>
        /// OrderType, AsnSource, PriorityType and AsnState are non-nullable enums, so an unassigned
        /// instance reads as each enum's zero value rather than as missing.
        /// </summary>
        public OrderType OrderType { get; set; }

        public string SourceKey { get; set; }

        public string SourceNo { get; set; }

        public string TransactionCode { get; set; }

        public string ShipperCode { get; set; }

        public string ShipperName { get; set; }

        public Nullable<DateTime> DeliveryDate { get; set; }

        public string Connecter { get; set; }

        /// <summary>
        /// IsRelease, ReleaseDate and the three Releaser fields are independent setters; setting
        /// one does not fill or clear the others.
        /// </summary>
        public bool IsRelease { get; set; }

        public Nullable<DateTime> ReleaseDate { get; set; }

        public string Remark { get; set; }

        public string RequireNo { get; set; }

        public bool IsBlind { get; set; }

        public bool IsDelivery { get; set; }

        public Nullable<double> ReleaserId { get; set; }

        public string ReleaserCode { get; set; }

        public string ReleaserName { get; set; }

        public AsnSource AsnSource { get; set; }

        public PriorityType PriorityType { get; set; }

        public AsnState AsnState { get; set; }

        /// <summary>
        /// Non-nullable, so it reads 0 when unassigned, while SupplierId can be null to mean no
        /// supplier.
        /// </summary>
        public double WarehouseId { get; set; }

        public string WarehouseCode { get; set; }

        public Nullable<double> SupplierId { get; set; }

        public string SupplierCode { get; set; }

        public Nullable<GoodsPrepareState> PrepareState { get; set; }

        public Nullable<DateTime> ShipmentDate { get; set; }

        public bool IsEnableDelivery { get; set; }

        public string ProjectNo { get; set; }

        public string TaskNo { get; set; }

        /// <summary>
        /// A single string on the header, whereas each delivery line carries its own
        /// ShippingOrderNo; nothing here keeps the two in agreement.
        /// </summary>
        public string ShippingOrderNos { get; set; }

        public bool IsFinishCross { get; set; }

        public bool IsSourceReturn { get; set; }

        public bool IsReceiveNg { get; set; }

        public Nullable<DateTime> CloseTime { get; set; }

        /// <summary>
        /// Non-nullable, so an unassigned value is DateTime.MinValue rather than null, unlike
        /// CloseTime and the other optional dates.
        /// </summary>
        public DateTime UpdateDate { get; set; }

        #region 子集

        #region 送货单明细

        /// <summary>
        /// 送货单明细
        /// </summary>
        public List<AsnDeliveryDetailInfo> AsnDeliveryDetailInfoList { get; set; }

        #endregion 送货单明细

        #region 送货单物料明细

        /// <summary>
        /// 送货单物料明细
        /// </summary>
        public List<AsnDetailInfo> AsnDetailInfoList { get; set; }

        #endregion 送货单物料明细

        #region 送货单序列号明细

        /// <summary>
        /// 送货单序列号明细
        /// </summary>
        public List<AsnSnInfo> AsnSnInfoList { get; set; }

        #endregion 送货单序列号明细

        #region 送货单时间信息

        /// <summary>
        /// 送货单时间信息
        /// </summary>
        public AsnScheduleInfo AsnScheduleInfo { get; set; }

        #endregion 送货单时间信息

        #endregion 子集
    }

    /// <summary>
    /// 收货单收货送货单明细
    /// </summary>
    public class AsnDeliveryDetailInfo
    {
        /// <summary>
        /// Line identifier, also a double; it is separate from the owning header's Id, which is not
        /// stored on the line.
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 预计到货数量
        /// </summary>
        public decimal ExpectQty { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal ReceiveQty { get; set; }

        /// <summary>
        /// 取消收货数量
        /// </summary>
        public decimal CancelQty { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public Nullable<double> PurchaseOrderId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string PurchaseOrderNo { get; set; }

        /// <summary>
        /// 订单行ID
        /// </summary>
        public Nullable<double> PurchaseOrderDetailId { get; set; }

        /// <summary>
        /// 订单行号
        /// </summary>
        public string PurchaseOrderDetailLineNo { get; set; }

        /// <summary>
        /// 判定合格数量
        /// </summary>
        public Nullable<decimal> PassQty { get; set; }

        /// <summary>
        /// 判定不合格数量
        /// </summary>
        public Nullable<decimal> FailQty { get; set; }

        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal ReturnQty { get; set; }

        /// <summary>
        /// 收货组数
        /// </summary>
        public Nullable<decimal> GroupQty { get; set; }

        /// <summary>
        /// 业务系统订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 业务系统订单行号
        /// </summary>
        public string OrderLineNo { get; set; }

        /// <summary>
        /// 自定义属性名
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 自定义属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 提货单号
        /// </summary>
        public string ShippingOrderNo { get; set; }

        /// <summary>
        /// This flag and the package-rule fields below are non-nullable, so an unassigned line
        /// reads false and 0 rather than unknown.
        /// </summary>
        public bool IsNeedIqc { get; set; }

        public double ItemPackageRuleId { get; set; }

        public string ItemPackageRuleCode { get; set; }

        public double ItemPackageRuleDetailId { get; set; }

        public string PackRuleDetailUnitCode { get; set; }

        /// <summary>
        /// Quantities here are decimal while ids are double; mixing the two in arithmetic needs an
        /// explicit conversion.
        /// </summary>
        public decimal ItemPackQty { get; set; }

        /// <summary>
        /// 送货单行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 转换分子
        /// </summary>
        public Nullable<decimal> Numerator { get; set; }

        /// <summary>
        /// 转换分母
        /// </summary>
        public Nullable<decimal> Denominator { get; set; }

        /// <summary>
        /// 转换系数
        /// </summary>
        public Nullable<decimal> ConvertFigre { get; set; }

        /// <summary>
        /// 转入方ERP仓库
        /// </summary>
        public Nullable<double> ToErpWarehouseId { get; set; }

        /// <summary>
        /// 转入方ERP仓库
        /// </summary>
        public string ToErpWarehouseCode { get; set; }

        /// <summary>
        /// 来源方ERP仓库
        /// </summary>
        public Nullable<double> SourceErpWarehouseId { get; set; }

        /// <summary>
        /// 来源方ERP仓库
        /// </summary>
        public string SourceErpWarehouseCode { get; set; }

        /// <summary>
        /// SourceKey and SourceNo repeat the header fields of the same names per line; copying the
        /// header does not update them.
        /// </summary>
        public string SourceKey { get; set; }

        public string SourceNo { get; set; }

        /// <summary>
        /// Defaults to false when a line is built without it.
        /// </summary>
        public bool IsGift { get; set; }
    }
}
