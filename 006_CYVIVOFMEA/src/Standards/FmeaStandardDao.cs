/*
 * Query helpers for FmeaStandard built on BaseDao's Query(): lookup by name, lookup by a set of
 * ids, and a paged search by type and keyword. The first two load view properties eagerly, and the
 * paged search uses the caller's load options.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.Standards
{
    public class FmeaStandardDao : BaseDao<FmeaStandard>
    {
        public FmeaStandard GetFmeaStandardByName(string name)
        {
            // Returns null when no standard has exactly this name.
            return Query().Where(c => c.Name == name).FirstOrDefault(new EagerLoadOptions()
                               .LoadWithViewProperty());
        }

        /// <summary>
        /// 根据id集合查询Fmea评估标准
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<Entity> GetFmeaStandards(List<double> ids)
        {
            // An empty ids list matches nothing and yields an empty list, and the result is
            // returned as a general EntityList<Entity>.
            return Query().Where(c => ids.Contains(c.Id))
                          .ToList(eagerLoadOptions: new EagerLoadOptions()
                                  .LoadWithViewProperty()).AsEntityList<Entity>();
        }

        /// <summary>
        /// 根据FMEA类别获取FMEA评估标准
        /// </summary>
        /// <param name="fmeaType"></param>
        /// <param name="p"></param>
        /// <param name="keyword"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList GetFmeaStandardsByFmeaType(FmeaType? fmeaType, PagingInfo p, string keyword, EagerLoadOptions eagerLoadOptions)
        {
            var fmeaStandards = Query();
            // A null fmeaType or an empty keyword skips the corresponding Where call entirely.
            if (fmeaType != null)
                fmeaStandards.Where(k => k.FmeaType == fmeaType);
            if (keyword.IsNotEmpty())
                fmeaStandards.Where(k => k.Name.Contains(keyword));
            return fmeaStandards.ToList(p, eagerLoadOptions);
        }

    }
}
