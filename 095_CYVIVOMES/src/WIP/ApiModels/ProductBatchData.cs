/*
 * Serializable pair of a product batch's numeric id and its text value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.MES.WIP.ApiModels
{
    [Serializable]
    public class ProductBatchData
    {
        public double ProductBatchId { get; set; }

        public string ProductBatch { get; set; }
    }
}
