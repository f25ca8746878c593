using CYVIVO.Services;
using System;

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
    }
}
