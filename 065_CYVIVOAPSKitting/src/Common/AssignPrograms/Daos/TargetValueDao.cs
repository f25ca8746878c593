/*
 * An empty data-access class for TargetValueViewModel that adds no members of its own, so every
 * operation comes from BaseDao.
 */
using CYVIVO.APS.Kitting.Common.AssignPrograms;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Utils;

namespace CYVIVO.APS.Kitting.Common.AssignPrograms.Daos
{
    public class TargetValueDao : BaseDao<TargetValueViewModel>
    {
        
    }
}
