using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYVIVO.Inventory.Onhands.Datas
{
    /// <summary>
    /// 充电任务单数据提交实体
    /// </summary>
    public class ChargeTaskData
    {
        /// <summary>
        /// 充电任务单实体
        /// </summary>
        public ChargeTask Task { get; set; }
        /// <summary>
        /// 充电任务单明细
        /// </summary>
        public List<ChargeTaskDetailData> Details { get; set; }
    }
}
