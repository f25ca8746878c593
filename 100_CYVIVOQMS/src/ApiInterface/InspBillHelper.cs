/*
 * Collects task counts from the providers in the shared static iInspBillList into one
 * InspTaskInfo. If the query has an InspGroupId, the first provider that returns non-null supplies
 * the whole answer. Otherwise every non-null result is summed field by field. Either way the
 * method returns a non-null result, with zero counts when no provider answers.
 */
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiInterface
{
    public class InspBillHelper
    {
        public static List<IInspBillInterface> iInspBillList { get; } = new List<IInspBillInterface>();

        /// <summary>
        /// 查询各类型未完成任务数
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        public ApiModel.InspTaskInfo GetInspectionTaskInfo(ApiModel.InspTaskQueryInfo queryInfo)
        {
            // Once a provider answers, later providers are not queried, so list order decides the
            // result.
            if (queryInfo.InspGroupId != null)
            {
                for (int i = 0; i < iInspBillList.Count; i++)
                {
                    var taskInfo = iInspBillList[i].GetInspectionTasks(queryInfo);
                    if (taskInfo != null)
                        return taskInfo;
                }
                return new ApiModel.InspTaskInfo { WaitingTaskCount = 0, UrgentTaskCount = 0, OtTaskCount = 0 };
            }
            else
            {
                ApiModel.InspTaskInfo info = new ApiModel.InspTaskInfo { WaitingTaskCount = 0, UrgentTaskCount = 0, OtTaskCount = 0 };
                for (int i = 0; i < iInspBillList.Count; i++)
                {
                    var taskInf = iInspBillList[i].GetInspectionTasks(queryInfo);
                    if (taskInf != null)
                    {
                        // Example: three providers returning waiting counts 3, null and 2 give a
                        // total of 5.
                        info.WaitingTaskCount = info.WaitingTaskCount + taskInf.WaitingTaskCount;
                        info.UrgentTaskCount = info.UrgentTaskCount + taskInf.UrgentTaskCount;
                        info.OtTaskCount = info.OtTaskCount + taskInf.OtTaskCount;
                    }
                }
                return info;
            }
        }
    }
}
