using CYVIVO.Domain;
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// Marked serializable so the sub-resource can be stored or sent with its task.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 排产任务附属资源
    /// </summary>
    public class BaseTaskSubRes
    {
        #region mProp

        /// <summary>
        /// 排产任务附属资源Id
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        public string TaskPlanID { get; set; }

        /// <summary>
        /// 附属资源Id
        /// </summary>
        public double SubResId { get; set; }

        /// <summary>
        /// 附属资源明细Id
        /// </summary>
        public double SubResBarId { get; set; }

        /// <summary>
        /// 该附属资源的状态，是否被删除
        /// </summary>
        public State State { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public DBOperateType OperateType { get; set; }
        #endregion

        /// <summary>
        /// 复制附属资源占用的数据
        /// </summary>
        /// <param name="srcSubRes"></param>
        public void Copy(BaseTaskSubRes srcSubRes)
        {
            // Copies every field, State and OperateType included, so the copy also carries the
            // delete status.
            this.ID = srcSubRes.ID;
            this.TaskPlanID = srcSubRes.TaskPlanID;
            this.SubResId = srcSubRes.SubResId;
            this.SubResBarId = srcSubRes.SubResBarId;
            this.State = srcSubRes.State;
            this.OperateType = srcSubRes.OperateType;
        }
    }
}
