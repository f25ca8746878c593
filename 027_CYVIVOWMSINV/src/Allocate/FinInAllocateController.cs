/*
 * Runs the finished-goods transfer alert. It reads its alert setting and stops when sending is off
 * or no receiver is set. Otherwise it selects overdue finished-product-in and shelving orders and
 * pushes one message per order.
 */
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.WMS.INV.Allocate.Configs;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 成品入库调拨单
    /// </summary>
    public class FinInAllocateController : DomainController
    {
        /// <summary>
        /// 草坪合格入库未及时上架预警：成品入库/上架调拨单超过配置时限未完成的，推送给配置的接收人
        /// </summary>
        public virtual void FinInAllocateAlertPlug()
        {
            var config = ConfigService.GetConfig(new FinInAllocateAlertWechatConfig());
            // A null config also stops here, so no order query runs when alerts are off.
            if (config == null || !config.IsSendWx || config.Pusher == null) return;
            var bills = AllocateAlertPusher.GetOverdueBills(config, new List<AllocateBillType> { AllocateBillType.FinishedProductIn, AllocateBillType.FinishedGoodsShelves });
            AllocateAlertPusher.Push(config, "草坪合格入库未及时上架预警",
                "以下成品入库调拨单超过{0}小时未上架完成，请及时处理！".L10nFormat(config.TimeOutHours),
                "功能地图-WMS-库存管理-成品入库调拨单", bills);
        }
    }
}
