/*
 * A thin domain service that passes each call straight to DemandMaterialDao. It is the entry point
 * other code resolves at runtime, for example the uniqueness rule.
 */
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Query;
using CYVIVO.Data;
using CYVIVO.EventMessages;
using CYVIVO.APS.Kitting.DemandMaterials.Daos;
using CYVIVO.Core.Common;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.DemandMaterials.Services
{
    public class DemandMaterialService : DomainService
    {
        private readonly DemandMaterialDao _demandMaterialDao;
        public DemandMaterialService(DemandMaterialDao demandMaterialDao)
        {
            _demandMaterialDao = demandMaterialDao;
        }

        /// <summary>
        /// Returns every row, unfiltered and unpaged.
        /// </summary>
        public virtual EntityList<DemandMaterial> GetDemandMaterials()
        {
            return _demandMaterialDao.GetDemandMaterials();
        }

        public virtual EntityList<DemandMaterial> GetDemandMaterialList(DemandMaterialCriteria criteria)
        {
            return _demandMaterialDao.GetDemandMaterialList(criteria);
        }
        /// <summary>
        /// True means a different row already has the same demand type, product and item;
        /// DemandMaterialOnly uses this to reject a save.
        /// </summary>
        public virtual bool DemandMaterialOnly(DemandMaterial dm) 
        {
            return _demandMaterialDao.DemandMaterialOnly(dm);
        }
    }
}
