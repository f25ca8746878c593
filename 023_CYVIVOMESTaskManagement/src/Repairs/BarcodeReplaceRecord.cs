/*
 * Defines a stored root entity that records one serial-number swap: the old and new SN strings,
 * the Barcode it concerns, when it happened, the Employee who did it and the WorkOrder it belongs
 * to. Each value is a static registered property plus an instance wrapper that reads and writes
 * through GetProperty/SetProperty or the reference helpers. Static initialisation registers every
 * field before any instance uses its wrapper. The ERP order and line numbers are read-only views
 * along the WorkOrder reference, and BarcodeReplaceRecordConfig maps all registered properties to
 * the BC_REPLACE_REC table.
 */
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// Sn替换记录
    /// </summary>
    [Serializable]
    [Label("Sn置换记录")]
    [CriteriaQuery]
    [RootEntity]
    public class BarcodeReplaceRecord : DataEntity
    {
        /// <summary>
        /// 旧的sn 
        /// </summary>
        [Label("旧SN")]  
        public static readonly Property<string> OldBarcodeProperty = P<BarcodeReplaceRecord>.Register(e => e.OldBarcode);

        /// <summary>
        /// OldBarcode and NewBarcode are kept as plain strings with no link to a Barcode entity.
        /// Only Sn below is a reference.
        /// </summary>
        public string OldBarcode
        {
            get { return GetProperty(OldBarcodeProperty); }
            set { this.SetProperty(OldBarcodeProperty, value); }
        }

        /// <summary>
        /// 新的sn
        /// </summary>
        [Label("新SN")]
        public static readonly Property<string> NewBarcodeProperty = P<BarcodeReplaceRecord>.Register(e => e.NewBarcode);
        public string NewBarcode
        {
            get { return GetProperty(NewBarcodeProperty); }
            set { this.SetProperty(NewBarcodeProperty, value); }
        }

        /// <summary>
        /// sn外码
        /// </summary>
        [Label("Sn")]
        public static readonly IRefIdProperty SnIdProperty = P<BarcodeReplaceRecord>.RegisterRefId(e => e.SnId);
        /// <summary>
        /// SnId is a non-nullable double, so the property type gives no null for "no barcode".
        /// RepariRecord uses double? where a reference may be absent.
        /// </summary>
        public double SnId
        {
            get { return GetRefId(SnIdProperty); }
            set { SetRefId(SnIdProperty, value); }
        }
        /// <summary>
        /// Sn is registered on SnIdProperty, so the Barcode reference and SnId share one stored key
        /// rather than holding two separate values.
        /// </summary>
        public static readonly RefEntityProperty<Barcode> SnProperty = P<BarcodeReplaceRecord>.RegisterRef(e => e.Sn, SnIdProperty);
        public Barcode Sn
        {
            get { return GetRefEntity(SnProperty); }
            set { this.SetRefEntity(SnProperty, value); }
        }


        /// <summary>
        /// 替换时间
        /// </summary>
        [Label("置换时间")]
        public static readonly Property<DateTime> ReplaceTimeProperty = P<BarcodeReplaceRecord>.Register(e => e.ReplaceTime);
        /// <summary>
        /// Nothing in this class fills ReplaceTime, so whoever creates the record must set it.
        /// </summary>
        public DateTime ReplaceTime
        {
            get { return GetProperty(ReplaceTimeProperty); }
            set { this.SetProperty(ReplaceTimeProperty, value); }
        }


        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<BarcodeReplaceRecord>.RegisterRefId(e => e.OperatorId);
        public double OperatorId
        {
            get { return GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }
        /// <summary>
        /// This is the same id-plus-reference pair as Sn. Operator is keyed by OperatorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<BarcodeReplaceRecord>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { this.SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BarcodeReplaceRecord>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// ErpWorkOrderNo and ErpWorkOrderLineNo below are read through this reference, so they
        /// follow whichever WorkOrder is set here.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<BarcodeReplaceRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// ERP工单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<BarcodeReplaceRecord>.RegisterView(e => e.ErpWorkOrderNo, p => p.WorkOrder.ErpWorkOrderNo);
        /// <summary>
        /// It has no setter, because RegisterView binds it to the path WorkOrder.ErpWorkOrderNo. To
        /// change the value shown, change WorkOrder.
        /// </summary>
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
        }

        /// <summary>
        /// ERP工单行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<BarcodeReplaceRecord>.RegisterView(e => e.ErpWorkOrderLineNo, p => p.WorkOrder.ErpWorkOrderLineNo);
        /// <summary>
        /// This is a read-only view like ErpWorkOrderNo, taken from WorkOrder.ErpWorkOrderLineNo.
        /// </summary>
        public string ErpWorkOrderLineNo
        {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
        }

    }

    /// <summary>
    /// Supplies the persistence metadata for BarcodeReplaceRecord through the ConfigMeta override.
    /// </summary>
    internal class BarcodeReplaceRecordConfig : EntityConfig<BarcodeReplaceRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every property registered on the entity. A property added to
            // the class is therefore included in the BC_REPLACE_REC mapping without further code
            // here.
            Meta.MapTable("BC_REPLACE_REC")
                   .MapAllProperties();

            // This runs after the table mapping, within the same ConfigMeta, as in the other two
            // config classes here.
            Meta.EnablePhantoms();
        }
    }
}
