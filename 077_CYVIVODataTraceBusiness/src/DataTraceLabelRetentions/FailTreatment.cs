/*
 * Treatment options for a failed item, with Scrap, stored as 0, as the only value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
    public enum FailTreatment
    {
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 0
    }
}
