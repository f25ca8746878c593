/*
 * Asks each registered inspection-bill implementation for a task summary in list order and returns
 * the first one that is not null.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// 检验单接口帮助类
    /// </summary>
    public class InspBillHelper
    {
        /// <summary>
        /// 找到并调用可用的检验单接口
        /// </summary>
        static public List<QMS.Interface.IInspBillInterface> iInspBillList { get; } = new List<QMS.Interface.IInspBillInterface>();

        /// <summary>
        /// If the static list is empty, or every implementation returns null, this throws
        /// InvalidOperationException with a localized message instead of returning null.
        /// </summary>
        public ApiModel.InspTaskInfo GetInspectionTaskInfo(ApiModel.InspTaskQueryInfo queryInfo)
        {
            for (int i = 0; i < iInspBillList.Count; i++)
            {
                ApiModel.InspTaskInfo inspTaskInfo = iInspBillList[i].GetInspectionTasks(queryInfo);
                if (inspTaskInfo != null)
                    return inspTaskInfo;
            }
            throw new InvalidOperationException("无法获取任务汇总信息。".L10N());


        }


    }
}
