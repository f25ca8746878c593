/*
 * Builds the measurement FMEA tree: feature nodes for an element, function nodes under each
 * feature and, above loadLevel 2, failure nodes under each function. It works like the other FMEA
 * core services, feeding MSR DAO results into the base class's node builders. Its single-level
 * Load overrides are what GetPropTreeStore reaches for MSR data.
 */
namespace CYVIVO.FMEA.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Common;
    using CYVIVO.FMEA.Common;
    using CYVIVO.FMEA.MsrFmea;
    using CYVIVO.Services;
    using CYVIVO.Domain;

    public class MsrFmeaCoreService : FmeaCoreBaseService
    {
        private readonly MsrFmeaFailureDao _msrFmeaFailureDao;
        private readonly MsrFmeaFeatureDao _msrFmeaFeatureDao;
        private readonly MsrFmeaFunctionDao _msrFmeaFunctionDao;

        public MsrFmeaCoreService(MsrFmeaFailureDao msrFmeaFailureDao, MsrFmeaFeatureDao msrFmeaFeatureDao, MsrFmeaFunctionDao msrFmeaFunctionDao)
        {
            _msrFmeaFailureDao = msrFmeaFailureDao;
            _msrFmeaFeatureDao = msrFmeaFeatureDao;
            _msrFmeaFunctionDao = msrFmeaFunctionDao;
        }

        /// <summary>
        /// Three queries in total: features by element, functions by all feature ids, and failures
        /// by all function ids. Children are then matched by FeatureId and FunctionId in memory, so
        /// no query is made per node.
        /// </summary>
        public virtual List<TreeModel> LoadAllTreeStore(double elementId, int loadLevel)
        {
            List<TreeModel> featureList = this.LoadFeatureTree(elementId, true);
            List<double> featureIds = featureList.Select(c => c.id).ToList();
            EntityList<MsrFmeaFunction> functionList = this._msrFmeaFunctionDao.GetListByFeatureIds(featureIds);
            List<double> functionIds = functionList.Select(c => c.Id).ToList();
            EntityList<MsrFmeaFailure> failureList = this._msrFmeaFailureDao.GetListByFuncIds(functionIds);
            featureList?.ForEach(feature =>
            {
                EntityList<MsrFmeaFunction> curFuncList = functionList.Where(c => c.FeatureId == feature.id).AsEntityList();
                feature.children = this.GetFunctionTree(curFuncList, true);
                // With loadLevel 3 or more, each function's failures are attached as leaf nodes;
                // with 2 or less, function children stay null.
                if (loadLevel > 2)
                {
                    feature.children?.ForEach(func =>
                    {
                        EntityList<MsrFmeaFailure> curFailureList = failureList.Where(c => c.FunctionId == func.id).AsEntityList();
                        func.children = this.GetFailureTree(curFailureList, true);
                    });
                }
            });
            return featureList;
        }

        /// <summary>
        /// expand marks each feature node expanded; GetPropTreeStore relies on the default false.
        /// </summary>
        public override List<TreeModel> LoadFeatureTree(double elementId, bool expand = false)
        {
            EntityList<MsrFmeaFeature> featureList = this._msrFmeaFeatureDao.GetListByElementId(elementId);
            return this.GetFeatureTree(featureList, expand);
        }

        /// <summary>
        /// Nodes from this and LoadFailureTree are built collapsed, since expand is left at its
        /// default.
        /// </summary>
        public override List<TreeModel> LoadFunctionTree(double featureId)
        {
            EntityList<MsrFmeaFunction> functionList = this._msrFmeaFunctionDao.GetListByFeatureId(featureId);
            return this.GetFunctionTree(functionList);
        }

        public override List<TreeModel> LoadFailureTree(double functionId)
        {
            EntityList<MsrFmeaFailure> failureList = this._msrFmeaFailureDao.GetListByFunctionId(functionId);
            return this.GetFailureTree(failureList);
        }

    }
}
