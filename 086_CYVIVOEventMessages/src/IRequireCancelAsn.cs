using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 需求取消后更新送货单（ASN）的服务
    /// </summary>
    public interface IRequireCancelAsn
    {
        /// <summary>
        /// 按需求单号更新对应送货单的需求取消信息
        /// </summary>
        void UpdateAsnRequireCancelInfos(List<string> reqNos);
    }
}
