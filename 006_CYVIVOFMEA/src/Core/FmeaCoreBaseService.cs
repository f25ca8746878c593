/*
 * Turns FMEA feature, function and failure entities into flat TreeModel node lists, and routes
 * single-level tree requests by a type string. The three Get*Tree helpers are generic over the
 * core entity base types, so the design, process and measurement services reuse them with their
 * own entity classes. GetPropTreeStore calls the virtual Load methods, which return empty lists
 * here and are overridden by the subclasses that hold the DAOs.
 */
namespace CYVIVO.FMEA.Core
{
    using System.Collections.Generic;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Common;
    using CYVIVO.FMEA.Common;
    using CYVIVO.FMEA.Core.FailureCore;
    using CYVIVO.FMEA.Core.FeatureCore;
    using CYVIVO.FMEA.DesignFmea;
    using CYVIVO.Domain;

    public class FmeaCoreBaseService : DomainService
    {
        /// <summary>
        /// Each function becomes one expandable, non-leaf node whose text is the function wording.
        /// Children is left null for callers to fill, and expand only sets the expanded flag. A
        /// null list yields an empty result.
        /// </summary>
        public virtual List<TreeModel> GetFunctionTree<T>(EntityList<T> functionList, bool expand = false) where T : FmeaFunctionCore
        {
            List<TreeModel> treeList = new List<TreeModel>();
            // The node's model holds the entity type's full name, so the client can tell which
            // entity kind a node id belongs to.
            var functionModel = typeof(T).FullName;
            functionList?.ForEach(function =>
            {
                TreeModel tree = new TreeModel
                {
                    id = function.Id,
                    text = function.Function,
                    model = functionModel,
                    root = false,
                    isLast = false,
                    isFirst = false,
                    expandable = true,
                    leaf = false,
                    expanded = expand,
                    children = null
                };
                treeList.Add(tree);
            });
            return treeList;
        }

        public virtual List<TreeModel> GetFeatureTree<T>(EntityList<T> featureList, bool expand = false) where T : FmeaFeatureCore
        {
            List<TreeModel> treeList = new List<TreeModel>();
            var featureModel = typeof(T).FullName;
            featureList?.ForEach(feature =>
            {
                TreeModel tree = new TreeModel
                {
                    id = feature.Id,
                    text = feature.Description,
                    model = featureModel,
                    root = false,
                    isLast = false,
                    isFirst = false,
                    leaf = false,
                    expandable = true,
                    expanded = expand,
                    children = null
                };
                treeList.Add(tree);
            });
            return treeList;
        }

        /// <summary>
        /// Failure nodes are leaves and start collapsed, since expanded is set to false; root and
        /// children keep their TreeModel defaults.
        /// </summary>
        public virtual List<TreeModel> GetFailureTree<T>(EntityList<T> failureList, bool expand = false) where T : FmeaFailureCore
        {
            List<TreeModel> treeList = new List<TreeModel>();
            var failureModel = typeof(T).FullName;
            failureList?.ForEach(failure =>
            {
                TreeModel tree = new TreeModel
                {
                    id = failure.Id,
                    text = failure.Description,
                    model = failureModel,
                    isLast = false,
                    isFirst = false,
                    leaf = true,
                    expandable = true,
                    expanded = false
                };
                treeList.Add(tree);
            });
            return treeList;
        }

        /// <summary>
        /// Loads one level for a node being expanded lazily: "feature" takes an element id,
        /// "function" a feature id and "failure" a function id. Matching is exact and
        /// case-sensitive, and any other loadType returns an empty list rather than throwing.
        /// </summary>
        public virtual List<TreeModel> GetPropTreeStore(double id, string loadType)
        {
            switch (loadType)
            {
                case "feature":
                    return this.LoadFeatureTree(id);
                case "function":
                    return this.LoadFunctionTree(id);
                case "failure":
                    return this.LoadFailureTree(id);
                default:
                    return new List<TreeModel>();
            }
        }

        /// <summary>
        /// These base versions return empty lists; a subclass must override them for
        /// GetPropTreeStore to return data.
        /// </summary>
        public virtual List<TreeModel> LoadFeatureTree(double elementId, bool expand = false)
        {
            return new List<TreeModel>();
        }

        public virtual List<TreeModel> LoadFunctionTree(double featureId)
        {
            return new List<TreeModel>();
        }

        public virtual List<TreeModel> LoadFailureTree(double functionId)
        {
            return new List<TreeModel>();
        }
    }
}
