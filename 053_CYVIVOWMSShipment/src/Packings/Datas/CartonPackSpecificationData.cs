/*
 * Serializable carton specification row: id, code, name, dimensions, volume, bubble weight, sort
 * order and specification model. The nullable decimals leave a measurement null when it is not
 * given.
 */
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class CartonPackSpecificationData
    {
        public double Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        public decimal? Volume { get; set; }
        public decimal? BubbleWeight { get; set; }
        public int? OrderNum { get; set; }
        public string SpecificationModel { get; set; }
    }
}
