/*
 * Reads control-chart constant rows for one parent MSA constant set: either all of them in
 * ascending subgroup-size order, or the single row matching a given size.
 */
using System.Linq;

using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common.Service;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MSA.Const
{
    /// <summary>
    /// 控制图参数 - DAO
    /// </summary>
    public class ControlChartConstDao : BaseDao<ControlChartConst>
    {
        /// <summary>
        /// 根据MSA参数ID查询对应的控制图参数
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ControlChartConst> GetControlChartConsts(double msaConstId)
        {
            PagingInfo pageInfo = null;

            // Ordering by SampleQty returns rows ascending by subgroup size, e.g. n = 2, 3, 4;
            // view properties are eager-loaded in the same call.
            var ctrlconsts = this.Query()
                .Where(c => c.MsaConstId == msaConstId)
                .OrderBy(c => c.SampleQty)
                .ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());

            return ctrlconsts;
        }

        /// <summary>
        /// 根据MSA参数常量值及样本数,
        /// 搜寻对应样本数的常量值
        /// </summary>
        /// <returns></returns>
        public virtual ControlChartConst GetConst(double constId, int sampleQty)
        {
            // Returns null when no row exists for that parent and size; if duplicates exist,
            // FirstOrDefault yields one of them with no ordering applied.
            var result = this.Query()
                .Where(c => c.MsaConstId == constId && c.SampleQty == sampleQty)
                .FirstOrDefault();

            return result;
        }

    }
}
