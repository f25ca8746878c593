/*
 * Static helpers for serial-number operations. One check throws a localized validation error for
 * any state other than in-storage, one builds an adjustment reason text from serial numbers, and
 * one turns a grouping key into display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.Labels;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 序列号操作校验
    /// </summary>
    public static class InvValidateService
    {
        /// <summary>
        /// 校验序列号状态是否允许该模块的操作（库存移动：须为入库状态），不允许时报出物料批次、序列号与原因
        /// </summary>
        public static void ValidateSnOperate(ItemStockData item, SNState state, WMSProductModule module, string itemLot,
            Func<string> snDisplay, Func<string> reason)
        {
            // Only the in-storage state passes; every other state falls through to the exception.
            if (state == SNState.InStorage) return;
            // The display and reason delegates run only on this failure path, and a null delegate
            // leaves its slot empty in the message.
            throw new ValidationException("{0}序列号[{1}]状态[{2}]不允许{3}:{4}".L10nFormat(
                itemLot, snDisplay?.Invoke(), state.ToLabel(), module.ToLabel(), reason?.Invoke()));
        }

        /// <summary>
        /// 出入库原因说明：调整类型与涉及的序列号
        /// </summary>
        public static string GetInOutReson(List<LabelSnLocationData> sns, AdjustType adjustType)
        {
            // A null list counts as empty, and blank or repeated serials are dropped. So serials
            // A, "", A, B give "label:A,B", and no serials give "label:".
            var nos = (sns ?? new List<LabelSnLocationData>()).Select(p => p.Sn).Where(p => !string.IsNullOrEmpty(p)).Distinct();
            return adjustType.ToLabel() + ":" + string.Join(",", nos);
        }

        /// <summary>
        /// 分组键的显示文本（序列号分组维度）
        /// </summary>
        public static string SnDisplayValue<TKey>(this TKey key)
        {
            // A null key yields an empty string instead of throwing.
            return key == null ? string.Empty : key.ToString();
        }
    }
}
