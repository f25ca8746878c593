/*
 * Lists the one currency, USD, offered for declaration currency fields.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms.Enums
{
    /// <summary>
    /// 币制
    /// </summary>
    public enum CurrencySystem
    {
        [Label("USD")]
        USD
    }
}
