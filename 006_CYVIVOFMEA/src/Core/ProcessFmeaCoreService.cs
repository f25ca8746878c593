/*
 * Builds the process FMEA tree: feature nodes for an element, function nodes beneath each feature
 * and, when loadLevel is above 2, failure nodes beneath each function. Process DAO results go
 * through the base class's node builders. The single-level Load overrides feed GetPropTreeStore
 * when a client expands one node at a time.
 */
namespace CYVIVO.FMEA.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Common;
    using CYVIVO.FMEA.Common;
    using CYVIVO.FMEA.ProcessFmea;
    using CYVIVO.Services;
    using CYVIVO.Domain;

    public class ProcessFmeaCoreService : FmeaCoreBaseService
    {
        private readonly ProcessFmeaFunctionDao _processFmeaFunctionDao;
        private readonly ProcessFmeaFeatureDao _processFmeaFeatureDao;
        private readonly ProcessFmeaFailureDao _processFmeaFailureDao;

        public ProcessFmeaCoreService(ProcessFmeaFunctionDao processFmeaFunctionDao, ProcessFmeaFeatureDao processFmeaFeatureDao, ProcessFmeaFailureDao processFmeaFailureDao)
        {
            _processFmeaFunctionDao = processFmeaFunctionDao;
            _processFmeaFeatureDao = processFmeaFeatureDao;
            _processFmeaFailureDao = processFmeaFailureDao;
        }

        /// <summary>
        /// Each level is fetched with one query over all ids from the level above, and the flat
        /// lists are then split per parent by FeatureId and FunctionId, which keeps the query count
        /// at three.
        /// </summary>
        public virtual List<TreeModel> LoadAllTreeStore(double elementId, int loadLevel)
        {
            List<TreeModel> featureList = this.LoadFeatureTree(elementId, true);
            List<double> featureIds = featureList.Select(c => c.id).ToList();
            EntityList<ProcessFmeaFunction> functionList = this._processFmeaFunctionDao.GetListByFeatureIds(featureIds);
            List<double> functionIds = functionList.Select(c => c.Id).ToList();
            EntityList<ProcessFmeaFailure> failureList = this._processFmeaFailureDao.GetListByFuncIds(functionIds);
            featureList?.ForEach(feature =>
            {
                EntityList<ProcessFmeaFunction> curFuncList = functionList.Where(c => c.FeatureId == feature.id).AsEntityList();
                feature.children = this.GetFunctionTree(curFuncList, true);
                // A loadLevel of 2 or less returns features and functions only; 3 or more adds
                // failure leaves under each function node.
                if (loadLevel > 2)
                {
                    feature.children?.ForEach(func =>
                    {
                        EntityList<ProcessFmeaFailure> curFailureList = failureList.Where(c => c.FunctionId == func.id).AsEntityList();
                        func.children = this.GetFailureTree(curFailureList, true);
                    });
                }
            });
            return featureList;
        }

        /// <summary>
        /// Feature nodes of one element; callers pass expand true for the full-tree loads, while
        /// GetPropTreeStore uses false.
        /// </summary>
        public override List<TreeModel> LoadFeatureTree(double elementId, bool expand = false)
        {
            EntityList<ProcessFmeaFeature> featureList = this._processFmeaFeatureDao.GetListByElementId(elementId);
            return this.GetFeatureTree(featureList, expand);
        }

        /// <summary>
        /// Single-level loads build their nodes collapsed, because no expand value is passed.
        /// </summary>
        public override List<TreeModel> LoadFunctionTree(double featureId)
        {
            EntityList<ProcessFmeaFunction> functionList = this._processFmeaFunctionDao.GetListByFeatureId(featureId);
            return this.GetFunctionTree(functionList);
        }

        public override List<TreeModel> LoadFailureTree(double functionId)
        {
            EntityList<ProcessFmeaFailure> failureList = this._processFmeaFailureDao.GetListByFunctionId(functionId);
            return this.GetFailureTree(failureList);
        }

    }
}
