/*
 * Declares three refresh calls covering the load, move and unload item lists.
 */
namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 有上料、挪料与下料列表的采集界面：上下料命令执行后刷新这些列表
    /// </summary>
    public interface ILoadableItem
    {
        void RefreshLoadItem();
        void RefreshMoveItem();
        void RefreshUnoadItem();
    }
}
