/*
 * Backs a two-step scan dialog that binds a critical component to a finished product. A product SN
 * must exist as a barcode of the current work order, and a component SN must exist as an item
 * label of the same work order and must not already be bound to that product. Each SN property
 * runs its check in a change callback. A failed check clears the scanned field and shows the
 * error. A good product scan raises Focused, and a good component scan sets ComponentItemId and
 * then invokes CloseConfirmed. WorkOrderId has to be set before scanning, while ProductModelId and
 * ProcessId only narrow the duplicate check.
 */
using System;
using System.CodeDom;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items.ProductModels;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    #region Domain
    [RootEntity]
    [Serializable]
    [Label("关重件绑定")]
    public class CriticalComponentBindViewModel : ViewModel, IFocusTrigger
    {
        /// <summary>
        /// Raises Focused with empty args and leaves any reaction to subscribers; the product-SN
        /// callback calls it after a successful check.
        /// </summary>
        public void FocuseBarcode()
        {
            Focused?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>工单</summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<CriticalComponentBindViewModel>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Registered against WorkOrderIdProperty, which pairs the WorkOrder entity with that id.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<CriticalComponentBindViewModel>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        public double? WorkOrderId
        {
            get
            {
                return (double?)GetRefNullableId(WorkOrderIdProperty);
            }
            set
            {
                SetRefNullableId(WorkOrderIdProperty, value);
            }
        }
        public WorkOrder WorkOrder
        {
            get
            {
                return GetRefEntity<WorkOrder>(WorkOrderProperty);
            }
            set
            {
                SetRefEntity(WorkOrderProperty, value);
            }
        }

        /// <summary>工序</summary>
        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<CriticalComponentBindViewModel>.Register(e => e.ProcessId);
        public double? ProcessId
        {
            get
            {
                return GetProperty(ProcessIdProperty);
            }
            set
            {
                SetProperty(ProcessIdProperty, value);
            }
        }

        /// <summary>产品物料</summary>
        [Label("产品物料")]
        public static readonly Property<double?> ItemIdProperty = P<CriticalComponentBindViewModel>.Register(e => e.ItemId);
        public double? ItemId
        {
            get
            {
                return GetProperty(ItemIdProperty);
            }
            set
            {
                SetProperty(ItemIdProperty, value);
            }
        }

        /// <summary>产品机型</summary>
        [Label("产品机型")]
        public static readonly Property<double?> ProductModelIdProperty = P<CriticalComponentBindViewModel>.Register(e => e.ProductModelId);
        public double? ProductModelId
        {
            get
            {
                return GetProperty(ProductModelIdProperty);
            }
            set
            {
                SetProperty(ProductModelIdProperty, value);
            }
        }

        /// <summary>成品SN</summary>
        [Label("扫描成品SN")]
        public static readonly Property<string> ProductSnProperty = P<CriticalComponentBindViewModel>.Register(e => e.ProductSn, new PropertyMetadata<string>()
        {
            PropertyChangedCallBack =
               (s, e) => (s as CriticalComponentBindViewModel).OnProductSnChanged(e)
        });
        public string ProductSn
        {
            get
            {
                return GetProperty(ProductSnProperty);
            }
            set
            {
                SetProperty(ProductSnProperty, value);
            }
        }

        /// <summary>
        /// Runs after every ProductSn change. The empty check on entry also ends the second call
        /// that comes when the catch block resets ProductSn to null, so the reset does not loop.
        /// </summary>
        private void OnProductSnChanged(ManagedPropertyChangedEventArgs e)
        {
            if (ProductSn.IsNullOrEmpty()) return;
            try
            {
                //成品条码必须存在且归属该工单
                if (WorkOrderId == null)
                    throw new ValidationException("工单信息缺失，无法验证SN。");
                // The match below is on work order id only: a barcode on work order 12, scanned
                // while WorkOrderId is 13, is rejected.
                var barcode = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(ProductSn);
                if (barcode == null)
                    throw new ValidationException("条码【{0}】不存在。".L10nFormat(ProductSn));
                if (barcode.WorkOrderId != WorkOrderId)
                    throw new ValidationException("条码【{0}】不属于当前工单。".L10nFormat(ProductSn));
                FocuseBarcode();
            }
            catch (Exception err)
            {
                // A rejected SN never stays as the scanned product, so a component scanned next
                // fails with the scan-product-first message.
                ProductSn = null;
                ClientRuntime.MessageService.ShowError(err.Message);
            }
        }


        /// <summary>
        /// Invoked only after a component SN passes every check and after ComponentItemId is set;
        /// if it is null the call is skipped.
        /// </summary>
        public Action CloseConfirmed
        {
            get; set;
        }
        /// <summary>
        /// Holds the scanned label's ItemId; it is set only on a successful component scan and
        /// reset to null on any failure.
        /// </summary>
        public double? ComponentItemId { get; set; }//填充过账报文时需要
        /// <summary>关重件SN</summary>
        [Label("扫描关重件SN")]
        public static readonly Property<string> ComponentSnProperty = P<CriticalComponentBindViewModel>.Register(e => e.ComponentSn, new PropertyMetadata<string>()
        {
            PropertyChangedCallBack =
                (s, e) => (s as CriticalComponentBindViewModel).OnComponentSnChanged(e)
        });
        public string ComponentSn
        {
            get
            {
                return GetProperty(ComponentSnProperty);
            }
            set
            {
                SetProperty(ComponentSnProperty, value);
            }
        }

        public event EventHandler Focused;

        /// <summary>
        /// Follows the product callback: empty values return at once, so resetting ComponentSn in
        /// the catch does not loop.
        /// </summary>
        private void OnComponentSnChanged(ManagedPropertyChangedEventArgs e)
        {
            if (ComponentSn.IsNullOrEmpty()) return;
            try
            {
                //某些情况下未扫成品SN就扫关重件。这时不能验证
                if (ProductSn.IsNullOrEmpty())
                    throw new ValidationException("请先扫描成品SN。");
                //关键元器件条码必须存在且归属该工单
                var barcode = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(ComponentSn);
                if (barcode == null)
                    throw new ValidationException("物料标签【{0}】不存在。".L10nFormat(ComponentSn));
                // A label with no work order is rejected. Any label is also rejected while
                // WorkOrderId is null, since a non-null id never equals null.
                if (barcode.WorkOrderId == null || barcode.WorkOrderId != WorkOrderId)
                    throw new ValidationException("物料标签【{0}】不属于当前工单。".L10nFormat(ComponentSn));
                // Stays null unless ProductModelId and ProcessId are both set and the product
                // model has a collect setting for that process. In that case the duplicate check
                // receives null for the type.
                double? componentTypeId = null;
                if (ProductModelId != null && ProcessId != null)
                {
                    var collect = AppRuntime.Service.Resolve<ProductModelController>().GetCriticalComponentCollect((double)ProductModelId, (double)ProcessId);
                    componentTypeId = collect?.CollectComponentTypeId;
                }

                // 先查成品SN与关重件SN是否已绑定
                var hasBound = AppRuntime.Service.Resolve<CriticalComponentTraceDetailController>()
                    .HasTraceDetailBound(
                        ProductSn,
                        ComponentSn,
                        componentTypeId,
                        ProcessId);
                // The check takes both SNs plus the optional component type and process, so a pair
                // that is already traced is refused before CloseConfirmed runs.
                if (hasBound)
                    throw new ValidationException("成品SN【{0}】与关重件SN【{1}】已绑定，不可重复绑定。".L10nFormat(ProductSn, ComponentSn));
                // Set before CloseConfirmed so the dialog owner can read it when the callback
                // fires.
                ComponentItemId = barcode.ItemId;//填充过账报文时需要
                CloseConfirmed?.Invoke();
            }
            catch (Exception err)
            {
                // The SN and its item id are both cleared, so a failed scan leaves no half-filled
                // result.
                ComponentSn = null;
                ComponentItemId = null;
                ClientRuntime.MessageService.ShowError(err.Message);
            }
        }
    }
    #endregion
}
