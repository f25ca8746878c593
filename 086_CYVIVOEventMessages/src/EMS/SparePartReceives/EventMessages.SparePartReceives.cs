/*
 * Declares ISparePartSap for the in-transit spare-part query and its Service fallback
 * DefaultSparePartSap, plus a serializable CostCenterSoNoticeEDOEvent that carries only a store
 * code.
 */
using CYVIVO.Common;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Services;
using System;

namespace CYVIVO.EventMessages.EMS.SparePartReceives
{
    [Service(FallbackType = typeof(DefaultSparePartSap))]
    public interface ISparePartSap
    {
        /// <summary>
        /// 在途库存
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        SapBaseReturn GetSpareInTransit(string itemCode);
    }

    public class DefaultSparePartSap : ISparePartSap
    {
        public SapBaseReturn GetSpareInTransit(string itemCode)
        {
            // Each call returns a new SapBaseReturn in its default state, whatever itemCode is
            // passed, including null or empty.
            return new SapBaseReturn();
        }
    }

    /// <summary>
    /// 成本中心-SAP-销售出库单-推送备件以及其他类型
    /// </summary>
    [Serializable]
    public class CostCenterSoNoticeEDOEvent
    {
        /// <summary>
        /// 备件仓库
        /// </summary>
        public string StoreCode { get; set; }
    }
}
