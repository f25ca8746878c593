namespace CYVIVO.WMS.Portal.Common
{
    /// <summary>
    /// 门户的物料扩展控制器，沿用 WMS 的物料库存设置
    /// </summary>
    public class ItemExtController : CYVIVO.WMS.Common.ItemExtController
    {
    }
}
