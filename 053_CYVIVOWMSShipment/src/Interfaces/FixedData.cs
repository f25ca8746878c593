/*
 * Holds a summary row of a wave at a sow station: code, state and type strings, a nullable
 * quantity and grid quantity, and an integer Type.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class FixedData
    {
        public string WaveCode { get; set; }
        public string SowStationCode { get; set; }
        public decimal? Qty { get; set; }
        public string WaveState { get; set; }
        public string SowType { get; set; }
        public decimal? GridQty { get; set; }
        public string SowStationType { get; set; }
        public int Type { get; set; }
    }
}
