/*
 * Reads one user's parameter settings, optionally narrowed to a set of categories.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.UserParamSettings
{
    /// <summary>
    /// 用户参数设置
    /// </summary>
    public class UserParamSettingController : DomainController
    {
        /// <summary>
        /// 取用户在指定分类下的全部参数；分类为空时返回该用户的全部参数
        /// </summary>
        public virtual EntityList<UserParamSetting> GetUserParamSetting(double identityId, List<UserParamType> types)
        {
            var query = Query<UserParamSetting>().Where(p => p.IdentityId == identityId);
            // A null or empty type list means no category filter. Duplicates are removed before
            // the Contains filter, so [A, A, B] becomes [A, B].
            if (types != null && types.Count > 0)
            {
                var typeList = types.Distinct().ToList();
                query = query.Where(p => typeList.Contains(p.Type));
            }
            return query.ToList();
        }
    }
}
