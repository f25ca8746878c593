/*
 * Chooses how DataBiasXbarR.CalStdDev estimates spread: from R or from group means.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    public enum EstimateType
    {
        [Label("样本极差")]
        Range=0,
        [Label("样本标准差")]
        StandardDeviation=1,
    }
}
