/*
 * Declares the same GetInspectionTasks signature as the ApiInterface namespace's interface.
 */
using CYVIVO.QMS.ApiModel;

namespace CYVIVO.QMS.Interface
{
    public interface IInspBillInterface
    {
        //获检验任务
        InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo);
    }
}
