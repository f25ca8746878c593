/*
 * Runs an action and catches only DataPortalException, logging it, so a periodic server call
 * survives a remote failure while any other exception still reaches the caller.
 */
using System;
using CYVIVO.DataPortal;

namespace CYVIVO.Wpf.Services
{
    /// <summary>
    /// 定时取数据的界面（看板、工作台组件）调用服务端时用：远程调用失败（如网络断开）只记日志，下一次再取；
    /// 其它异常照常抛出。
    /// </summary>
    public static class ExceptionHelper
    {
        public static void CatchRemoteException(Action action)
        {
            try
            {
                action();
            }
            catch (DataPortalException exc)
            {
                AppRuntime.Logger.Error("远程调用失败", exc);
            }
        }
    }
}
