/*
 * Serves process-tech planning data to the scheduler and enforces process-tech edit and delete
 * rules. The SAM and efficiency loaders each read their header rows and their dated detail rows
 * separately. They then group the details by header id and attach each group to its header in
 * memory, so a header with no details keeps its default Details value. Other queries return
 * process techs by item route, type, code or bottleneck flag, and check detail dates for
 * duplicates. Four entity rules, scoped to update or delete, ask other controllers whether a
 * process tech is referenced and, if so, set a localized BrokenDescription.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.APS.ProcessTechs
{
    public partial class ProcessTechController : DomainController
    {
        #region 工艺定额规则 Begin
        /// <summary>
        /// Builds SAM rule infos with their details attached; the processTechIds argument is not
        /// used in the body, so every ProcessTechSam row is returned.
        /// </summary>
        public virtual List<ProcessTechSamInfo>  GetAllProcessTechSamInfo(List<double> processTechIds = null)
        {
            // Projects only the fields ProcessTechSamInfo needs into an anonymous shape, then maps
            // that shape to the info type, so the full entity is never loaded.
            var data = Query<ProcessTechSam>()
             .Select(x=>new {
                x.Id, x.Priority, x.Sam, x.TransferTime, x.ProcessTechId, x.ItemId,
                x.WipResourceId, x.ResourceType, x.FixDuration, x.ItemExtProp,x.TechParamCategory
             }).ToList<ProcessTechSamInfo>();

            // Loads every SAM detail row in one query rather than querying once per header.
            var details = GetAllProcessTechSamInfoDetail();

            //预先按工艺规则进行分组，提高性能
            var detailGroup = details.GroupBy(x=>x.ProcessTechSamId).ToDictionary(x=>x.Key, 
                x=>x.OrderBy(a=>a.EffectiveDate));

            // Details are ordered by EffectiveDate ascending, so for dates 2021-03 and 2021-01 the
            // list becomes [2021-01, 2021-03]; a header with no detail rows is left untouched.
            foreach (var item in data)
            {
                //使用dictionary方法给Details赋初值，提高数据查找的性能
                if(detailGroup.ContainsKey (item.Id ))
                    item.Details = detailGroup[item.Id ].ToList ();

            }
            var info = data.ToList();
            return info;

        }

        /// <summary>
        /// Returns every ProcessTechSamDetail as (header id, Sam, EffectiveDate); the argument does
        /// not restrict the query.
        /// </summary>
        private List<ProcessTechSamInfoDetail> GetAllProcessTechSamInfoDetail(List<double> processTechIds = null)
        {
            var data = Query<ProcessTechSamDetail>()
               .Select(x => new { x.ProcessTechSamId, x.Sam, x.EffectiveDate }).ToList<ProcessTechSamInfoDetail>();
            return data.ToList();
        }

        /// <summary>
        /// Same header-plus-details assembly as the SAM loader, but for production efficiency
        /// rules.
        /// </summary>
        public virtual List<ProductEfficientInfo> GetProductEfficientInfo(List<double> processTechIds = null)
        {
            var data = Query<ProductEfficient>()
             .Select(x => new {
                 x.Id, x.Efficient, x.WipResourceId, x.ProcessTechId,x.ItemId
             }).ToList<ProductEfficientInfo>();

            // Loads all efficiency details at once for the in-memory grouping below.
            var details = GetAllProductEfficientInfoDetail();

            //预先按工艺规则进行分组，提高性能
            var detailGroup = details.GroupBy(x => x.ProductEfficientId).ToDictionary(x => x.Key,
                x => x.OrderByDescending(a => a.EffectiveDate));

            // Unlike the SAM details, efficiency details are sorted newest first, so Details[0] is
            // the latest EffectiveDate for that efficiency row.
            foreach (var item in data)
            {
                //使用dictionary方法给Details赋初值，提高数据查找的性能
                if (detailGroup.ContainsKey(item.Id))
                    item.Details = detailGroup[item.Id].ToList();
            }
            var info = data.ToList();
            return info;
        }
        /// <summary>
        /// Returns all ProductEfficientDetail rows with only the efficiency, parent id and date
        /// columns.
        /// </summary>
        private List<ProductEfficientInfoDetail> GetAllProductEfficientInfoDetail(List<double> processTechIds= null)
        {
            var data = Query<ProductEfficientDetail>()
               .Select(x => new {x.Efficient,x.ProductEfficientId,x.EffectiveDate }).ToList<ProductEfficientInfoDetail>();
            return data.ToList();
        }
        #endregion 工艺定额规则 End

        /// <summary>
        /// 返回工艺规则定额
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTechSam> GetAllProcessTechSam(List<double> processTechIds = null)
        {
            // With a null processTechIds, no condition is added and every SAM row is returned.
            var vQuery = Query<ProcessTechSam>();
            if (processTechIds != null)
                vQuery.Where(x => processTechIds.Contains(x.ProcessTechId));

            return vQuery.ToList();
        }

        /// <summary>
        /// 返回工艺规则定额
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProcessTechSam> GetProcessTechSam()
        {
            // The inner join keeps only SAM rows whose WipResourceId matches a WipResource in the
            // Enabled state; rows pointing at a missing or non-enabled resource are dropped.
            return Query<ProcessTechSam>().Join<CYVIVO.Resources.WipResources.WipResource>((controller, WipResource) => controller.WipResourceId == WipResource.Id).Where<CYVIVO.Resources.WipResources.WipResource>((controller, WipResource) => WipResource.ResourceState == CYVIVO.Resources.WipResources.ResourceState.Enabled).ToList();
        }

        /// <summary>
        /// 返回生产效率
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProductEfficient> GetProductEfficient()
        {
            // Returns every ProductEfficient row with no filtering.
            return Query<ProductEfficient>().ToList();
        }

        /// <summary>
        /// 获取物料默认制程路线上的制程列表；物料没有默认路线时返回 null
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechLists(double itemId)
        {
            // Only the item's plan marked IsDefault is used; if several are flagged,
            // FirstOrDefault takes whichever comes first.
            var itemPlanEx = Query<CYVIVO.APS.Items.ItemPlanEx>().Where(p => p.ItemId == itemId && p.IsDefault).FirstOrDefault();
            if (itemPlanEx == null) return null;
            var routeId = itemPlanEx.ProcessTechRouteId;
            // Node filtering on ProcessTechId.HasValue runs in memory after ToList. Distinct
            // collapses a tech that appears on several nodes, so node techs [5, null, 5, 8] become
            // [5, 8].
            var techIds = Query<CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == routeId)
                .ToList().Where(p => p.ProcessTechId.HasValue).Select(p => p.ProcessTechId.Value).Distinct().ToList();
            // View properties are eagerly loaded so callers can read display fields without
            // further queries.
            return Query<ProcessTech>().Where(p => techIds.Contains(p.Id)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取制程类型关联的制程列表
        /// </summary>
        /// <param name="itemId">成品料号ID</param>
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetProcessTechListsOnType(double itemId)
        {
            // Relies on GetProcessTechLists, which returns null when the item has no default
            // route.
            var proTechs = GetProcessTechLists(itemId);
            //包含料号以及料号后面的制程
            var TechTypeIds = proTechs.Select(x => x.ProcessTechTypeId).ToList();
            // Widens the result from the route's techs to every tech sharing any of their types;
            // for route types {A, B} this returns all techs of type A or B.
            var result = Query<ProcessTech>().Where(x => TechTypeIds.Contains(x.ProcessTechTypeId))
                .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// Returns the ids that have no ProcessTechOrder row, keeping the input order and any
        /// duplicates.
        /// </summary>
        public virtual List<double> NotExistsOrderIds(List<double> ids)
        {
            //splitcontains拆包处理size超长问题
            List<double> hasIds = ids.SplitContains(tmpIds => Query<ProcessTechOrders.ProcessTechOrder>().Where(p => tmpIds.Contains(p.Id)).Select(p => p.Id).ToList<double>().ToList());
            // For ids [1, 2, 3] where only order 2 exists, hasIds is [2] and the result is [1, 3].
            return ids.Where(p => !hasIds.Contains(p)).ToList();
        }

        /// <summary>
        /// 根据制程编码获取制程实体类
        /// </summary>
        /// <param name="Code">制程编码</param>
        /// <returns></returns>
        public virtual ProcessTech GetProcessTechFromCode(string Code)
        { 
            // Returns null when no process tech has this code; if codes repeat, the first match
            // wins.
            return this.Query<ProcessTech>().Where(x => x.Code == Code).FirstOrDefault();
        }

        /// <summary>
        /// 瓶颈制程
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetBottleneckProcessTech(PagingInfo pagingInfo, string keyword)
        {
            // Builds a query over process techs; the returned list holds only bottleneck ones and
            // is paged by pagingInfo.
            var query = Query<ProcessTech>();
            if (keyword.IsNotEmpty())
            {
                query.Where(x => x.Code.Contains(keyword) || x.Name.Contains(keyword));
            }
            // IsBottleneck is applied together with paging, so the page count reflects bottleneck
            // techs only.
            return query.Where(x=>x.IsBottleneck).ToList(pagingInfo, eager: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询所有制程列表
        /// </summary>  
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetProcessTech()
        {
            return Query<ProcessTech>().ToList();
        }

        /// <summary>
        /// 查询制程列表
        /// </summary>        
        /// <returns></returns>
        public virtual EntityList<ProcessTech> GetProcessTech(PagingInfo pagingInfo, string keyword)
        {
            // Same paged query as the bottleneck lookup but without the IsBottleneck condition.
            var query = Query<ProcessTech>();
            if (keyword.IsNotEmpty())
            {
                query.Where(x => x.Code.Contains(keyword) || x.Name.Contains(keyword));
            }
            return query.ToList(pagingInfo, eager: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Excluding selfId lets an existing detail be saved again on its own date. For parent 7
        /// with a detail id 3 on date D, checking (7, D, 3) returns false, while (7, D, 0) returns
        /// true.
        /// </summary>
        public virtual bool IsExistSameDatePTSamDetail(double parentId,DateTime EffectiveDate,double selfId)
        {
            var value= Query<ProcessTechSamDetail>().Where(p=>p.ProcessTechSamId== parentId&&p.EffectiveDate== EffectiveDate && p.Id!= selfId).ToList();
            return value.Count > 0;
        }
        /// <summary>
        /// Same duplicate-date check for efficiency details under one ProductEfficient parent.
        /// </summary>
        public virtual bool IsExistSameDatePEfficientDetail(double parentId, DateTime EffectiveDate,double selfId)
        {
            var value = Query<ProductEfficientDetail>().Where(p => p.ProductEfficientId == parentId && p.EffectiveDate == EffectiveDate && p.Id != selfId).ToList();
            return value.Count  > 0;
        }


    }

    /// <summary>
    /// 规则验证2
    /// </summary>
    [DisplayName("制程工艺验证规则")]
    [Description("被工艺定额规则表引用的制程,制程类型不允许修改")]
    public class ProcessTechRule : EntityRule<ProcessTech>
    {
        /// <summary> 
        /// 规则验证
        /// </summary>
        public ProcessTechRule()
        {
            // Restricting the rule to Update means it does not run on insert or delete.
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Update;
        }

        /// <summary> 
        /// 验证，作为update时的服务端数据检验 
        /// </summary>
        /// <param name="entity"></param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            ProcessTech pro = entity as ProcessTech;
            var controller = AppRuntime.Service.Resolve<APS.ProcessTechRoutes.TechRouteController>();
            // The type check applies only when the SAM rule table references this process tech.
            var techReference = controller.ProcessTechSamIsReferenceProcessTech(pro.Id);
            if (techReference)
            {
                // Reloads the stored row so the incoming type can be compared with the saved one;
                // a missing stored row skips the check.
                ProcessTech l = RF.GetById<ProcessTech>(pro.Id);
                if (l != null)
                {
                    if (pro.ProcessTechTypeId != l.ProcessTechTypeId)
                    {
                        // Only a change of ProcessTechTypeId breaks the rule; other field edits on
                        // a referenced tech pass.
                        e.BrokenDescription = "制程工艺：[{0}]被工艺定额规则表引用，制程类型不允许修改\n".L10nFormat(pro.Name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 规则验证2
    /// </summary>
    [DisplayName("制程工艺验证规则")]
    [Description("被工艺定额规则表引用的制程,不允许删除")]
    public class ProcessTechDeleteRule : EntityRule<ProcessTech>
    {
        /// <summary> 
        /// 规则验证
        /// </summary>
        public ProcessTechDeleteRule()
        {
            // Runs only when a process tech is deleted.
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Delete;
        }

        /// <summary> 
        /// 验证，作为delete时的服务端数据检验 
        /// </summary>
        /// <param name="entity"></param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            ProcessTech pro = entity as ProcessTech;
            var controller = AppRuntime.Service.Resolve<APS.ProcessTechRoutes.TechRouteController>();
            // Any reference from the SAM rule table blocks deletion.
            var techReference= controller.ProcessTechSamIsReferenceProcessTech(pro.Id);
            if (techReference)
            {
                e.BrokenDescription = "制程工艺：[{0}]被工艺定额规则表引用，不允许删除\n".L10nFormat(pro.Name);
            }
        }
    }

    /// <summary>
    /// 规则验证2 副资源规则表增加重复制程或重复制程删除验证
    /// </summary>
    [DisplayName("制程工艺验证规则")]
    [Description("被副资源规则表引用的制程,不允许删除")]
    public class ProcessTechDeletesRule : EntityRule<ProcessTech>
    {
        /// <summary> 
        /// 规则验证
        /// </summary>
        public ProcessTechDeletesRule()
        {
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Delete;
        }

        /// <summary> 
        /// 验证，作为delete时的服务端数据检验 
        /// </summary>
        /// <param name="entity"></param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            ProcessTech pro = entity as ProcessTech;
            // Checks the sub-resource rule table instead of the SAM rule table; it runs alongside
            // the other delete rules on the same entity.
            var controller = AppRuntime.Service.Resolve<CYVIVO.APS.SubResources.SubResRegulationController>();
            var techReference = controller.SubResRegulationIsReferenceProcessTech(pro.Id);
            if (techReference)
            {
                e.BrokenDescription = "制程工艺：[{0}]被副资源规则表引用，不允许删除\n".L10nFormat(pro.Name);

            }
        }
    }

    /// <summary>
    /// 规则验证3
    /// </summary>
    [DisplayName("制程工艺验证规则")]
    [Description("被已启用的制程路线引用的制程,不允许删除")]
    public class ProcessTechIsReferencedRule : EntityRule<ProcessTech>
    {
        /// <summary> 
        /// 规则验证
        /// </summary>
        public ProcessTechIsReferencedRule()
        {
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Delete;
        }

        /// <summary> 
        /// 验证，作为delete时的服务端数据检验 
        /// </summary>
        /// <param name="entity"></param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            ProcessTech pro = entity as ProcessTech;
            var controller = AppRuntime.Service.Resolve<APS.ProcessTechRoutes.TechRouteController>();
            // Asks the route controller whether any route node references this process tech, and
            // blocks deletion when it does.
            var techReference = controller.ProcessTechRouteNodeIsReferenceProcessTech(pro.Id);
            if (techReference)
            {
                // Unlike the other rules, this message carries no tech name, so the user is not
                // told which tech was blocked.
                e.BrokenDescription = "被已启用的制程路线引用的制程，不允许删除\n".L10N();
            }
        }
    }
}
