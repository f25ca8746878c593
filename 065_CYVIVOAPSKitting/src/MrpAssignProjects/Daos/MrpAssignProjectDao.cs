/*
 * Reads MRP assignment plans and their configuration. Plans can be listed by code, name and type,
 * picked by keyword within one plan type, or reduced to light MrpAssignProjectInfo view models for
 * a set of types. GetMrpAssignProjectById loads one plan together with all its details. For each
 * detail it also loads the demand filters and sorts, the supply filters and sorts, and the execute
 * entries. The Get...List methods each fetch one of those child lists for a single detail by its
 * Id.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Data;
using CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels;

using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.Daos
{
    public class MrpAssignProjectDao : BaseDao<MrpAssignProject>
    {
        /// <summary>
        /// Code and name are substring matches and type is an exact match; each filter applies only
        /// when it is set. Sorting and paging come from the criteria, and view properties are
        /// loaded with the rows.
        /// </summary>
        public virtual EntityList<MrpAssignProject> QueryDatas(MrpAssignProjectCriteria criteria)
        {
            var q = Query();

            if (!criteria.Code.IsNullOrEmpty())
            {
                q.Where(p => p.Code.Contains(criteria.Code));
            }
            if (!criteria.Name.IsNullOrEmpty())
            {
                q.Where(p => p.Name.Contains(criteria.Name));
            }
            if (criteria.ProjectType.HasValue)
            {
                q.Where(p => p.ProjectType == criteria.ProjectType);
            }

            var option = new EagerLoadOptions().LoadWithViewProperty();

            var list = q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, option);

            return list;
        }


        /// <summary>
        /// parentId is the Id of an MrpAssignProjectDetail, not of the plan. These five methods
        /// query through DB directly and return every matching row without paging.
        /// </summary>
        public virtual EntityList<MrpExecute> GetExecuteList(double parentId)
        {
            EntityList<MrpExecute> list = DB.Query<MrpExecute>().Where(p => p.MrpAssignProjectDetailId == parentId).ToList();
            return list;
        }

        public virtual EntityList<MrpDemandWhere> GetMrpDemandWhereList(double parentId)
        {
            EntityList<MrpDemandWhere> list = DB.Query<MrpDemandWhere>().Where(p => p.MrpAssignProjectDetailId == parentId).ToList();
            return list;
        }

        public virtual EntityList<MrpDemandSort> GetMrpDemandSortList(double parentId)
        {
            EntityList<MrpDemandSort> list = DB.Query<MrpDemandSort>().Where(p => p.MrpAssignProjectDetailId == parentId).ToList();
            return list;
        }

        public virtual EntityList<MrpSupplyWhere> GetMrpSupplyWhereList(double parentId)
        {
            EntityList<MrpSupplyWhere> list = DB.Query<MrpSupplyWhere>().Where(p => p.MrpAssignProjectDetailId == parentId).ToList();
            return list;
        }

        public virtual EntityList<MrpSupplySort> GetMrpSupplySortList(double parentId)
        {
            EntityList<MrpSupplySort> list = DB.Query<MrpSupplySort>().Where(p => p.MrpAssignProjectDetailId == parentId).ToList();
            return list;
        }

        public virtual MrpAssignProject GetMrpAssignProjectById(double projectId)
        {
            EagerLoadOptions mrpAssignHeadLoadOption = new EagerLoadOptions();
            // Requests the details and, for each detail, its five child lists, so a caller can
            // walk the whole plan without further queries.
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProject.MrpAssignProjectDetailListProperty);
            
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProjectDetail.DemandWhereListProperty);
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProjectDetail.DemandSortListProperty);
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProjectDetail.SupplyWhereListProperty);
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProjectDetail.SupplySortListProperty);
            mrpAssignHeadLoadOption.LoadWith(MrpAssignProjectDetail.ExecuteListProperty);

            // Yields FirstOrDefault's default rather than an exception when no plan has this Id.
            MrpAssignProject item = this.Query().Where(p => p.Id == projectId).FirstOrDefault(mrpAssignHeadLoadOption);
            return item;
        }

        /// <summary>
        /// An empty keyword returns every NetDemand plan, paged by info. Otherwise the keyword may
        /// match either the code or the name.
        /// </summary>
        public virtual EntityList GetNetDemandProjects(PagingInfo info, string keyword)
        {
            var q = this.Query().Where(p => p.ProjectType == ProjectType.NetDemand);
            if (keyword.IsNotEmpty()) q.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return q.ToList(info);
        }
        /// <summary>
        /// Same as GetNetDemandProjects, but limited to InfoSet plans.
        /// </summary>
        public virtual EntityList GetInfoSetProjects(PagingInfo info, string keyword)
        {
            var q = this.Query().Where(p => p.ProjectType == ProjectType.InfoSet);
            if (keyword.IsNotEmpty()) q.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return q.ToList(info);
        }

        public virtual List<MrpAssignProjectInfo> GetProjectsToClasses(List<ProjectType> projectTypeFilter)
        {
            // A null filter returns an empty list instead of querying every plan.
            if (projectTypeFilter == null)
            {
                return new List<MrpAssignProjectInfo>();
            }
            // Only Id, Code, Name and ProjectType are selected from each plan and copied into the
            // view models.
            IList<MrpAssignProjectInfo> viewModels = this.Query()
                                    .Where(p => projectTypeFilter.Contains(p.ProjectType))
                                    .Select(p => new { p.Id, p.Code, p.Name, p.ProjectType })
                                    .ToList<MrpAssignProjectInfo>();
            // The label is not among the selected fields, so it is filled in memory from each
            // ProjectType's label after the query.
            foreach (var viewModel in viewModels)
            {
                viewModel.ProjectTypeLabel = viewModel.ProjectType.ToLabel();
            }
            List<MrpAssignProjectInfo> infoList = viewModels.ToList();
            return infoList;
        }
    }
}
