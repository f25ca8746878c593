/*
 * Rejects a WIP query unless it exists and has positive resource, process, station and employee
 * ids, throwing a localized ValidationException at the first failed check.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.WIP.Moves
{
    /// <summary>
    /// 过站控制器
    /// </summary>
    public class MoveController : DomainController
    {
        /// <summary>
        /// 校验采集查询信息：工作单元的资源、工序、工位与员工必须齐全
        /// </summary>
        public virtual void ValidateWipQueryInfo(WipQueryInfo wipInfo)
        {
            if (wipInfo == null) throw new ValidationException("采集查询信息不能为空！".L10N());
            // Checks run in order, so resource 0 and process 0 together report only the resource
            // message.
            if (wipInfo.ResourceId <= 0) throw new ValidationException("资源不能为空！".L10N());
            if (wipInfo.ProcessId <= 0) throw new ValidationException("工序不能为空！".L10N());
            if (wipInfo.StationId <= 0) throw new ValidationException("工位不能为空！".L10N());
            if (wipInfo.EmployeeId <= 0) throw new ValidationException("员工不能为空！".L10N());
        }
    }
}
