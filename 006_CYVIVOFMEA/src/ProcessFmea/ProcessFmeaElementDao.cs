/*
 * Reads process FMEA focus elements through the BaseDao query pipeline, with every query
 * eager-loading view properties. It also reads the routing processes of one routing version
 * through a join. Elements form a tree through TreePId. GetList and GetExperienceList return an
 * element, its direct children and, when a parent id is given, that parent, all ordered by Index.
 * GetExperienceList also loads the child lists that the experience view needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Tech.Routings;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
		/// 过程FMEA聚焦元素Dao
		/// </summary>
    [Serializable]
    public class ProcessFmeaElementDao : BaseDao<ProcessFmeaElement>
    {
        /// <summary>
        /// Matches on FmeaElementId, the link to the range-plan FmeaElement, and not on the
        /// entity's own Id. Returns null when nothing matches, and the first row if several share
        /// that link.
        /// </summary>
        public ProcessFmeaElement GetProcessFmeaElement(double fmeaElementId)
        {
            return this.Query().Where(c => c.FmeaElementId == fmeaElementId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取关联树元素
        /// </summary>
        /// <param name="TreePId">父节点Id</param>
        /// <param name="fmeaElementId">元素Id(FmeaElement的Id)</param>
        /// <returns></returns>
        public EntityList<ProcessFmeaElement> GetList(double? TreePId, double fmeaElementId)
        {
            IEntityQueryer<ProcessFmeaElement> queryer = this.Query();
            // With no parent given, the filter keeps the row whose Id equals fmeaElementId plus
            // its children. With a parent, that parent row is added too: for example, TreePId 5
            // and fmeaElementId 9 return row 5, row 9 and every row whose TreePId is 9.
            if (TreePId == null)
                queryer.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            else
                queryer.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id== fmeaElementId);

            // Ordering by Index gives siblings the order that the service's Save assigns from its
            // input list.
            return queryer.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过父Id获取所有的子关联树元素
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public EntityList<ProcessFmeaElement> GetChildrenList(double? id)
        {
            IEntityQueryer<ProcessFmeaElement> queryer = this.Query();
            // Returns only direct children; deeper descendants need one call per level.
            queryer.Where(p => p.TreePId == id);
            return queryer.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取某一工艺版本的工序列表
        /// </summary>
        /// <param name="routingId"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public virtual EntityList<RoutingProcess> GetRoutingProcessList(double routingId, double versionId)
        {
            // The join ties the version to both versionId and routingId, so a version that belongs
            // to another routing yields an empty list. Processes come back in Index order.
            return DB.Query<RoutingProcess>()
            .Join<RoutingVersion>((a, b) => a.VersionId == b.Id && b.RoutingId == routingId && b.Id == versionId)
            .OrderBy(o=>o.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过elementId获取元素列表
        /// </summary>
        /// <param name="Ids">元素Ids</param>
        public EntityList<ProcessFmeaElement> GetListByIds(List<double> ids)
        {
            // Matches the entity's own Id, unlike GetByElementIds, which matches FmeaElementId.
            return Query().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过FmeaElementIds获取元素列表
        /// </summary>
        /// <param name="Ids">元素Ids</param>
        public EntityList<ProcessFmeaElement> GetByElementIds(List<double> ids)
        {
            // The ids are widened to double? so that Contains compares against the nullable
            // FmeaElementId.
            List<double?> idss=ids.ConvertAll(p=>(double?)p);
            // An empty id list returns a new empty list without running a query.
            if(idss.IsNotEmpty())
            return Query().Where(p => idss.Contains(p.FmeaElementId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            else
            return new EntityList<ProcessFmeaElement>();
        }

        /// <summary>
        /// 获取经验库视图
        /// </summary>
        /// <param name="TreePId"></param>
        /// <param name="fmeaElementId"></param>
        /// <returns></returns>
        public EntityList<ProcessFmeaElement> GetExperienceList(double? TreePId, double fmeaElementId)
        {
            // Uses the same tree filter as GetList: the element, its children and the optional
            // parent.
            IEntityQueryer<ProcessFmeaElement> queryer = this.Query();
            if (TreePId == null)
                queryer.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            else
                queryer.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id == fmeaElementId);

            // Besides view properties, this loads the feature, function, failure and severity
            // lists of each element and the action list of each severity, so the experience view
            // is built from one call.
            return queryer.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty()
                .LoadWith(ProcessFmeaElement.FeatureListProperty)
                .LoadWith(ProcessFmeaElement.FunctionListProperty)
                .LoadWith(ProcessFmeaElement.FailureListProperty)
                .LoadWith(ProcessFmeaElement.SeverityListProperty)
                .LoadWith(ProcessFmeaRiskSeverity.ActionListProperty));
        }
    }
}
