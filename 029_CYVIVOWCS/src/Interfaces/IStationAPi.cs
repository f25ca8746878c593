/*
 * Exposes an API that lists the station groups of a warehouse, filtered by group type and
 * optionally by pallet model, as plain code and name pairs. It resolves the station controller
 * from the runtime service container and copies each matching group into a serializable
 * StationData.
 */
using CYVIVO.Api;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WCS.Interfaces
{
    public class IStationController : DomainController
    {
        [ApiService("获取站台组数据")]
        [return: ApiReturn("获取站台组数据")]
        public virtual List<StationData> GetStationDatas([ApiParameter("仓库")]double warehouseId, [ApiParameter("站台组类型")] int type,[ApiParameter("托盘型号")]  string model)
        {
            List<StationData> rst = new List<StationData>();
            var stationInfos = ((IServiceResolver)AppRuntime.Service).Resolve<StationController>().GetStationGroups(warehouseId);
            // A null or empty model turns the model filter off; otherwise the group's turnover box
            // model code must equal it. The type is compared with the enum's integer value, so
            // type 2 matches groups whose StationGroupType casts to 2.
            stationInfos.Where(p => (int)p.StationGroupType == type && (model == p.TurnoverBoxModel.Code || String.IsNullOrEmpty(model))).ForEach(p =>
            {
                rst.Add(new StationData()
                {
                    Code = p.Code,
                    Name = p.Name
                });
            });
            return rst;
        }
    }

    [Serializable]
    public class StationData
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
