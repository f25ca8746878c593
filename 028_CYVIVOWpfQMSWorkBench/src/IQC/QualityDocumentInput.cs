/*
 * Holds the task that a QualityDocument component reads to find its inspection bill. The setter
 * only stores the value, and any change event comes from the ComponentInput base.
 */
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Wpf.Common;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Utils;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class QualityDocumentInput : ComponentInput<QualityDocument>
    {
        /// <summary>
        /// 任务信息
        /// </summary>
        private TaskInfo _TaskInfo;
        public virtual TaskInfo TaskInfo
        {
            get { return _TaskInfo; }
            set
            {
                _TaskInfo = value;
            }
        }
    }
}
