using CYVIVO.Inventory.Onhands;
using System;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 备件出库用到的参数
    /// </summary>
    [Serializable]
    public class SparePartsOnhandParam : OnhandParam
    {
    }
}
