using System.Collections.Generic;
using CYVIVO.EventMessages.MES.Inspection.Models;

namespace CYVIVO.EventMessages.MES.Inspection
{
    /// <summary>
    /// 各检验单据提供不合格审核数据
    /// </summary>
    public interface IFailedListAuditData
    {
        /// <summary>
        /// 可选的处理方式
        /// </summary>
        List<ProcessMode> GetProcessModeEnumList();

        /// <summary>
        /// 单据的不合格项目信息
        /// </summary>
        List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId);
    }
}
