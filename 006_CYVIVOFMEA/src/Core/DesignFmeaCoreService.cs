/*
 * Builds the design FMEA tree shown to the client: feature nodes for an element, function nodes
 * under each feature and, when asked, failure nodes under each function. Rows come from the three
 * design FMEA DAOs and are turned into TreeModel nodes by the GetFeatureTree, GetFunctionTree and
 * GetFailureTree helpers of the base service. The single-level Load overrides serve
 * GetPropTreeStore in the base class. The two full-tree loaders instead fetch every level up front
 * and attach the children in memory.
 */
namespace CYVIVO.FMEA.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Common;
    using CYVIVO.FMEA.Common;
    using CYVIVO.FMEA.DesignFmea;
    using CYVIVO.FMEA.RiskAnalysis;
    using CYVIVO.Services;
    using CYVIVO.Domain;

    public class DesignFmeaCoreService : FmeaCoreBaseService
    {
        private readonly DesignFmeaFailureDao _designFmeaFailureDao;
        private readonly DesignFmeaFeatureDao _designFmeaFeatureDao;
        private readonly DesignFmeaFunctionDao _designFmeaFunctionDao;

        public DesignFmeaCoreService(DesignFmeaElementDao designFmeaElementDao, DesignFmeaFailureDao designFmeaFailureDao, FmeaBaseElementService fmeaBaseElementService, DesignFmeaFeatureDao designFmeaFeatureDao, DesignFmeaFunctionDao designFmeaFunctionDao, DesignFmeaRiskAnalysisService designFmeaRiskAnalysisService)
        {
            _designFmeaFailureDao = designFmeaFailureDao;
            _designFmeaFeatureDao = designFmeaFeatureDao;
            _designFmeaFunctionDao = designFmeaFunctionDao;
        }

        /// <summary>
        /// Fetches all functions of the element's features in one query and all failures of those
        /// functions in a second, then groups them by FeatureId and FunctionId in memory, so three
        /// queries are made however large the tree is.
        /// </summary>
        public virtual List<TreeModel> LoadAllTreeStore(double elementId, int loadLevel)
        {
            List<TreeModel> featureList = this.LoadFeatureTree(elementId, true);
            List<double> featureIds = featureList.Select(c => c.id).ToList();
            EntityList<DesignFmeaFunction> functionList = this._designFmeaFunctionDao.GetListByFeatureIds(featureIds);
            List<double> functionIds = functionList.Select(c => c.Id).ToList();
            EntityList<DesignFmeaFailure> failureList = this._designFmeaFailureDao.GetListByFuncIds(functionIds);
            featureList?.ForEach(feature =>
            {
                EntityList<DesignFmeaFunction> curFuncList = functionList.Where(c => c.FeatureId == feature.id).AsEntityList();
                feature.children = this.GetFunctionTree(curFuncList, true);
                // Failures are attached only when loadLevel is above 2: with loadLevel 2 the tree
                // stops at functions, whose children stay null, while with 3 each function node
                // gets its failure nodes as children.
                if (loadLevel > 2)
                {
                    feature.children?.ForEach(func =>
                    {
                        EntityList<DesignFmeaFailure> curFailureList = failureList.Where(c => c.FunctionId == func.id).AsEntityList();
                        func.children = this.GetFailureTree(curFailureList, true);
                    });
                }
            });
            return featureList;
        }

        /// <summary>
        /// Same as LoadAllTreeStore with the failure level left out: two queries, features
        /// expanded, and function nodes expanded but childless.
        /// </summary>
        public virtual List<TreeModel> LoadFuncAllTreeStore(double elementId)
        {
            List<TreeModel> featureList = this.LoadFeatureTree(elementId, true);
            List<double> featureIds = featureList.Select(c => c.id).ToList();
            EntityList<DesignFmeaFunction> functionList = this._designFmeaFunctionDao.GetListByFeatureIds(featureIds);
            featureList?.ForEach(feature =>
            {
                EntityList<DesignFmeaFunction> curFuncList = functionList.Where(c => c.FeatureId == feature.id).AsEntityList();
                feature.children = this.GetFunctionTree(curFuncList, true);
            });
            return featureList;
        }

        /// <summary>
        /// Returns the feature nodes of one element; expand only sets each node's expanded flag,
        /// and GetPropTreeStore calls this with the default false.
        /// </summary>
        public override List<TreeModel> LoadFeatureTree(double elementId, bool expand = false)
        {
            EntityList<DesignFmeaFeature> featureList = this._designFmeaFeatureDao.GetListByElementId(elementId);
            return this.GetFeatureTree(featureList, expand);
        }

        public override List<TreeModel> LoadFunctionTree(double featureId)
        {
            EntityList<DesignFmeaFunction> functionList = this._designFmeaFunctionDao.GetListByFeatureId(featureId);
            return this.GetFunctionTree(functionList);
        }

        public override List<TreeModel> LoadFailureTree(double functionId)
        {
            EntityList<DesignFmeaFailure> failureList = this._designFmeaFailureDao.GetListByFunctionId(functionId);
            return this.GetFailureTree(failureList);
        }

    }
}
