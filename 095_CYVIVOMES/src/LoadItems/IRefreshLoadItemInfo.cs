/*
 * Contract with one parameterless void call that refreshes load item information.
 */
namespace CYVIVO.MES.LoadItems
{
    public interface IRefreshLoadItemInfo
    {
        void RefreshLoadItem();
    }
}
