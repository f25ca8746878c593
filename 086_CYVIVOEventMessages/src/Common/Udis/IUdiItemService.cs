using System.Collections.Generic;
using CYVIVO.EventMessages.Common.Udis.Models;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.Common.Udis
{
    /// <summary>
    /// Udi物料的服务
    /// </summary>
    [Service(FallbackType = typeof(DefaultUdiItemService))]
    public interface IUdiItemService
    {
        /// <summary>
        /// 根据UdiItemIds获取Udi物料产品
        /// </summary>
        List<UdiItemProductlViewModel> GetByUdiItemIds(List<double> udiItemIds);

        /// <summary>
        /// 新增Udi物料产品描述
        /// </summary>
        void InsertUdiItemProducts(List<UdiItemProductlViewModel> input);
    }
}
