/*
 * Routes failed-bill audit queries to the IFailedListAuditData registered in the static DicHelper
 * under the bill's inspection-type integer. Both virtual methods return an empty list when args is
 * null, when the type has no registration, or when the registered provider returns null, so
 * neither method returns null.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages.MES.Inspection.Models;



namespace CYVIVO.EventMessages.MES.Inspection
{
    /// <summary>
    /// 按检验类型分发到各模块注册的不合格审核数据
    /// </summary>
    public class DefaultFailedListAuditData
    {
        /// <summary>
        /// 检验类型（整数值） -> 该类型单据的审核数据，各模块初始化时注册
        /// </summary>
        public static Dictionary<int, IFailedListAuditData> DicHelper { get; } = new Dictionary<int, IFailedListAuditData>();

        /// <summary>
        /// 该检验类型可选的处理方式，未注册时为空
        /// </summary>
        public virtual List<ProcessMode> GetProcessModeEnumList(FailedBillEventArgs args)
        {
            if (args != null && DicHelper.TryGetValue(args.InspectionTypeInt, out var data))
                return data.GetProcessModeEnumList() ?? new List<ProcessMode>();
            return new List<ProcessMode>();
        }

        /// <summary>
        /// 单据的不合格项目信息，未注册时为空
        /// </summary>
        public virtual List<FailedBillDetailInfo> GetFailedBillDetailInfos(FailedBillEventArgs args)
        {
            // The type integer only selects the provider and BillId is the only value forwarded;
            // for example, InspectionTypeInt 3 with an entry under key 3 returns that entry's
            // details for BillId.
            if (args != null && DicHelper.TryGetValue(args.InspectionTypeInt, out var data))
                return data.GetFailedBillDetailInfos(args.BillId) ?? new List<FailedBillDetailInfo>();
            return new List<FailedBillDetailInfo>();
        }
    }
}
