/*
 * Data access for FMEA analysis elements, adding SaveList, which hands a whole entity list to
 * RepositoryFactory.Save in one call.
 */
namespace CYVIVO.FMEA.FmeaElementCore
{
    using CYVIVO.Core.Common.Dao;
    using CYVIVO.Domain;

    public class FmeaElementAnalyseBaseDao : BaseDao<FmeaElementAnalyseBase>
    {
        public FmeaElementAnalyseBaseDao() : base()
        {
        }
        public virtual void SaveList(EntityList entityList)
        {
            RepositoryFactory.Save(entityList);
        }
    }
}
