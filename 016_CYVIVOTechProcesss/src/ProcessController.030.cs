using CYVIVO.Domain;

namespace CYVIVO.Tech.Processs
{
    public partial class ProcessController
    {
        /// <summary>
        /// 员工是否有工序的权限（工序指派员工）
        /// </summary>
        public virtual bool EmployeeHasProcess(double employeeId, double processId)
        {
            return Query<ProcessEmployee>().Where(p => p.EmployeeId == employeeId && p.ProcessId == processId).Count() > 0;
        }
    }
}
