using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Labels
{
    [Service(FallbackType = typeof(DefaultILabel))]
    public interface ILabel
    {
        /// <summary>
        /// Returns null when no shelf life date can be worked out.
        /// </summary>
        DateTime? GetShelfLifeDate(double itemId, DateTime date);

        /// <summary>
        /// Splits the given quantity off the label named by labelNo.
        /// </summary>
        void CreateSplitLabel(string labelNo,decimal qty);
        string GetColorMasterBatchByLot(string lotCode);

        /// <summary>
        /// 解除标签与上级（外箱、栈板）的绑定
        /// </summary>
        void LabelUnBinding(List<double> idList, bool isPt = false);
    }
}
