using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 关键字查询
    /// </summary>
   public class KeyWordData: KeywordDatas
    {
    }
}
