/*
 * Finds MsrFmeaElementDetail rows by owning element id, either all of them or one by exact name.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
	public class MsrFmeaElementDetailDao : BaseDao<MsrFmeaElementDetail>
	{
        /// <summary>
        /// 查询详细信息
        /// </summary>
        /// <param name="elementId"></param>
        /// <returns></returns>
        public EntityList<MsrFmeaElementDetail> GetListByElementId(double elementId)
        {
            return Query()
                .Where(c => c.MsrFmeaElementId == elementId)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Name must match exactly together with the element id. No ordering is applied, so if
        /// several details share a name, whichever one the query yields first is returned.
        /// </summary>
        public MsrFmeaElementDetail Get(double elementId,string name)
        {
            return Query()
                .Where(c => c.MsrFmeaElementId == elementId&& c.Name==name)
                .FirstOrDefault( new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
