using CYVIVO.EventMessages.WMS.Data;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// RID 移出数据
    /// </summary>
    public class SparePartRIDMoveModel : SparePartRIDMoveModelBase
    {
    }
}
