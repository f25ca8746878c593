/*
 * Returns every unit changed at or after lastUpateDate, ordered by UpdateDate, as UnitData holding
 * only code, name, type, precision and update date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ZalreFen.Datas;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class UnitQueryController : DomainController
    {
        /// <summary>
        /// 获取单位列表
        /// </summary>
        /// <param name="lastUpateDate">最后更新时间</param>
        /// <returns>单位信息列表</returns>
        [ApiService("获取单位列表")]
        [ApiReturn("单位信息列表")]
        public virtual List<UnitData> PortalGetUnits(
            [ApiParameter("页数，为空查第一页")] DateTime lastUpateDate)
        {
            var unitInfoList = new List<UnitData>();
            var unitList = new EntityList<Unit>();
            // Uses >=, so boundary rows repeat across calls that pass the same time. Null paging
            // loads all matches. No Id is copied, so the output identifies a unit only by its
            // Code.
            unitList = this.Query<Unit>()
                .Where(p => p.UpdateDate >= lastUpateDate)
                .OrderBy(p => p.UpdateDate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in unitList)
            {
                var unitData = new UnitData();
                unitData.Code = item.Code;
                unitData.Name = item.Name;
                unitData.Type = item.Type;
                unitData.Precision = item.Precision;
                unitData.UpdateDate = item.UpdateDate;
                unitInfoList.Add(unitData);
            }
            return unitInfoList;
        }
    }
}
