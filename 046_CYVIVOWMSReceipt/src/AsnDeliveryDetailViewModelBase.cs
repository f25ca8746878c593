/*
 * Holds one Asn delivery line as a serializable view model: its number and line number,
 * destination and source ERP sub-warehouses, quantity counters, purchase-order ids, lot data and
 * source outsourcing-order fields. Every value is stored through a static descriptor registered
 * with P<AsnDeliveryDetailViewModelBase>. Each CLR property forwards to GetProperty/SetProperty or
 * to the reference helpers using its own descriptor, so the class declares no backing fields. Each
 * warehouse link pairs an id descriptor with an entity descriptor bound to it. No member computes,
 * validates or relates one value to another; callers set and read each field directly.
 */
using System;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.PO;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory;
using CYVIVO.Resources;
using CYVIVO.Packages;
using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.MES;
using CYVIVO.QMS;
using CYVIVO.DataSync;
using CYVIVO.LES;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Derives from AsnViewModelBase and adds only registered properties, with no constructor or
    /// overrides; the attributes mark it serializable and a root entity.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class AsnDeliveryDetailViewModelBase : AsnViewModelBase
    {
        /// <summary>
        /// The lambda binds this descriptor to the AsnNo property, and the Label text is the
        /// caption; every descriptor below is registered the same way.
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.AsnNo);

        public string AsnNo
        {
            // The getter and setter must name the same descriptor, or reads and writes would go to
            // different slots in the property store.
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.LineNo);

        public string LineNo
        {
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Id half of the destination sub-warehouse reference, registered with a double key and
        /// ReferenceType.Normal.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<AsnDeliveryDetailViewModelBase>.RegisterRefId<double>(e => e.ToErpWarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Entity half of the same reference; passing ToErpWarehouseIdProperty binds it to that id,
        /// so ToErpWarehouseId and ToErpWarehouse describe one link.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<AsnDeliveryDetailViewModelBase>.RegisterRef<ErpWarehouse>(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);

        public double? ToErpWarehouseId
        {
            // The result of GetRefNullableId is cast to double? to match the double key registered
            // above; null means no warehouse is linked.
            get { return (double?)this.GetRefNullableId(ToErpWarehouseIdProperty); }
            set
            {
                this.SetRefNullableId(ToErpWarehouseIdProperty, value);
            }
        }

        public ErpWarehouse ToErpWarehouse
        {
            // Reads the linked ErpWarehouse through the entity descriptor, which relies on the id
            // descriptor it was registered against.
            get { return this.GetRefEntity(ToErpWarehouseProperty); }
            set
            {
                this.SetRefEntity(ToErpWarehouseProperty, value);
            }
        }

        /// <summary>
        /// Source (transfer-out) sub-warehouse link, built like the destination pair but with its
        /// own descriptors, so the two links hold separate values.
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<AsnDeliveryDetailViewModelBase>.RegisterRefId<double>(e => e.SourceErpWarehouseId, ReferenceType.Normal);

        public static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<AsnDeliveryDetailViewModelBase>.RegisterRef<ErpWarehouse>(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);

        /// <summary>
        /// 调出ERP子库
        /// </summary>
        public double? SourceErpWarehouseId
        {
            get { return (double?)this.GetRefNullableId(SourceErpWarehouseIdProperty); }
            set
            {
                this.SetRefNullableId(SourceErpWarehouseIdProperty, value);
            }
        }

        public ErpWarehouse SourceErpWarehouse
        {
            get { return this.GetRefEntity(SourceErpWarehouseProperty); }
            set
            {
                this.SetRefEntity(SourceErpWarehouseProperty, value);
            }
        }

        /// <summary>
        /// Quantities labeled (主) are decimal? and can be null when unset, as distinct from zero;
        /// no code here sums or checks them against each other.
        /// </summary>
        [Label("取消数量(主)")]
        public static readonly Property<decimal?> CancelQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.CancelQty);

        /// <summary>
        /// 取消数量
        /// </summary>
        public decimal? CancelQty
        {
            get { return this.GetProperty(CancelQtyProperty); }
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        [Label("已收数量(主)")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.ReceiveQty);

        /// <summary>
        /// 已收数
        /// </summary>
        public decimal? ReceiveQty
        {
            get { return this.GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        [Label("合格数量(主)")]
        public static readonly Property<decimal?> PassQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.PassQty);

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal? PassQty
        {
            get { return this.GetProperty(PassQtyProperty); }
            set { this.SetProperty(PassQtyProperty, value); }
        }

        [Label("不合格数(主)")]
        public static readonly Property<decimal?> FailQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.FailQty);

        /// <summary>
        /// 不合格数
        /// </summary>
        public decimal? FailQty
        {
            get { return this.GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        [Label("来料退货数(主)")]
        public static readonly Property<decimal?> ReturnQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.ReturnQty);

        /// <summary>
        /// 来料退货数
        /// </summary>
        public decimal? ReturnQty
        {
            get { return this.GetProperty(ReturnQtyProperty); }
            set { this.SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Unlike the neighboring quantities, this is a non-nullable decimal, so it has no null
        /// state to mark an unset value.
        /// </summary>
        [Label("取消接收数量")]
        public static readonly Property<decimal> CancelRecQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.CancelRecQty);

        public decimal CancelRecQty
        {
            get { return this.GetProperty(CancelRecQtyProperty); }
            set { this.SetProperty(CancelRecQtyProperty, value); }
        }

        [Label("已上架数(主)")]
        public static readonly Property<decimal?> GroupQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.GroupQty);

        /// <summary>
        /// 已上架数
        /// </summary>
        public decimal? GroupQty
        {
            get { return this.GetProperty(GroupQtyProperty); }
            set { this.SetProperty(GroupQtyProperty, value); }
        }

        /// <summary>
        /// These ids are plain double? properties, not reference properties, so the class exposes
        /// only the raw id and no linked entity.
        /// </summary>
        [Label("采购订单Id")]
        public static readonly Property<double?> PurchaseOrderIdProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.PurchaseOrderId);

        /// <summary>
        /// 采购订单Id
        /// </summary>
        public double? PurchaseOrderId
        {
            // Calls GetProperty without the this. qualifier, which resolves to the same inherited
            // method the other accessors use.
            get { return GetProperty(PurchaseOrderIdProperty); }
            set { SetProperty(PurchaseOrderIdProperty, value); }
        }

        [Label("采购订单明细Id")]
        public static readonly Property<double?> PurchaseOrderDetailIdProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.PurchaseOrderDetailId);

        public double? PurchaseOrderDetailId
        {
            get { return this.GetProperty(PurchaseOrderDetailIdProperty); }
            set { this.SetProperty(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// A bool, so it always reads as true or false and has no null state.
        /// </summary>
        [Label("是否生成标签")]
        public static readonly Property<bool> IsGenerateProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.IsGenerate);

        /// <summary>
        /// 是否生成标签
        /// </summary>
        public bool IsGenerate
        {
            get { return this.GetProperty(IsGenerateProperty); }
            set { this.SetProperty(IsGenerateProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Remark and FEntryNote are two distinct string slots, labeled as the general remark and
        /// the line remark.
        /// </summary>
        [Label("明细备注")]
        public static readonly Property<string> FEntryNoteProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.FEntryNote);

        /// <summary>
        /// 明细备注
        /// </summary>
        public string FEntryNote
        {
            get { return this.GetProperty(FEntryNoteProperty); }
            set { this.SetProperty(FEntryNoteProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal like CancelRecQty, so it cannot be left null.
        /// </summary>
        [Label("样本破坏数")]
        public static readonly Property<decimal> SampleDestructQtyProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.SampleDestructQty);

        /// <summary>
        /// 样本破坏数
        /// </summary>
        public decimal SampleDestructQty
        {
            get { return this.GetProperty(SampleDestructQtyProperty); }
            set { this.SetProperty(SampleDestructQtyProperty, value); }
        }

        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.ItemManagerName);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName
        {
            get { return this.GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// Lot fields: LotCode and LotAtt08 are strings with no format check here, and ProduceDate
        /// below is a nullable DateTime.
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.LotCode);

        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<AsnDeliveryDetailViewModelBase>.Register(e => e.LotAtt08);

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08
        {
            get { return this.GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        [Label("生产日期")]
        public static readonly Property<DateTime?> ProduceDateProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.ProduceDate);

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDate
        {
            get { return this.GetProperty(ProduceDateProperty); }
            set { this.SetProperty(ProduceDateProperty, value); }
        }

        /// <summary>
        /// These fields hold the source outsourcing-order and purchase-order numbers and item text
        /// as plain strings, not references, so they carry no link back to those records.
        /// </summary>
        [Label("源委外订单号")]
        public static readonly Property<string> BillFullNoProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.BillFullNo);

        /// <summary>
        /// 源委外订单号
        /// </summary>
        public string BillFullNo
        {
            get { return this.GetProperty(BillFullNoProperty); }
            set { this.SetProperty(BillFullNoProperty, value); }
        }

        [Label("源采购订单")]
        public static readonly Property<string> PoFullNoProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.PoFullNo);

        /// <summary>
        /// 源采购订单
        /// </summary>
        public string PoFullNo
        {
            get { return this.GetProperty(PoFullNoProperty); }
            set { this.SetProperty(PoFullNoProperty, value); }
        }

        [Label("源委外产品编码")]
        public static readonly Property<string> OutItemCodeProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.OutItemCode);

        /// <summary>
        /// 源委外产品编码
        /// </summary>
        public string OutItemCode
        {
            get { return this.GetProperty(OutItemCodeProperty); }
            set { this.SetProperty(OutItemCodeProperty, value); }
        }

        [Label("源委外产品名称")]
        public static readonly Property<string> OutItemNameProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.OutItemName);

        /// <summary>
        /// 源委外产品名称
        /// </summary>
        public string OutItemName
        {
            get { return this.GetProperty(OutItemNameProperty); }
            set { this.SetProperty(OutItemNameProperty, value); }
        }

        [Label("源委外产品规格型号")]
        public static readonly Property<string> OutSpecificationModelProperty = P<AsnDeliveryDetailViewModelBase>.Register(e => e.OutSpecificationModel);

        /// <summary>
        /// 源委外产品规格型号
        /// </summary>
        public string OutSpecificationModel
        {
            // Like every accessor here, the setter passes the value straight to SetProperty, with
            // no trimming or validation.
            get { return this.GetProperty(OutSpecificationModelProperty); }
            set { this.SetProperty(OutSpecificationModelProperty, value); }
        }
    }
}
