/*
 * Serves the queries around process-tech quotas. These are a paged, filtered list driven by
 * ProcessTechSamCriteria, lookups by process tech ids or by exact key fields, existence checks
 * that go through process-tech routes, and lists of available WIP resources. Every method is
 * virtual and builds a fresh Query per call, so no state is kept between calls. The route checks
 * first pull the related ids into memory and return false without a second query when there are
 * none.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.EventMessages;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.ProcessTechs
{
    
	public class ProcessTechSamController : DomainController
	{
        
        #region Query

        /// <summary>
        /// 通过条件获取工艺定额集合
        /// </summary>
	    public virtual EntityList<ProcessTechSam> GetProcessTechSamList(ProcessTechSamCriteria criteria)
        {
	        // Each non-empty criterion below adds one substring condition, and empty or null ones
	        // are skipped.
	        var query = Query<ProcessTechSam>();
	        if (criteria.ItemCode.IsNotEmpty())
	        {
		        // The item and resource conditions also accept rows whose reference is null. With
		        // ItemCode "A1", quotas whose item code contains A1 match, and so do quotas with
		        // no item.
		        query.Where(p => p.Item.Code.Contains(criteria.ItemCode)|| p.ItemId==null );
	        }
	        if (criteria.ItemName.IsNotEmpty())
	        {
		        query.Where(p => p.Item.Name.Contains(criteria.ItemName)|| p.ItemId==null);
	        }
	        if (criteria.WipResourceCode.IsNotEmpty())
	        {
		        query.Where(p => p.WipResource.Code.Contains(criteria.WipResourceCode)|| p.WipResourceId==null);
	        }
	        if (criteria.WipResourceName.IsNotEmpty())
	        {
		        query.Where(p => p.WipResource.Name.Contains(criteria.WipResourceName)|| p.WipResourceId==null);
	        }
	        if (criteria.ProcessTechCode.IsNotEmpty())
	        {
		        // ProcessTechId is non-nullable, so the process tech conditions have no null
		        // branch and match only on the referenced code or name.
		        query.Where(p => p.ProcessTech.Code.Contains(criteria.ProcessTechCode));
	        }
	        if (criteria.ProcessTechName.IsNotEmpty())
	        {
		        query.Where(p => p.ProcessTech.Name.Contains(criteria.ProcessTechName));
	        }
            // Sort order and paging come from the criteria, and view properties such as
            // ProcessTechName and ItemName are loaded in the same call.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        }
        
        /// <summary>
        /// 通过制程Id集合获取工艺定额集合
        /// </summary>
	    public virtual EntityList<ProcessTechSam> GetProcessTechSamList(List<double> processTechIds)
        {
            // The predicate is written against tmpIds, the id set SplitContains supplies, rather
            // than against processTechIds itself, and the call yields a single EntityList.
            return processTechIds.SplitContains(tmpIds => Query<ProcessTechSam>().Where(p=> tmpIds.Contains(p.ProcessTechId)).ToList());
        }

        public virtual EntityList<WipResource> GetEnableWipResources(PagingInfo pagingInfo, string keyword)
        {
            // Only Available resources qualify here; the keyword is matched against code alone,
            // and no view properties are loaded, unlike in GetWipResources.
            var query = Query<WipResource>().Where(p => p.ResourceState == WipResource.ResourceStateEnum.Available);
            
            if (keyword.IsNotEmpty()) query.Where(p => p.Code.Contains(keyword));
            return query.ToList(pagingInfo);
        }
        #endregion
        
        #region 用工艺路线带出内容
        /// <summary>
        /// 通过工艺类型Id查找生产资源
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(PagingInfo pagingInfo, string keyword,ProcessTech pro)
        {
            // A null pro throws here; the type id is copied to a local so the query captures a
            // plain value.
            double ProcessTechTypeId = pro.ProcessTechTypeId;
            var query = Query<WipResource>().Where(p => p.ResourceState == WipResource.ResourceStateEnum.Available 
                && p.ProcessTechTypeId == ProcessTechTypeId && 
                (p.SourceType==WipResource.SourceTypeEnum.Device || p.SourceType == WipResource.SourceTypeEnum.BeginWorkCenter));

            // Here the keyword is matched against code or name.
            if (keyword.IsNotEmpty()) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion



        /// <summary>
        /// 制程路线上的某制程工艺是否已有工艺定额：按使用该路线的物料查找该制程工艺的定额
        /// </summary>
        public virtual bool IsExistTechSamOfProcessTech(double processTechRouteId, double processTechId)
        {
            // Plan rows are loaded into memory, then ItemIds are cast to double? so Contains can
            // compare them with the nullable ProcessTechSam.ItemId, and duplicates are dropped.
            // For example, items 5, 5 and 7 give [5, 7], and the result is true if any quota for
            // processTechId has ItemId 5 or 7.
            var itemIds = Query<CYVIVO.APS.Items.ItemPlanEx>().Where(p => p.ProcessTechRouteId == processTechRouteId)
                .ToList().Select(p => (double?)p.ItemId).Distinct().ToList();
            if (itemIds.Count == 0) return false;
            return itemIds.SplitContains(tmpIds => Query<ProcessTechSam>().Where(p => p.ProcessTechId == processTechId && tmpIds.Contains(p.ItemId)).ToList())
                .Count > 0;
        }

        /// <summary>
        /// 物料在某制程路线的制程工艺上是否已有工艺定额
        /// </summary>
        public virtual bool ProcessTechSamIsReferenceItem(double itemId, double processTechRouteId)
        {
            // Only nodes that carry a process tech count, and their distinct ids are checked in a
            // single Contains query without SplitContains.
            var techIds = Query<CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == processTechRouteId)
                .ToList().Where(p => p.ProcessTechId.HasValue).Select(p => p.ProcessTechId.Value).Distinct().ToList();
            if (techIds.Count == 0) return false;
            return Query<ProcessTechSam>().Where(p => p.ItemId == itemId && techIds.Contains(p.ProcessTechId)).Count() > 0;
        }

        public virtual ProcessTechSam GetProcessTechSam(double? itemId, double  processTechId, double? resourceId)
        {
            // Returns the first match with no ordering applied, or null. ResourceType and
            // TechParamCategory are not compared, so several rows can qualify.
            return Query<ProcessTechSam>().Where(p => p.ItemId == itemId && p.ProcessTechId == processTechId && p.WipResourceId == resourceId).FirstOrDefault();
        }

        /// <summary>
        /// 唯一键（物料，制程，资源，资源类型，工艺分类）
        /// </summary>
        public virtual ProcessTechSam GetUniqueProcessTechSam(double? itemId, double processTechId, double? resourceId, string resourceType, string techParamCategory)
        {
            // Adds ResourceType and TechParamCategory to the comparison, using exact equality
            // rather than Contains.
            return Query<ProcessTechSam>().Where(p => p.ItemId == itemId && p.ProcessTechId == processTechId && p.WipResourceId == resourceId && p.ResourceType == resourceType  &&  p.TechParamCategory == techParamCategory).FirstOrDefault();
        }
    }

}
