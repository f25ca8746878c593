/*
 * Models one serial-number line of a shipping order as a DataEntity whose fields are registered as
 * managed properties and read or written through GetProperty and SetProperty rather than backing
 * fields. Stored values such as line number, quantity, shipment and receive flags, lot, packing
 * number and device id sit beside reference ids for the item, the parent detail row and the
 * shipper. View properties pull values such as the item's specification or the shipper's name
 * through those references, so they expose only getters and change only when the referenced id or
 * entity changes. The R_ members flatten related values for printing using null-conditional
 * access.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderSn : DataEntity
    {

        #region 属性  
        // 行号

        [Required, MaxLength(80), Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ShippingOrderSn>.Register(e => e.LineNo);



        /// <summary>
        /// Quantity goes through the managed property store, so whatever is registered on
        /// QtyProperty applies to every read and assignment.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }



        //来源
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<ShippingOrderSn>.Register(e => e.SourceType);


        //物料
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingOrderSn>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            // The stored reference id is cast to double, and writes go through SetRefId so the id
            // stays the value ItemProperty resolves the Item from.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registered against ItemIdProperty, so Item and ItemId describe one link: the id is
        /// stored and the entity is resolved from it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingOrderSn>.RegisterRef(e => e.Item, ItemIdProperty);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }



        //物料规格型号
        [Label("物料规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ShippingOrderSn>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// Links this serial line to its parent detail row; DetailOrderNo and DetailOrderLineNo are
        /// read through this link.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }





        //是否发货
        [Label("是否发货")]        
        public static readonly Property<bool> IsShipmentProperty = P<ShippingOrderSn>.Register(e => e.IsShipment);
        public bool IsShipment
        {
            get { return GetProperty(IsShipmentProperty); }
            set { SetProperty(IsShipmentProperty, value); }
        }

        /// <summary>
        /// Nullable, so a line can exist without a shipper; while it is null, R_ShipperCode and
        /// R_ShipperName return null.
        /// </summary>
        public double? ShipperId
        {
            get { return (double?)GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }


        /// <summary>
        /// Nullable date, so an unset shipping date is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? ShippingDate
        {
            get { return GetProperty(ShippingDateProperty); }
            set { SetProperty(ShippingDateProperty, value); }
        }

        //已接收
        [Label("已接收")]       
        public static readonly Property<bool> IsReceiveProperty = P<ShippingOrderSn>.Register(e => e.IsReceive);

        //生产批次
        [Label("生产批次")]
        public static readonly Property<string> ProduceLotProperty = P<ShippingOrderSn>.Register(e => e.ProduceLot);
        public string ProduceLot
        {
            get { return GetProperty(ProduceLotProperty); }
            set { SetProperty(ProduceLotProperty, value); }
        }

        //发货装箱
        [Label("发货装箱")]
        public static readonly Property<bool> IsDeliveryPackingProperty = P<ShippingOrderSn>.Register(e => e.IsDeliveryPacking);

        //是否出库采集
        [Label("是否出库采集")]
        public static readonly Property<bool> IsCollectProperty = P<ShippingOrderSn>.Register(e => e.IsCollect);

        //装箱单号
        [Label("装箱单号")]
        public static readonly Property<string> RePackingNoProperty = P<ShippingOrderSn>.Register(e => e.RePackingNo);
        public string RePackingNo
        {
            get { return GetProperty(RePackingNoProperty); }
            set { SetProperty(RePackingNoProperty, value); }
        }

        //样机借用内码
        [Label("样机借用内码")]
        public static readonly Property<string> DeviceIdProperty = P<ShippingOrderSn>.Register(e => e.DeviceId);
        public string DeviceId
        {
            get { return GetProperty(DeviceIdProperty); }
            set { SetProperty(DeviceIdProperty, value); }
        }

        /// <summary>
        /// Getter only: the state is read from DetailOrderStateProperty and has no setter on this
        /// type.
        /// </summary>
        public ShippingOrderState DetailOrderState
        {
            get { return GetProperty(DetailOrderStateProperty); }
        }


        //明细相关单号
        [Label("明细相关单号")]
        public static readonly Property<string> DetailOrderNoProperty = P<ShippingOrderSn>.RegisterView(e => e.DetailOrderNo, p => p.ShippingOrderDetail.OrderNo);
        /// <summary>
        /// A view value taken from the parent detail's OrderNo through ShippingOrderDetail, which
        /// is why it has no setter.
        /// </summary>
        public string DetailOrderNo
        {
            get { return GetProperty(DetailOrderNoProperty); }
        }

        //明细相关单行号
        [Label("明细相关单行号")]
        public static readonly Property<string> DetailOrderLineNoProperty = P<ShippingOrderSn>.RegisterView(e => e.DetailOrderLineNo, p => p.ShippingOrderDetail.OrderLineNo);
        public string DetailOrderLineNo
        {
            get { return GetProperty(DetailOrderLineNoProperty); }
        }

        //发货人工号
        [Label("发货人工号")]
        public static readonly Property<string> ShipperCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ShipperCode, p => p.Shipper.Code);
        /// <summary>
        /// Resolved from Shipper.Code through ShipperId; it follows the shipper record rather than
        /// holding its own copy.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        //发货人姓名
        [Label("发货人姓名")]
        public static readonly Property<string> ShipperNameProperty = P<ShippingOrderSn>.RegisterView(e => e.ShipperName, p => p.Shipper.Name);
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
        }

        //机器型号
        [Label("机器型号")]
        public static readonly Property<string> UdiModelNameProperty = P<ShippingOrderSn>.RegisterView(e => e.UdiModelName, p => p.Item.UdiModel);
        /// <summary>
        /// Reads the item's UdiModel field through the Item reference.
        /// </summary>
        public string UdiModelName
        {
            get { return GetProperty(UdiModelNameProperty); }
        }
        #endregion

        #region 打印字段
        // 单据打印的字段（R_ 前缀），取值与打印转换一致
        public string R_ItemCode => this.Item?.Code;
        /// <summary>
        /// Like R_ItemCode, each R_ member uses ?. so a missing related entity yields null instead
        /// of throwing.
        /// </summary>
        public string R_ItemName => this.Item?.Name;
        public string R_ShippingOrderDetailLineNo => this.ShippingOrderDetail?.LineNo;
        /// <summary>
        /// Chains two references; the result is null if either the detail row or its item is
        /// absent.
        /// </summary>
        public string R_ShippingOrderDetailItemCode => this.ShippingOrderDetail?.Item?.Code;
        /// <summary>
        /// Reaches the order header's number, one level above the detail row this line links to.
        /// </summary>
        public string R_ShippingOrderNo => this.ShippingOrder?.No;
        public string R_ShipperCode => this.Shipper?.Code;
        public string R_ShipperName => this.Shipper?.Name;
        #endregion
    }  
}
