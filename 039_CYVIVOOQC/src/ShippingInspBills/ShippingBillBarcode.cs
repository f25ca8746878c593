/*
 * Defines the barcode record that belongs to a finished-product inspection bill, plus the query
 * object used to search these records. Each ShippingBillBarcode stores its own barcode, an
 * optional quantity and the bill id. Its other properties are read-only view properties. They pull
 * fields from the referenced ShippingInspBill and from that bill's work order, item, enterprise,
 * resource and work group, so their values follow whatever the bill holds. The criteria class
 * carries three text filters. When it is fetched, it passes itself and its paging info to
 * ShippingInspBillController.GetShipBillBarcodes, which builds the list.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.ShippingInspBills {
    #region 产品检验单条码实体
    /// <summary>
    /// 产品检验单条码实体类
    /// </summary>
    [Serializable]
    [RootEntity,
        ConditionQueryType(typeof(ShippingBillBarcodeCriteria)),
        Label("成品检验产品条码"),
        DisplayMember("Barcode")]
    public class ShippingBillBarcode : DataEntity {
        #region Barcode
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("产品条码"), Required]
        public static readonly Property<string> BarcodeProperty = P<ShippingBillBarcode>.Register(e => e.Barcode);

        /// <summary>
        /// 产品条码
        /// </summary>
        public string Barcode {
            // BarcodeProperty carries the Required attribute, which makes this the one stored
            // field flagged as mandatory for the framework's validation.
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }   //generate by tpl 20181130 8:52:10
        #endregion

        #region Bill
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("成品检验单")]
        public static readonly IRefIdProperty BillIdProperty = P<ShippingBillBarcode>.RegisterRefId(e => e.BillId);

        /// <summary>
        /// 成品检验单
        /// </summary>
        public double BillId {
            // The id is cast to double, so BillId has no null value; BillProperty below is
            // registered on this id.
            get { return (double)this.GetRefId(BillIdProperty); }
            set { this.SetRefId(BillIdProperty, value); }
        }   //generate by tpl 20181130 8:52:10
        #endregion

        #region Bill
        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly RefEntityProperty<ShippingInspBill> BillProperty = P<ShippingBillBarcode>.RegisterRef(e => e.Bill, BillIdProperty);

        /// <summary>
        /// 成品检验单
        /// </summary>
        public ShippingInspBill Bill {
            // Loads the ShippingInspBill for BillId; every view property that follows starts its
            // path from this reference.
            get { return this.GetRefEntity<ShippingInspBill>(BillProperty); }
            set { this.SetRefEntity(BillProperty, value); }
        }   //generate by tpl 20181130 8:52:10
        #endregion

        #region BillNo
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> BillNoProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillNo, p => p.Bill.No);

        /// <summary>
        /// 检验单号
        /// </summary>
        public string BillNo {
            // Registered as a view of Bill.No and given no setter, so it changes only when the
            // bill or BillId changes.
            get { return this.GetProperty(BillNoProperty); }
        }//generate by dotVIEW 20181130 8:52:10

        #endregion
        #region BillWorkOrderNo
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> BillWorkOrderNoProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillWorkOrderNo, p => p.Bill.WorkOrder.No);

        /// <summary>
        /// 工单号
        /// </summary>
        public string BillWorkOrderNo {
            // This one takes two hops, through Bill and then its WorkOrder, so it depends on both
            // references being set.
            get { return this.GetProperty(BillWorkOrderNoProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region BillItemCode
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> BillItemCodeProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillItemCode, p => p.Bill.Item.Code);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string BillItemCode {
            // Reads Bill.Item.Code; BillItemName below reads from the same Item reference.
            get { return this.GetProperty(BillItemCodeProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region BillItemName
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> BillItemNameProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillItemName, p => p.Bill.Item.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string BillItemName {
            // Reads Bill.Item.Name, so it always describes the same item as BillItemCode.
            get { return this.GetProperty(BillItemNameProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region BillBatchNo
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BillBatchNoProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillBatchNo, p => p.Bill.BatchNo);

        /// <summary>
        /// 批次号
        /// </summary>
        public string BillBatchNo {
            // A single hop, like BillNo: the batch number is read directly from the bill.
            get { return this.GetProperty(BillBatchNoProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region BillEnterpriseName
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> BillEnterpriseNameProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillEnterpriseName, p => p.Bill.Enterprise.Name);

        /// <summary>
        /// 车间
        /// </summary>
        public string BillEnterpriseName {
            // The label names a workshop, while the value is taken from Bill.Enterprise.Name.
            get { return this.GetProperty(BillEnterpriseNameProperty); }
        }//generate by dotVIEW 20181130 8:52:10

        #endregion
        #region BillResourceName
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> BillResourceNameProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillResourceName, p => p.Bill.Resource.Name);

        /// <summary>
        /// 产线
        /// </summary>
        public string BillResourceName {
            // Labelled as production line; the value is Bill.Resource.Name.
            get { return this.GetProperty(BillResourceNameProperty); }
        }//generate by dotVIEW 20181130 8:52:10

        #endregion
        #region BillWorkGroupName
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> BillWorkGroupNameProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillWorkGroupName, p => p.Bill.WorkGroup.Name);

        /// <summary>
        /// 班组
        /// </summary>
        public string BillWorkGroupName {
            // Labelled as work group; the value is Bill.WorkGroup.Name.
            get { return this.GetProperty(BillWorkGroupNameProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region BillCreateDate
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("报检时间")]
        public static readonly Property<DateTime> BillCreateDateProperty = P<ShippingBillBarcode>.RegisterView(e => e.BillCreateDate, p => p.Bill.CreateDate);

        /// <summary>
        /// 报检时间
        /// </summary>
        public DateTime BillCreateDate {
            // Typed as non-nullable DateTime and taken from Bill.CreateDate; it is labelled as the
            // inspection-request time.
            get { return this.GetProperty(BillCreateDateProperty); }
        }//generate by dotVIEW 20181130 8:52:09

        #endregion
        #region Qty
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal?> QtyProperty = P<ShippingBillBarcode>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty {
            // Qty is a nullable decimal stored on the barcode itself, so a barcode can exist with
            // no quantity.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }   //generate by tpl 20181130 8:52:09
        #endregion
    }
    #region 产品检验单条码查询实体
    /// <summary>
    /// 产品检验单条码查询实体类
    /// </summary>
    [Serializable]
    [QueryEntity,
        Label("成品检验产品条码"),
        DisplayMember("ItemBarcode")]
    public class ShippingBillBarcodeCriteria : Criteria {
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("产品条码")]
        public static readonly Property<string> ItemBarcodeProperty = P<ShippingBillBarcodeCriteria>.Register(e => e.ItemBarcode);
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderSnProperty = P<ShippingBillBarcodeCriteria>.Register(e => e.WorkOrderSn);
        /// <summary>
        /// 属性变量
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> InspNoProperty = P<ShippingBillBarcodeCriteria>.Register(e => e.InspNo);

        /// <summary>
        /// 产品条码
        /// </summary>
        public string ItemBarcode
        {
            // The criteria class applies none of its filters itself; they reach the query only
            // because Fetch passes the whole object to the controller.
            get
            {
                return this.GetProperty(ItemBarcodeProperty);
            }
            set
            {
                this.SetProperty(ItemBarcodeProperty, value);
            }
        }//generate by tpl 20181121 14:49:25

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderSn
        {
            // This filter shares its 工单号 label with the entity's BillWorkOrderNo view property.
            get
            {
                return this.GetProperty(WorkOrderSnProperty);
            }
            set
            {
                this.SetProperty(WorkOrderSnProperty, value);
            }
        }//generate by tpl 20181121 14:49:25

        /// <summary>
        /// 检验单号
        /// </summary>
        public string InspNo
        {
            // This filter shares its 检验单号 label with the entity's BillNo view property.
            get
            {
                return this.GetProperty(InspNoProperty);
            }
            set
            {
                this.SetProperty(InspNoProperty, value);
            }
        }//generate by tpl 20181121 14:49:25

        /// <summary>
        /// Overrides the framework's fetch for this query entity and delegates all query work to
        /// the shipping-bill controller, including the paging held in PagingInfo.
        /// </summary>
        protected override EntityList Fetch() {
            // The controller is resolved from the service container again on every fetch instead
            // of being cached.
            var ctrl = AppRuntime.Service.Resolve<ShippingInspBillController>();
            // Filter values, empty or null ones included, go through unchanged; turning them into
            // conditions and pages is left to GetShipBillBarcodes.
            return ctrl.GetShipBillBarcodes(this, this.PagingInfo);
        }
    }
    #endregion
    #endregion
}
