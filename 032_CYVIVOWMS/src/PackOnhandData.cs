using CYVIVO.Inventory;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 合箱库存详情
    /// </summary>
    public class PackOnhandData : PackOnhandDataBase
    {
        
    }

}
