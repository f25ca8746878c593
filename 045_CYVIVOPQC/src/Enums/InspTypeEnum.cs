/*
 * Inspection kinds: process inspection is stored as 0 and finished-product inspection as 1.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.Enums
{
    [Serializable]
    public enum InspTypeEnum
    {
        [Label("过程检验")]
        ProcessInspection = 0,
        [Label("成品检验")]
        ProductInspection = 1,
    }
}
