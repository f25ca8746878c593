/*
 * Two alert entry points each load their own warehouse alert settings and pass them, with a title,
 * to one shared method that looks up overdue transfer bills and pushes a notice.
 */
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.WMS.INV.Allocate.Configs;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存转移单
    /// </summary>
    public class OnhandMoveController : DomainController
    {
        /// <summary>
        /// 草坪备料库存转移单未及时执行预警：配置的草坪备料仓库的库存转移单超过时限未完成的，推送给接收人
        /// </summary>
        public virtual void OnhandMoveLawnAlertPlug()
        {
            OnhandMoveAlert(ConfigService.GetConfig(new OnhandMoveLawnAlertWechatConfig()), "草坪备料库存转移单未及时执行预警");
        }

        /// <summary>
        /// 草丝备料库存转移单未及时执行预警：配置的草丝备料仓库的库存转移单超过时限未完成的，推送给接收人
        /// </summary>
        public virtual void OnhandMoveSilkAlertPlug()
        {
            OnhandMoveAlert(ConfigService.GetConfig(new OnhandMoveSilkAlertWechatConfig()), "草丝备料库存转移单未及时执行预警");
        }

        /// <summary>
        /// 草坪与草丝的备料由配置的仓库区分，没有配置仓库时不预警
        /// </summary>
        private void OnhandMoveAlert(AllocateAlertWechatConfigValue config, string title)
        {
            // Stops before any lookup when the settings are missing, sending is off or no pusher
            // is set.
            if (config == null || !config.IsSendWx || config.Pusher == null) return;
            // Also stops when the warehouse code list splits into no codes.
            if (AllocateAlertPusher.SplitCodes(config.WarehouseCodes).Count == 0) return;
            // Only OnhandMove bills are requested; TimeOutHours fills the {0} in the message text.
            var bills = AllocateAlertPusher.GetOverdueBills(config, new List<AllocateBillType> { AllocateBillType.OnhandMove });
            AllocateAlertPusher.Push(config, title,
                "以下库存转移单超过{0}小时未执行完成，请及时处理！".L10nFormat(config.TimeOutHours),
                "功能地图-WMS-库存管理-库存转移单", bills);
        }
    }
}
