/*
 * Lists scrap reasons without labels; Property is zero and Cost is one.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 报废原因
    /// </summary>
    public enum ScrapType
    {
        Property=0,

        Cost
    }


}
