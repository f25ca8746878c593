/*
 * Runs a two-step scanning flow that binds critical component serial numbers to product serial
 * numbers for one work order and process. A product SN scan is checked against the session rows
 * and the stored barcode and trace records, then locked as the current product. Each later
 * component SN scan is checked for uniqueness and paired with the first collect type in
 * CriticalComponentCollectList that this product has no row for yet. The new row is appended to
 * DetailList and passed to ReportCallback. The lock is released once the product's row count
 * reaches the collect list size. Feedback goes to Tips, and FocusTarget changes raise Focused so
 * the view can move input focus.
 */
using System;
using System.Linq;
using CYVIVO.ActiveLink;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// MES 关重件绑定视图模型
    /// </summary>
    [Serializable]
    [Label("关重件绑定")]
    [RootEntity]
    public class CriticalComponentBindViewModel : Entity<double>, Wpf.Common.IFocusTrigger
    {
        /// <summary>
        /// WorkOrderId must hold a value before any product scan, because the trace query reads
        /// WorkOrderId.Value. When it is null, the resulting exception ends up in Tips instead of
        /// the scan going through.
        /// </summary>
        [Label("工单")]
        public static readonly Domain.IRefIdProperty WorkOrderIdProperty = P<CriticalComponentBindViewModel>.RegisterRefId<double>(e => e.WorkOrderId);
        public static readonly Domain.RefEntityProperty<Core.WorkOrders.WorkOrder> WorkOrderProperty = P<CriticalComponentBindViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// ProcessId is read with .Value in the same trace query, so it must also be set before
        /// scanning.
        /// </summary>
        [Label("工序")]
        public static readonly Domain.IRefIdProperty ProcessIdProperty = P<CriticalComponentBindViewModel>.RegisterRefId<double>(e => e.ProcessId);
        public static readonly Domain.RefEntityProperty<Resources.Processes.ProcessExt> ProcessProperty = P<CriticalComponentBindViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);

        [Label("产品物料")]
        public static readonly Domain.IRefIdProperty ItemIdProperty = P<CriticalComponentBindViewModel>.RegisterRefId<double>(e => e.ItemId);
        public static readonly Domain.RefEntityProperty<Items.Item> ItemProperty = P<CriticalComponentBindViewModel>.RegisterRef(e => e.Item, ItemIdProperty);

        [Label("产品机型")]
        public static readonly Domain.IRefIdProperty ProductModelIdProperty = P<CriticalComponentBindViewModel>.RegisterRefId<double>(e => e.ProductModelId);
        public static readonly Domain.RefEntityProperty<Items.ProductModel> ProductModelProperty = P<CriticalComponentBindViewModel>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);

        /// <summary>
        /// Every non-empty assignment runs the product validation in OnProductSnBarcodeChanged, and
        /// that handler resets this property to null when it finishes.
        /// </summary>
        [Label("扫描产品SN")]
        public static readonly Domain.Property<string> ProductSnBarcodeProperty = P<CriticalComponentBindViewModel>.Register(e => e.ProductSnBarcode, new PropertyMetadata<string>
        {
            PropertyChangedCallBack = (s, e) => (s as CriticalComponentBindViewModel).OnProductSnBarcodeChanged(e)
        });

        [Label("当前关重件类型")]
        public static readonly Domain.Property<string> CurrentComponentTypeNameProperty =
            P<CriticalComponentBindViewModel>.Register(e => e.CurrentComponentTypeName);

        /// <summary>
        /// Every non-empty assignment runs the component binding in OnComponentSnBarcodeChanged,
        /// and that handler resets this property to null when it finishes.
        /// </summary>
        [Label("扫描关重件SN")]
        public static readonly Domain.Property<string> ComponentSnBarcodeProperty = P<CriticalComponentBindViewModel>.Register(e => e.ComponentSnBarcode, new PropertyMetadata<string>
        {
            PropertyChangedCallBack = (s, e) => (s as CriticalComponentBindViewModel).OnComponentSnBarcodeChanged(e)
        });

        /// <summary>
        /// The loader returns a new empty list, so the rows hold only what was bound in this
        /// session and are not read back from storage.
        /// </summary>
        public static readonly Domain.ListProperty<Domain.EntityList<CriticalComponentBindDetailViewModel>> DetailListProperty =
            P<CriticalComponentBindViewModel>.RegisterList(e => e.DetailList, new Domain.ListPropertyMeta
            {
                HasManyType = HasManyType.EagerLoad,
                DataProvider = new Domain.ListLoaderProvider(e => new Domain.EntityList<CriticalComponentBindDetailViewModel>())
            });

        /// <summary>
        /// This is the scan lock: component scans are refused while it is empty, and it is cleared
        /// once all collect types for the product are bound.
        /// </summary>
        [Label("当前产品SN")]
        public static readonly Domain.Property<string> CurrentProductSnProperty
            = P<CriticalComponentBindViewModel>.Register(e => e.CurrentProductSn);

        /// <summary>
        /// This is stored alongside CurrentProductSn and copied into each detail row and the report
        /// callback.
        /// </summary>
        [Label("当前产品条码ID")]
        public static readonly Domain.Property<long?> CurrentBarcodeIdProperty
            = P<CriticalComponentBindViewModel>.Register(e => e.CurrentBarcodeId);

        [Label("提示信息")]
        public static readonly Domain.Property<string> TipsProperty
            = P<CriticalComponentBindViewModel>.Register(e => e.Tips);

        /// <summary>
        /// The value has the form "target|ticks", built by SetFocus. The change callback raises
        /// Focused for every non-empty value.
        /// </summary>
        [Label("焦点目标")]
        public static readonly Domain.Property<string> FocusTargetProperty
            = P<CriticalComponentBindViewModel>.Register(e => e.FocusTarget,
                new PropertyMetadata<string>
                {
                    PropertyChangedCallBack = (s, e) => (s as CriticalComponentBindViewModel).OnFocusTargetChanged(e)
                });

        /// <summary>
        /// 当前关重件收集列表
        /// </summary>
        public EntityList<CriticalComponentCollect> CriticalComponentCollectList { get; set; } = new EntityList<CriticalComponentCollect>();

        /// <summary>
        /// 焦点聚焦事件
        /// </summary>
        public event EventHandler Focused;

        /// <summary>
        /// Subscribers to Focused are expected to read FocusTarget to decide which input gets
        /// focus. Nothing happens when no handler is attached.
        /// </summary>
        public void FocuseBarcode()
        {
            Focused?.Invoke(this, EventArgs.Empty);
        }

        public double? WorkOrderId
        {
            get => (double?)GetRefNullableId(WorkOrderIdProperty);
            set => SetRefNullableId(WorkOrderIdProperty, value);
        }

        public Core.WorkOrders.WorkOrder WorkOrder
        {
            get => GetRefEntity(WorkOrderProperty);
            set => SetRefEntity(WorkOrderProperty, value);
        }

        public double? ProcessId
        {
            get => (double?)GetRefNullableId(ProcessIdProperty);
            set => SetRefNullableId(ProcessIdProperty, value);
        }

        public Resources.Processes.ProcessExt Process
        {
            get => GetRefEntity(ProcessProperty);
            set => SetRefEntity(ProcessProperty, value);
        }

        public double? ItemId
        {
            get => (double?)GetRefNullableId(ItemIdProperty);
            set => SetRefNullableId(ItemIdProperty, value);
        }

        public Items.Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty   , value);
        }

        public double? ProductModelId
        {
            get => (double?)GetRefNullableId(ProductModelIdProperty);
            set => SetRefNullableId(ProductModelIdProperty, value);
        }

        public Items.ProductModel ProductModel
        {
            get => GetRefEntity(ProductModelProperty);
            set => SetRefEntity(ProductModelProperty   , value);
        }

        public string ProductSnBarcode
        {
            get => GetProperty(ProductSnBarcodeProperty);
            set => SetProperty(ProductSnBarcodeProperty, value);
        }

        public string CurrentComponentTypeName
        {
            get => GetProperty(CurrentComponentTypeNameProperty);
            set => SetProperty(CurrentComponentTypeNameProperty, value);
        }

        public string ComponentSnBarcode
        {
            get => GetProperty(ComponentSnBarcodeProperty);
            set => SetProperty(ComponentSnBarcodeProperty, value);
        }

        /// <summary>
        /// The list is obtained through GetLazyList, and because of EagerLoad with the empty-list
        /// provider it starts with no rows.
        /// </summary>
        public EntityList<CriticalComponentBindDetailViewModel> DetailList => GetLazyList(DetailListProperty);

        public string CurrentProductSn
        {
            get => GetProperty(CurrentProductSnProperty);
            set => SetProperty(CurrentProductSnProperty, value);
        }

        public long? CurrentBarcodeId
        {
            get => GetProperty(CurrentBarcodeIdProperty);
            set => SetProperty(CurrentBarcodeIdProperty, value);
        }

        public string Tips
        {
            get => GetProperty(TipsProperty);
            set => SetProperty(TipsProperty, value);
        }

        /// <summary>
        /// MES报工回调（由ViewModel外部注入）
        /// </summary>
        public Action<string, string, long?, CriticalComponentBindDetailViewModel> ReportCallback { get; set; }

        public string FocusTarget
        {
            get => GetProperty(FocusTargetProperty);
            set => SetProperty(FocusTargetProperty, value);
        }

        /// <summary>
        /// Setting FocusTarget to null or an empty string does not raise Focused.
        /// </summary>
        private void OnFocusTargetChanged(ManagedPropertyChangedEventArgs e)
        {
            if (!FocusTarget.IsNullOrEmpty())
            {
                FocuseBarcode();
            }
        }

        /// <summary>
        /// The tick count makes each call produce a new value. For example, two calls with
        /// "ComponentSn" in a row still differ, so the change callback fires and focus is requested
        /// again.
        /// </summary>
        private void SetFocus(string target)
        {
            FocusTarget = $"{target}|{DateTime.Now.Ticks}";
        }

        public void SetFocusToProductSn()
        {
            SetFocus("ProductSn");
        }

        public void SetFocusToComponentSn()
        {
            SetFocus("ComponentSn");
        }

        private void OnProductSnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // This also catches the null written in the finally block below, so that reset does
            // not trigger a second validation.
            if (ProductSnBarcode.IsNullOrEmpty()) return;

            try
            {
                // The trimmed value is used for every check and is stored as CurrentProductSn.
                var sn = ProductSnBarcode.Trim();

                // 1. 验证产品SN不重复
                if (DetailList.Any(d => d.ProductSn == sn))
                {
                    // Duplicates are compared against ProductSn of the existing session rows,
                    // exact and case-sensitive.
                    this.Tips = $"❌ 产品SN【{sn}】已扫描，请勿重复扫描。";
                    return;
                }

                // 2. 验证产品SN存在且属于当前工单
                var barcodeController = AppRuntime.Service.Resolve<Barcodes.BarcodeController>();
                // A null result means no barcode record exists for the trimmed SN.
                var barcode = barcodeController.GetBarcode(sn);
                if (barcode == null)
                {
                    this.Tips = $"❌ 产品SN【{sn}】不存在。";
                    return;
                }
                // If WorkOrder is not loaded, the message shows an empty work order number,
                // because interpolating null produces an empty string.
                if (barcode.WorkOrderId != this.WorkOrderId)
                {
                    this.Tips = $"❌ 产品SN【{sn}】不属于当前工单【{WorkOrder?.No}】。";
                    return;
                }

                // 3. 验证该产品SN在当前工序是否已完成关重件绑定（不可重复绑定）
                var hasTraceInProcess = RepositoryFactory.Find<CriticalComponentTraceDetail>().GetAll()
                    .Cast<CriticalComponentTraceDetail>()
                    .Any(t => t.ProductSn == sn
                           && t.WorkOrderId == this.WorkOrderId.Value
                           && t.BindProcessId == this.ProcessId.Value);
                // The trace details are fetched with GetAll and filtered in memory. A product
                // already bound in this work order and process is refused even if the current
                // session has no rows for it.
                if (hasTraceInProcess)
                {
                    this.Tips = $"❌ 产品SN【{sn}】在当前工序已完成关重件绑定，请勿重复扫描。";
                    return;
                }

                // From here the product is locked. Later component scans pair with this SN and
                // barcode ID until the lock is released.
                CurrentProductSn = sn;
                CurrentBarcodeId = (long)barcode.Id;
                // The name shown in the tip is computed from the rows already bound for this SN
                // and the collect list.
                UpdateCurrentComponentTypeName();
                // CurrentComponentTypeName is empty here only when the scan trims to an empty
                // string. Otherwise UpdateCurrentComponentTypeName falls back to a default label.
                if (!CurrentComponentTypeName.IsNullOrEmpty())
                {
                    this.Tips = $"✓ 产品SN【{sn}】已就绪，请扫描【{CurrentComponentTypeName}】";
                }
                else
                {
                    this.Tips = $"✓ 产品SN【{sn}】已就绪，请扫描关重件SN。";
                }
                // Focus moves to the component input, because the next expected scan is a
                // component SN.
                SetFocus("ComponentSn");
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing work order or process ID or an error from a
                // service, is shown as its message text instead of being thrown.
                this.Tips = $"❌ {ex.Message}";
            }
            finally
            { 
                // Resetting to null lets the next scan set a new value even if it repeats the last
                // SN. The empty check at the top stops this reset from being handled as a scan.
                ProductSnBarcode = null;
            }
        }

        private void OnComponentSnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // The empty check skips the null written by the finally block.
            if (ComponentSnBarcode.IsNullOrEmpty()) return;

            try
            {
                var sn = ComponentSnBarcode.Trim();

                // A product SN must be locked first. Until then every component scan is rejected
                // and cleared.
                if (CurrentProductSn.IsNullOrEmpty())
                {
                    this.Tips = "❌ 请先扫描产品SN。";
                    return;
                }

                // 验证关重件SN唯一性
                var validateResult = ValidateCriticalComponentUnique(CurrentProductSn, sn);
                // A non-null result is an error message and ends the scan. The scanned value is
                // still cleared in finally.
                if (!validateResult.IsNullOrEmpty())
                {
                    this.Tips = validateResult;
                    return;
                }

                // 取当前产品SN已绑定的类型ID列表
                var boundTypes = DetailList.Where(d => d.ProductSn == CurrentProductSn)
                    .Select(d => d.ComponentTypeId).ToList();

                // 取寻找未绑定的关重件类型
                var currentCollect = CriticalComponentCollectList
                    .FirstOrDefault(c => !boundTypes.Contains(c.CollectComponentTypeId));
                // Example: with collect types A and B and one row of type A for this product, B is
                // picked. The result is null when every type has a row, or when the collect list
                // is empty. In that case the lock is released without adding a row.
                if (currentCollect == null)
                {
                    this.Tips = $"❌ 产品SN【{CurrentProductSn}】的所有关重件类型已完成绑定。";
                    CurrentProductSn = null;
                    CurrentBarcodeId = null;
                    return;
                }

                // 构造绑定明细视图模型
                var detailViewModel = new CriticalComponentBindDetailViewModel
                {
                    Index = DetailList.Count + 1,
                    ProductSn = CurrentProductSn,
                    BarcodeId = CurrentBarcodeId,
                    ComponentTypeId = currentCollect.CollectComponentTypeId,
                    ComponentType = currentCollect.CollectComponentType,
                    ComponentTypeName = currentCollect.CollectComponentType?.Name,
                    ComponentSn = sn,
                    ReportResult = "报工中...",
                    IsReportSuccess = false
                };
                // The row is added before the callback runs, with IsReportSuccess false and a
                // pending result text. It therefore appears in the list even when no callback is
                // set.
                DetailList.Add(detailViewModel);
                // Focus is sent back to the product input first. The else branch below sends it to
                // the component input again when the product still has types to bind.
                SetFocus("ProductSn");
                
                // The callback receives the product SN, component SN, barcode ID and the new row,
                // and is skipped when it is null.
                ReportCallback?.Invoke(CurrentProductSn, sn, CurrentBarcodeId, detailViewModel);

                // 判断当前产品SN是否已完成所有关重件绑定
                var boundCount = DetailList.Count(d => d.ProductSn == CurrentProductSn);
                // This counts rows, not distinct types. For example, with 3 collect entries, the
                // third row for the product releases the lock and clears the type name.
                if (boundCount >= CriticalComponentCollectList.Count)
                {
                    this.Tips = $"✓ 产品SN【{CurrentProductSn}】已完成所有关重件绑定，请扫描下一个产品SN。";
                    CurrentProductSn = null;
                    CurrentBarcodeId = null;
                    CurrentComponentTypeName = null;
                }
                else
                {
                    // 产品SN尚未完成绑定，继续保持锁定
                    UpdateCurrentComponentTypeName();
                    // The type name is recomputed first, so the tip names the next unbound type.
                    this.Tips = $"✓ 关重件SN【{sn}】绑定成功，请继续扫描【{CurrentComponentTypeName}】。";
                    // This overrides the earlier focus change, keeping focus on the component
                    // input while the product stays locked.
                    SetFocus("ComponentSn");
                }
            }
            catch (Exception ex)
            {
                // Errors are reported the same way as in the product handler, and the component
                // value is still cleared.
                this.Tips = $"❌ {ex.Message}";
            }
            finally
            {
                // Clearing the value lets the next component scan register as a change.
                ComponentSnBarcode = null;
            }
        }

        /// <summary>
        /// 更新当前关重件类型名称（提示用）
        /// </summary>
        private void UpdateCurrentComponentTypeName()
        {
            // With no locked product there is no next type, so the name is cleared.
            if (CurrentProductSn.IsNullOrEmpty())
            {
                CurrentComponentTypeName = null;
                return;
            }

            var boundTypes = DetailList.Where(d => d.ProductSn == CurrentProductSn)
                .Select(d => d.ComponentTypeId).ToList();

            var current = CriticalComponentCollectList
                .FirstOrDefault(c => !boundTypes.Contains(c.CollectComponentTypeId));
            // When no unbound collect entry remains, or its type has no loaded name, the default
            // label "关重件" is used.
            CurrentComponentTypeName = current?.CollectComponentType?.Name ?? "关重件";
        }

        /// <summary>
        /// 验证关重件SN唯一性
        /// </summary>
        /// <param name="productSn">产品SN</param>
        /// <param name="componentSn">关重件SN</param>
        /// <returns>校验失败返回错误消息，成功返回null</returns>
        private string ValidateCriticalComponentUnique(string productSn, string componentSn)
        {
            // 1. ComponentSn 全局唯一（数据库中）
            var hasInTrace = RepositoryFactory.Find<CriticalComponentTraceDetail>().GetAll()
                .Cast<CriticalComponentTraceDetail>()
                .Any(t => t.ComponentSn == componentSn);
            // This check covers every stored trace detail, whatever its product, work order or
            // process. It runs before the session check, so stored bindings are found first.
            if (hasInTrace)
                return "❌ 该SN已扫描，请检查。";

            // 2. ComponentSn 已扫描去重（当前列表内）
            if (DetailList.Any(d => d.ComponentSn == componentSn))
                return "❌ 该SN已扫描，请检查。";

            // Null means both checks passed. OnComponentSnBarcodeChanged treats any non-empty
            // return as a failure message.
            return null;
        }
    }
}
