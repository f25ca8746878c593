/*
 * Query criteria for inventory moves that keeps every filter inherited from InventoryMoveCriteria
 * and changes only how results load: Fetch hands itself, with a true flag, to the
 * InventoryMoveController resolved from the service container.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using System;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 立库移动查询实体
    /// </summary>
    [QueryEntity]
    [Label("库存移动查询实体")]
    [Serializable]
    public class InventoryMoveAutoCriteria : InventoryMoveCriteria
    { 
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveData(this, true);

        }
    }
}
