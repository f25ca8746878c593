/*
 * Partial view model logic for the security-code collection page covers report results, vertical
 * batch completion, result cell colouring and workstation or work-order loading.
 * HandleReportResult marks each row uploaded or failed and feeds successful codes into the
 * duplicate-check cache. TryFinishVerticalBatch reads the batch counters and the _isFinishingBatch
 * flag, then shows a summary on the main thread and clears the grid through ClearForNextBatch.
 * LoadWorkstationData and ChangeWorkStationWorkOrder both reload work order, equipment parameter,
 * fail record, load item and handle rule data, and both start a background reload of the
 * duplicate-check cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Barcodes;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.Security;
using CYVIVO.Wpf.MES.Security.Commands;
using CYVIVO.Wpf.MES.WIP;
using System.Windows.Media;
using DevExpress.Xpf.Core.ConditionalFormatting;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.Wpf.MES.Security.V2.Services;
using CYVIVO.Wpf.Controls;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.LoadItems.ViewModels;

namespace CYVIVO.Wpf.MES.Security.V2
{
    /// <summary>
    /// 防伪信息采集 V2 新架构
    /// </summary>
    /// <remarks>
    /// 该类是当前页面采集、报工、打印和界面状态的总协调者。
    /// 扫码输入由 OnBarcodeChanged 驱动，配置变动会联动工单快照和界面显示。
    /// </remarks>
    public partial class SecurityV2ViewModel : DataCollectionViewModel<SecurityController>, IRefreshLoadItemInfo
    {
        /// <summary>
        /// Batch counters for vertical input; TryFinishVerticalBatch waits until the pending count
        /// is zero and then reports the success and fail counts.
        /// </summary>
        private int _batchPending;
        private int _batchSuccess;
        private int _batchFail;




        #region [新增：简化列名]




        #endregion

        #region [初始化]

        #endregion

        #region [扫码处理（V2版本）]


        /// <summary>
        /// 竖向批量报工完成后检查：所有行是否已入队并报工结束
        /// 输出统计结果，等用户确认后清空表格开始下一轮
        /// </summary>
        private void TryFinishVerticalBatch()
        {
            // Finishing is skipped unless vertical input is on and scanning is finished, no report
            // is still pending, and no finish is already under way.
            if (!IsVerticalInput || !IsScanFinish || _batchPending > 0 || _isFinishingBatch) return;

            // The flag is set before dispatching, so a second call made before the dispatched work
            // runs returns at the guard instead of queuing another summary.
            _isFinishingBatch = true;
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                try
                {
                    // With 8 successes and 2 failures, the message reads "成功 8 个，失败 2 个" followed
                    // by the prompt to clear and continue.
                    var msg = string.Format("本次报工完成：成功 {0} 个，失败 {1} 个。\n点击确定清空列表，继续扫描。",
                        _batchSuccess, _batchFail);
                    ClientRuntime.MessageService.ShowMessage(msg, "报工结果".L10N());
                    // The grid is cleared only after ShowMessage returns, so the rows stay visible
                    // while the summary is shown.
                    ClearForNextBatch();
                }
                finally
                {
                    // Resetting in finally lets a later call finish a batch even if the message or
                    // the clearing throws.
                    _isFinishingBatch = false;
                }
            });
        }

        /// <summary>
        /// 纵向模式：报工完成后清空整个表格，开始下一轮纵向输入
        /// </summary>
        private void ClearForNextBatch()
        {
            // 1. 清空表格数据和视角缓存
            Reset();

            // 2. 重置格子高亮状态
            InitReportResultStyle();

            // 3. 重新创建空行
            if (InputInfo != null)
                UpdateInputMatrix(InputInfo);

            // Reset runs first, then the cell highlight styles are reset, and the empty input rows
            // are rebuilt only when InputInfo is set; without InputInfo the grid is left empty.
            Debug.WriteLine("[竖向报工] 已清空列表，开始下一轮");
        }

        /// <summary>
        /// 处理报工结果
        /// </summary>
        private void HandleReportResult(ReportTaskResult result)
        {
            if (result.Success)
            {
                // The UDI returned by the report is copied onto the row before it is marked as
                // uploaded.
                result.Data.Udi = result.Udi;
                result.Data.ReportResult = ReportResult.UploadOk;
                ReportQty++;

                Debug.WriteLine($"[报工] 成功: {result.Data.HostCodeStr}, 耗时 {result.ElapsedMs}ms");
                // Only successful rows go into the duplicate-check cache, keyed by the security
                // code and both handle codes, so later scans of the same codes can be matched
                // locally.
                _duplicateCheckCache.AddToCache(result.Data.SecurityCode, result.Data.HandleCodeStr, result.Data.HandleCodeStrB);
            }
            else
            {
                // A failed row keeps its codes out of the cache and stores the error text as its
                // fail reason, and the error is also shown to the user.
                result.Data.ReportResult = ReportResult.UploadFail;
                result.Data.FailReason = result.ErrorMessage;
                ShowError("报工失败: " + result.ErrorMessage);
                Debug.WriteLine($"[报工] 失败: {result.Data.HostCodeStr}, 错误: {result.ErrorMessage}");
            }
        }

        #endregion

        #region [单元格高亮]

        /// <summary>
        /// 创建按报工结果着色的条件格式
        /// </summary>
        private static FormatCondition CreateResultCondition(string fieldName, int result, Color color)
        {
            // ApplyToRow is false, so only the named column's cell text is coloured; for a result
            // of 2 the expression is "[ReportResult] = 2", compared against the row's ReportResult
            // field.
            return new FormatCondition
            {
                FieldName = fieldName,
                ApplyToRow = false,
                Expression = string.Format("[ReportResult] = {0}", result),
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = new SolidColorBrush(color) }
            };
        }

        /// <summary>
        /// 获取运行状态统计
        /// </summary>
        public string GetPerformanceStats()
        {
            // Builds a five-line status text with queue backlog, whether the duplicate cache is
            // loaded, whether a snapshot exists, the current cell position and the total reported
            // count.
            return $"报工队列积压: {_reportPipeline.GetQueueCount()} 条\n"
                + "重复校验缓存: " + (_duplicateCheckCache.IsCacheLoaded ? "已加载" : "未加载")
                + "\n工单快照: " + (_workOrderCache.GetSnapshot() != null ? "已构建" : "未构建") + "\n"
                + $"当前位置: 行{_cellMapping.CurrentRow} 列{_cellMapping.CurrentColumn}\n"
                + $"累计报工: {ReportQty} 条";
        }
        #endregion


        #region [行删除处理]

        #endregion
        #region [数据行管理]

        #endregion


        #region [视图更新（V2版本）]

        #endregion



        #region [根据工单带出数据]

        #endregion


        #region [录入之后处理]

        #endregion

        #region [检查不良]
        #endregion

        #region [资源释放]

        #endregion

        /// <summary>
        /// 加载工作站数据
        /// </summary>
        protected override void LoadWorkstationData()
        {
            // The base load runs first, and this view model's own loading stops early if the
            // resource, process or station id is missing.
            base.LoadWorkstationData();

            try
            {
                if (Workstation.ResourceId == null || Workstation.ProcessId == null || Workstation.StationId == null)
                {
                    return;
                }

                var workcell = GetWorkcell();
                ProcessId = workcell.ProcessId;
                Process = RF.GetById<CYVIVO.Tech.Processs.Process>(workcell.ProcessId);

                var wipResource = RF.GetById<WipResource>(workcell.ResourceId);
                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(wipResource.Code, null, true);
                // ResourceId is 0 when no enterprise matches the WIP resource code.
                ResourceId = enterprise == null ? 0 : enterprise.Id;

                Debug.WriteLine($"[LoadWorkstationData] ProcessId={ProcessId}, ResourceId={ResourceId}");

                // The data loads are queued on the main thread in a fixed order:
                // ResetDataWhenWorkOrderChange runs after the load items are refreshed and before
                // the handle rule is loaded.
                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    // 加载工单数据
                    LoadWorkOrderInfo();
                    // 加载设备参数
                    LoadEquipParamList();
                    // 加载工序不良记录
                    LoadFailProcessRecordList();
                    // 刷新上料数据
                    RefreshLoadItem();
                    ResetDataWhenWorkOrderChange();
                    // 加载手柄录入规则
                    LoadHandleRule();
                });

                // 载入重复校验缓存
                Task.Run(async () =>
                {
                    await _duplicateCheckCache.LoadCacheAsync();
                });
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("加载工位数据失败", ex);
                Debug.WriteLine($"[LoadWorkstationData] 异常: {ex.Message}");
            }
        }

        /// <summary>
        /// Switches to another work order: both caches are dropped before the base switch, so
        /// nothing from the old order is used once the new one is set.
        /// </summary>
        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            _workOrderCache.InvalidateCache();
            _duplicateCheckCache.ClearCache();

            base.ChangeWorkStationWorkOrder(workcell, workOrderId);

            // Unlike LoadWorkstationData, these loads run directly on the calling thread rather
            // than being queued to the main thread.
            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();

            // 刷新上料记录
            RefreshLoadItem();

            ResetDataWhenWorkOrderChange();
            // The cache reload is not awaited, so the snapshot rebuild and the handle rule load
            // can run before the duplicate cache is filled.
            Task.Run(async () =>
            {
                await _duplicateCheckCache.LoadCacheAsync();
            });
            LoadHandleRule();

            // The snapshot is rebuilt last, after the new work order info has been loaded.
            RebuildWorkOrderSnapshot();
            Debug.WriteLine($"[工单切换] 工单ID={workOrderId}");
        }

        #region [加载设备参数列表]
        #endregion [加载设备参数列表]

        #region [加载工序不良记录列表]
        #endregion [加载工序不良记录列表]

    }
}
