/*
 * Serializable data holder pairing a specification-model string with a decimal loss rate.
 */
using System;

namespace CYVIVO.Items.ProductBoms.Models 
{
    [Serializable]
    public class ProductBomDetailModel
    {
        public string SpecificationModel { get; set; }
        public decimal LossRate { get; set; }
    }
}
