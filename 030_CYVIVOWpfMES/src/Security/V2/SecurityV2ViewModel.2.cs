using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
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
        /// Batch counters feed the vertical-mode summary. Pending rises on each enqueue and falls
        /// on each result.
        /// </summary>
        private int _batchPending;
        private int _batchSuccess;
        private int _batchFail;

#region [扫码处理（V2版本）]

        /// <summary>
        /// 竖向批量报工完成后检查：所有行是否已入队并报工结束
        /// 输出统计结果，等用户确认后清空表格开始下一轮
        /// </summary>
        private void TryFinishVerticalBatch()
        {
            if (!IsVerticalInput || !IsScanFinish || _batchPending > 0 || _isFinishingBatch) return;

            _isFinishingBatch = true;
            // The dialog and the reset are posted to the UI thread so the current scan or result
            // handler finishes first. The grid is cleared only after the operator dismisses the
            // message.
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                try
                {
                    var msg = string.Format("本次报工完成：成功 {0} 个，失败 {1} 个。\n点击确定清空列表，继续扫描。",
                        _batchSuccess, _batchFail);
                    ClientRuntime.MessageService.ShowMessage(msg, "报工结果".L10N());
                    ClearForNextBatch();
                }
                finally
                {
                    _isFinishingBatch = false;
                }
            });
        }
        #endregion

        #region [单元格高亮]

        /// <summary>
        /// 创建按报工结果着色的条件格式
        /// </summary>
        private static FormatCondition CreateResultCondition(string fieldName, int result, Color color)
        {
            return new FormatCondition
            {
                FieldName = fieldName,
                ApplyToRow = false,
                Expression = string.Format("[ReportResult] = {0}", result),
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = new SolidColorBrush(color) }
            };
        }
        #endregion

}
}
