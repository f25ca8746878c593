/*
 * Enumerates two classification values, each with a display label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    public enum ClassificationType
    {
        [Label("大货")]
        MaxProd = 0,
        [Label("超市草")]
        Supermarket = 1,
    }
}
