/*
 * Pairs a numeric Id with an optional SiloCode, marked serializable.
 */
using System;

namespace CYVIVO.MES.ProductBatchRecipes.Data
{
    [Serializable]
    public class UpdateSiloCodeData
    {
        public double Id { get; set; }

        public SiloCode? SiloCode { get; set; }
    }
}
