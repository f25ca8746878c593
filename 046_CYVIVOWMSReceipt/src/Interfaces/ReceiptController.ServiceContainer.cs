/*
 * Resolves a controller or service of any type from the application's service container.
 */
namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController
    {
        /// <summary>
        /// 从服务容器取控制器或服务
        /// </summary>
        protected T SC<T>()
        {
            return AppRuntime.Service.Resolve<T>();
        }
    }
}
