/*
 * Holds the task that an AbnormalItemHisInfoList component reads; the setter only stores the
 * value, and any change event comes from the ComponentInput base.
 */
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common;
using System.ComponentModel;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;

namespace CYVIVO.Wpf.QMS.WorkBench.HistoricalInfo
{
    public class AbnormalItemHisInfoInput: ComponentInput<AbnormalItemHisInfoList>
    {
        private TaskInfo _TaskInfo;

        /// <summary>
        /// 任务信息
        /// </summary>
        [Description("任务信息")]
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
