/*
 * Query criteria that inherits its filters from BasePackCritreia and adds only the fetch step.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.ViewModels;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 分配包装查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("分配包装查询")]
    public class PackingOnhandCritreia : BasePackCritreia
    {
        /// <summary>
        /// 查询方法
        /// </summary>
        /// <returns>条件查询返回的集合</returns>
        protected override EntityList Fetch()
        {
            // Passes this object to OnHandController.GetPackingOnhandViewModel, resolved from
            // AppRuntime.Service, and returns its list unchanged.
            return AppRuntime.Service.Resolve<OnHandController>().GetPackingOnhandViewModel(this);
        }

    }
}
