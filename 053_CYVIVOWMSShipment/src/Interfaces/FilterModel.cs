/*
 * Groups three filter fields, each a ValueModel pairing a display string with a double value.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class FilterModel
    {
        public ValueModel ErpWH { get; set; }
        public ValueModel NeedDept { get; set; }
        public ValueModel Picker { get; set; }
    }

    public class ValueModel
    {
        public string Display { get; set; }
        public double Value { get; set; }
    }
}
