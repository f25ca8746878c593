/*
 * Input for an IqcWritingReport component: the current task and a callback that refreshes the task
 * information. Both setters only store the value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Utils;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.QMS.WorkBench.IQC;
using CYVIVO.Defects;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;


namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class WritingReportInput : ComponentInput<IqcWritingReport>
    {
        private TaskInfo _TaskInfo;
        /// <summary>
        /// 任务信息
        /// </summary>
        public virtual TaskInfo TaskInfo
        {
            get { return _TaskInfo; }
            set
            {
                _TaskInfo = value;
            }
        }
        /// <summary>
        /// Null until assigned; a caller that invokes it directly while it is unset gets a
        /// NullReferenceException, so it must check first.
        /// </summary>
        private Action _RefreshTaskAction;
        /// <summary>
        /// 刷新任务信息
        /// </summary>
        [DisplayName("刷新任务信息")]
        public virtual Action RefreshTaskAction
        {
            get { return _RefreshTaskAction; }
            set
            {
                _RefreshTaskAction = value;
            }
        }
    }
}
