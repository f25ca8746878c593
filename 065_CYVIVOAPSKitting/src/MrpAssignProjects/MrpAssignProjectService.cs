/*
 * Serves the MRP project-assignment screens. Every query method passes its arguments straight to
 * the injected MrpAssignProjectDao and returns the result unchanged, so any filtering, paging or
 * keyword matching happens in the DAO. The three enum-label methods need no data access; each
 * walks one enum and builds a two-column table of numeric value and label. GetRangesToViewModels
 * turns the extraction-point list for demand or supply into RangeViewModel objects. The only state
 * is the DAO reference set in the constructor, so the methods can be called in any order.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{
    public class MrpAssignProjectService:DomainService
    {
        /// <summary>
        /// Set once by the constructor and shared by every query method. No null check is made, so
        /// a null DAO would fail with NullReferenceException on the first query.
        /// </summary>
        private readonly Daos.MrpAssignProjectDao _mrpAssignProjectDao;
        public MrpAssignProjectService(Daos.MrpAssignProjectDao mrpAssignProjectDao)
        {
            _mrpAssignProjectDao = mrpAssignProjectDao;
        }

        public virtual EntityList<MrpAssignProject> QueryDatas(MrpAssignProjectCriteria criteria)
        {
            return _mrpAssignProjectDao.QueryDatas(criteria);
        }


        /// <summary>
        /// The five Get...List methods take a double parent id, the same type as the
        /// MrpAssignProjectDetailId that MrpSupplySort and MrpSupplyWhere use for their parent.
        /// </summary>
        public virtual EntityList<MrpExecute> GetExecuteList(double parentId)
        {
            return _mrpAssignProjectDao.GetExecuteList(parentId);
        }

        public virtual EntityList<MrpDemandWhere> GetMrpDemandWhereList(double parentId)
        {
            return _mrpAssignProjectDao.GetMrpDemandWhereList(parentId);
        }

        public virtual EntityList<MrpDemandSort> GetMrpDemandSortList(double parentId)
        {
            return _mrpAssignProjectDao.GetMrpDemandSortList(parentId);
        }

        public virtual EntityList<MrpSupplyWhere> GetMrpSupplyWhereList(double parentId)
        {
            return _mrpAssignProjectDao.GetMrpSupplyWhereList(parentId);
        }

        public virtual EntityList<MrpSupplySort> GetMrpSupplySortList(double parentId)
        {
            return _mrpAssignProjectDao.GetMrpSupplySortList(parentId);
        }
        /// <summary>
        /// Builds one row per enum value, with the number as text in column 0 and the ToLabel text
        /// in column 1. Enum.GetValues orders values by their unsigned magnitude, so members 0 and
        /// 1 give {{"0", label of 0}, {"1", label of 1}}. An enum with no members gives a 0×2
        /// array.
        /// </summary>
        public virtual string[,] GetOperatorTypeLabel()
        {
            var vals = Enum.GetValues(typeof(OperatorType));
            string[,] results = new string[vals.Length, 2];
            for (var i= 0; i<vals.Length; i++)
            {
                // Unboxing to int works only while the enum's underlying type is int; any other
                // underlying type throws InvalidCastException here.
                results[i, 0] = ((int)vals.GetValue(i)).ToString();
                results[i, 1] = ((OperatorType)vals.GetValue(i)).ToLabel();
            }
            return results;
        }
        public virtual string[,] GetOrderTypeLabel()
        {
            var vals = Enum.GetValues(typeof(OrderType));
            string[,] results = new string[vals.Length, 2];
            for (var i = 0; i < vals.Length; i++)
            {
                results[i, 0] = ((int)vals.GetValue(i)).ToString();
                results[i, 1] = ((OrderType)vals.GetValue(i)).ToLabel();
            }
            return results;
        }
        public virtual string[,] GetLogicalTypeLabel()
        {
            var vals = Enum.GetValues(typeof(LogicalType));
            string[,] results = new string[vals.Length, 2];
            for (var i = 0; i < vals.Length; i++)
            {
                results[i, 0] = ((int)vals.GetValue(i)).ToString();
                results[i, 1] = ((LogicalType)vals.GetValue(i)).ToLabel();
            }
            return results;
        }


        /// <summary>
        /// 根据要展示的范围获取求解列表
        /// </summary>
        /// <param name="isDemand">是否是需求项目</param>
        /// <returns></returns>
        public virtual List<ViewModels.RangeViewModel> GetRangesToViewModels(bool isDemand)
        {
            // isDemand is passed through unchanged and selects the list. Each element carries a
            // range in Item1 and its description in Item2.
            var ranges = AlgorithmTemplates.Attributes.ExtractionPointAttribute.GetExtractionPointList(isDemand);
            var results = new List<ViewModels.RangeViewModel>();
            // Order is kept: the n-th pair becomes the n-th view model, and an empty list gives an
            // empty result.
            ranges.ForEach(r =>
            {
                var model = new ViewModels.RangeViewModel()
                {
                    Range = r.Item1,
                    Description = r.Item2
                };
                results.Add(model);
            });
            return results;
        }

        public virtual EntityList GetNetDemandProjects(PagingInfo info, string keyword)
        {
            return _mrpAssignProjectDao.GetNetDemandProjects(info, keyword);
        }

        public virtual EntityList GetInfoSetProjects(PagingInfo info, string keyword)
        {
            return _mrpAssignProjectDao.GetInfoSetProjects(info, keyword);
        }

        public virtual List<ViewModels.MrpAssignProjectInfo> GetProjectsToClasses(List<Enums.ProjectType> projectTypeFilter)
        {
            return _mrpAssignProjectDao.GetProjectsToClasses(projectTypeFilter);
        }
    }
}
