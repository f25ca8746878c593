using System.Collections.Generic;
using CYVIVO.EventMessages.MES.PanelBindings.Models;

namespace CYVIVO.EventMessages.MES.PanelBindings
{
    /// <summary>
    /// 拼板绑定：产品的拼板子产品明细
    /// </summary>
    public interface IPanelBinding
    {
        /// <summary>
        /// 获取产品的拼板子产品及数量
        /// </summary>
        List<PcbItemDetailInfo> GetPcbItemDetailInfos(double productId);
    }
}
