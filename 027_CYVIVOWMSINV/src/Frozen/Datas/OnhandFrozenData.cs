/*
 * A serializable holder of onhand record ids, a reason id and a quantity, with no logic.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using CYVIVO.Domain.Query;
using CYVIVO.WMS.Common;


namespace CYVIVO.WMS.INV.Frozen.Datas
{
    [Serializable]
    public class OnhandFrozenData
    {
        public double[] OnhandIds { get; set; }
        public double ReasonId { get; set; }
        public decimal Qty { get; set; }
    }
}
