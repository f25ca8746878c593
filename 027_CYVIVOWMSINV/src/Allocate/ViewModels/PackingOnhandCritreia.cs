/*
 * Holds the query conditions for the allocation packing view. Fetch hands this criteria object to
 * InventoryAllocateController, which returns the matching PackingOnhandViewModel rows as an
 * EntityList.
 */
namespace CYVIVO.WMS.INV.Allocate.ViewModels
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using CYVIVO.WMS.ViewModels;

    /// <summary>
    /// 分配包装查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("分配包装查询")]
    public class PackingOnhandCritreia : BasePackCritreia
    {
        /// <summary>
        /// 调用controller的方法
        /// </summary>
        /// <returns>调用controller的方法后的结果</returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the application service container on each fetch
            // rather than held in a field.
            InventoryAllocateController invCon = AppRuntime.Service.Resolve<InventoryAllocateController>();
            return invCon.GetPackingOnhandViewModel(this);
        }
    }
}
