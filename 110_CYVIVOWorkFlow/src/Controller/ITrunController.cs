/*
 * The contract for handing a flow task to another employee, given by id, together with a reason.
 */
namespace CYVIVO.WorkFlow.Controller
{
    /// <summary>
    /// 转办控制器
    /// </summary>

    public interface ITrunController
    {
        void Trigger(string activityType, string activityId, string workflowInstanceId, double flowTaskId, double trunToPeopleId, string reason);

        void Trun(double flowTaskId, double turnToEmployeeId , string reason);
    }
}
