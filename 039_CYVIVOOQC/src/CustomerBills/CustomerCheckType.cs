/*
 * Enumerates whether a customer check is quantitative or qualitative, with display labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    public enum CustomerCheckType
    {
        [Label("定量")]
        Quantitative = 0,

        [Label("定性")]
        Qualitative = 1
    }
}
