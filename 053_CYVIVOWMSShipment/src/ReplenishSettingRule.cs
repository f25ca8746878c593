/*
 * Validates a ReplenishSetting's quantity thresholds and collects every failure into one message
 * instead of stopping at the first.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Resources;

namespace CYVIVO.WMS.Shipment
{
    [DisplayName("补货设置验证")]
    [Description("补货设置验证")]
    public class ReplenishSettingRule : EntityRule<ReplenishSetting>
    {
        /// <summary>
        /// Entities that are not a ReplenishSetting pass without any check.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var replenishSetting = entity as ReplenishSetting;
            if(replenishSetting != null)
            {
                string message = string.Empty;
                // Each check runs only when its value is set, so null thresholds always pass.
                if (replenishSetting.PickLocQtyUpLimit != null && replenishSetting.PickLocQtyUpLimit <= 0)
                    message += "拣货库位数量上限必须大于0\r\n".L10N();
                if (replenishSetting.PickLocQtyLowLimit != null && replenishSetting.PickLocQtyLowLimit <= 0)
                    message += "拣货库位数量下限必须大于0\r\n".L10N();
                // Checks combine: an upper bound of 0 with a lower bound of 5 fails both the
                // above-zero check and the upper-at-least-lower check, giving two message lines.
                if (replenishSetting.PickLocQtyLowLimit != null &&
                    replenishSetting.PickLocQtyUpLimit != null &&
                    replenishSetting.PickLocQtyUpLimit < replenishSetting.PickLocQtyLowLimit)
                    message += "拣货库位数量上限必须大于等于拣货库位数量下限\r\n".L10N();
                if (replenishSetting.MinReplenishQty != null && replenishSetting.MinReplenishQty <= 0)
                    message += "最小补货数必须大于0\r\n".L10N();

                // BrokenDescription is set only when a check failed; an empty message leaves the
                // rule passing.
                if(!message.Equals(string.Empty))
                {
                    e.BrokenDescription = message;
                }
            }
        }
    }
}
