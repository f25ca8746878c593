/*
 * Reads and seeds the optimisation-target configuration: target projects with one coefficient row
 * per TargetType, score parameters with one detail row per member of each target's own enum, and
 * continuous-production control rows. The Get...InfoList methods project each table separately
 * into flat info objects that link back by id, so callers must assemble the parent-child trees
 * themselves. InitTargetProject and InitScoreParam build every row in memory with freshly
 * generated ids before saving, and InitScoreParam replaces both score tables inside one
 * transaction. The default-project methods maintain the IsDefault flag: SetDefaultById moves it in
 * one transaction, and SetTargetProjectDefault hands it to some remaining project after the
 * default one is deleted.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    /// <summary>
    /// 目标方案表Controller
    /// </summary>
    public class TargetProjectController : DomainController
    {
        /// <summary>
        /// 根据查询条件获取连续生产控制列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryContinuousProduces(ContinuousProduceCriteria criteria)
        {
            // Joining ProcessTech lets the optional filter below match on the routing's Code or
            // Name, not only on the id stored on the ContinuousProduce row.
            var query = base.Query<ContinuousProduce>()                    
                    .Join<ProcessTech>((cp, pt) => cp.ProcessTechId == pt.Id);
            // An empty ProcessTech criterion applies no filter, so every row is returned, still
            // ordered and paged. For example, "A1" keeps rows whose routing code or name contains
            // "A1", such as code "A100".
            if(criteria.ProcessTech.IsNotEmpty())
            {
                query.Where<ProcessTech>((cp,pt) => pt.Code.Contains(criteria.ProcessTech) || pt.Name.Contains(criteria.ProcessTech));
            }
            // Sorting uses the criteria's OrderInfoList and paging uses its PagingInfo; view
            // properties are loaded eagerly along with the rows.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取目标方案的数量
        /// </summary>
        public virtual int GetCountOfTargetProject()
        {
            return base.Query<TargetProject>().Count();
        }

        /// <summary>
        /// 检查数据库中是否有默认目标方案记录，没有则初始化一个默认的
        /// </summary>
        public virtual void InitTargetProject()
        {
            // Only an existing default suppresses seeding, so a database that has projects but
            // none flagged IsDefault still gets a new "000" project.
            var count = base.Query<TargetProject>().Where(p => p.IsDefault).Count();
            if (count > 0)
            {
                return;
            }
            var dft = new TargetProject();
            // The id comes from QuickGenerateIdHelper rather than from the database, so the
            // details built next can take dft.Id as their parent id before anything is saved.
            dft.Id = new QuickGenerateIdHelper().GetNewId<TargetProject>();
            dft.Code = "000";
            dft.Name = "默认方案".L10N();
            dft.IsDefault = true;
            dft.Remark = "该方案为初始化数据库时生成的默认方案".L10N();
            // The details go into the parent's TargetProjectDetailList, and only the parent is
            // passed to Save.
            this.InitTargetProjectDetails(dft);
            RepositoryFactory.Save(dft);
        }
        /// <summary>
        /// 初始化目标项明细--目标设置
        /// </summary>
        /// <param name="targetProject"></param>
        private void InitTargetProjectDetails(TargetProject targetProject)
        {           
           // One detail is built per TargetType member, in Enum.GetValues order. Each starts
           // excluded from calculation, with coefficient 50 and the member's label as its name.
           var values = Enum.GetValues(typeof(CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType));
           QuickGenerateIdHelper qHelper = new QuickGenerateIdHelper();
           foreach (var value in values)
           {
                CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType i = (CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType)value;
                var detail = new TargetProjectDetail();
                detail.Id = qHelper.GetNewId<TargetProjectDetail>();
                detail.TargetProjectId = targetProject.Id;
                detail.DoJoinCal = false;                
                detail.TargetName = i.ToLabel();
                detail.Coefficient = 50;
                detail.TargetType = i;
   
                targetProject.TargetProjectDetailList.Add(detail);
           }
        }
        /// <summary>
        /// 获取所有的连续生产控制信息
        /// </summary>
        /// <returns></returns>
        public virtual List<ContinuousProduceInfo> GetContinuousProduceInfoList(){            
            // The anonymous members are named after ContinuousProduceInfo's properties, and
            // ToList<ContinuousProduceInfo> turns the projected rows into that type.
            var List = base.Query<ContinuousProduce>()               
                .Select(p => new { Id = p.Id, ProcessTechId = p.ProcessTechId, FactoryId = p.FactoryId, ContinueParam = p.ContinueParam }).ToList<ContinuousProduceInfo>();
            return List.ToList();
        }
        /// <summary>
        /// 获取优化目标方案信息
        /// </summary>
        /// <returns></returns>
        public virtual List<TargetProjectInfo> GetOptimizeTargetProjectInfoList()
        {            
            // Only the header columns are projected, so DetailList is not filled from the database
            // here. Details come from GetOptimizeTargetProjectDetailInfoList and link back through
            // OptimizeTargetProjectId to Id.
            var List = base.Query<TargetProject>()                                                                          
                .Select(p => new { Id = p.Id, Code = p.Code, Name = p.Name, Remark = p.Remark, IsDefault = p.IsDefault}).ToList<TargetProjectInfo>();
            return List.ToList();
        }
        /// <summary>
        /// 获取优化目标方案明细信息
        /// </summary>
        /// <returns></returns>
        public virtual List<TargetProjectDetailInfo> GetOptimizeTargetProjectDetailInfoList()
        {
            // TargetType and TargetProjectId are renamed to OptimizeTargetType and
            // OptimizeTargetProjectId to match TargetProjectDetailInfo; ScoreDetailList is not
            // projected.
            var List = base.Query<TargetProjectDetail>()
                .Select(p => new { DoJoinCal = p.DoJoinCal, TargetName = p.TargetName, Coefficient = p.Coefficient, OptimizeTargetType = p.TargetType, OptimizeTargetProjectId=p.TargetProjectId} ).ToList<TargetProjectDetailInfo>();
            return List.ToList();
        }
        /// <summary>
        /// 获取所有的分值参数信息
        /// </summary>
        /// <returns></returns>
        public virtual List<ScoreParamInfo> GetScoreParamInfoList()
        {
            // As with the target projects, DetailList is not projected;
            // GetScoreParamDetailInfoList supplies those rows, linked through ScoreParamId.
            var List = base.Query<ScoreParam>()
                .Select(p => new { Id = p.Id, Code = p.Code, Name = p.Name, OptimizeTargetType = p.TargetType} ).ToList<ScoreParamInfo>();
            return List.ToList();
        }

        /// <summary>
        /// 获取所有的分值参数明细信息
        /// </summary>
        /// <returns></returns>
        public virtual List<ScoreParamDetailInfo> GetScoreParamDetailInfoList()
        {
            // ScoreEnumType holds the enum's assembly-qualified type name and ScoreEnumValue the
            // member's integer value, as written by GenerateScoreParamDetailByEnum, so the pair
            // identifies one enum member.
            var List = base.Query<ScoreParamDetail>()
                .Select(p => new { ScoreParamType = p.ScoreParamType, Score = p.Score, PlusMinus = p.PlusMinus, ScoreEnumType = p.ScoreEnumType, ScoreEnumValue=p.ScoreEnumValue, ScoreParamId = p.ScoreParamId }).ToList<ScoreParamDetailInfo>();
            return List.ToList();
        }

        /// <summary>
        /// 初始化目标方案明细--目标设置
        /// </summary>
        /// <param name="parentId"></param>
        public virtual EntityList<TargetProjectDetail> InitTargetProjectDetails(Double parentId)
        {
            // Builds the same per-TargetType rows as the private overload, but for any parent id.
            // It returns them unsaved in a new list instead of attaching them to an entity.
            EntityList<TargetProjectDetail> details = new Domain.EntityList<TargetProjectDetail>();
            var values = Enum.GetValues(typeof(CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType));
            QuickGenerateIdHelper qHelper = new QuickGenerateIdHelper();
            foreach (var value in values)
            {
                CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType i = (CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType)value;
                var detail = new TargetProjectDetail();
                detail.Id = qHelper.GetNewId<TargetProjectDetail>();
                detail.TargetProjectId = parentId;
                detail.DoJoinCal = false;                
                detail.TargetName = i.ToLabel();
                detail.Coefficient = 50;
                detail.TargetType = i;
                details.Add(detail);
            }
            return details;
        }
 
        /// <summary>
        /// 重新初始化分值参数数据
        /// </summary>
        public virtual void InitScoreParam()
        {
            // All parents and details are built in memory first, so the transaction below only
            // deletes and saves.
            var idHelper = new QuickGenerateIdHelper();
            var scoreParams = new EntityList<ScoreParam>();
            var dtls = new EntityList<ScoreParamDetail>();
            var values = Enum.GetValues(typeof(CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType));
            int index = 0;
            foreach (var value in values)
            {
                CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType i = (CYVIVO.APS.Scheduling.TargetProjects.Enums.TargetType)value;
                var sParam = new ScoreParam();
                sParam.Id = idHelper.GetNewId<ScoreParam>();
                // The code is "MK" plus the 1-based index, left-padded with zeros to three digits:
                // the first member gives MK001 and the twelfth gives MK012. ++index runs before
                // the padding length is computed, and index.ToString() then reads the new value.
                // From the 1000th member on, the pad count is negative and new string throws
                // ArgumentOutOfRangeException.
                sParam.Code = "MK" + new string('0', 3 - (++index).ToString().Length) + index.ToString();
                sParam.Name = i.ToLabel();
                // DisplayOrder reuses the same index, so display order follows Enum.GetValues
                // order: 1, 2, 3 and so on.
                sParam.DisplayOrder = index;
                sParam.TargetType = i;
                scoreParams.Add(sParam);
                // The details take their ScoreParamId from sParam.Id, which is already assigned
                // above.
                dtls.AddRange(this.InitScoreParamDetail(sParam));
            }
            //先删除分值参数的主、从表记录
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // Both tables are cleared in full, so any edited scores are replaced by the seeded
                // values. The deletes and saves share one scope, and Complete is reached only if
                // all four succeed.
                DB.Delete<ScoreParam>().Execute();
                DB.Delete<ScoreParamDetail>().Execute();
                //再依次保存主从表
                RepositoryFactory.Save(scoreParams);
                RepositoryFactory.Save(dtls);
                scope.Complete();
            }
        }
        /// <summary>
        /// 依据分值参数的各类目标项目，添加分值明细列表
        /// </summary>
        /// <param name="parent"></param>
        protected virtual EntityList<ScoreParamDetail> InitScoreParamDetail(ScoreParam parent)
        {
            EntityList<ScoreParamDetail> dtls = new EntityList<ScoreParamDetail>();
            // Each case picks the enum whose members become the detail rows. A TargetType not
            // listed here yields an empty list, leaving a ScoreParam with no details.
            switch (parent.TargetType)
            {
                case TargetType.DeliveryFinish:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<DeliveryFinish>(parent));
                    break;
                case TargetType.ProduceEfficiency:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<ProduceEfficiency>(parent));
                    break;
                case TargetType.SemiStoreCost:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<SemiStoreCost>(parent));
                    break;
                case TargetType.ContinueProduce:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<ContinueProduce>(parent));
                    break;
                case TargetType.DeviceActivation:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<DeviceActivation>(parent));
                    break;
                case TargetType.FinishTime:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<FinishTime>(parent));
                    break;
                case TargetType.ProductSwitchCost:
                    dtls.AddRange(this.GenerateScoreParamDetailByEnum<ProductSwitchCost>(parent));
                    break;
            }
            return dtls;
        }
        /// <summary>
        /// 产生枚举类型的分值参数明细
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        protected virtual EntityList<ScoreParamDetail> GenerateScoreParamDetailByEnum<T>(ScoreParam parent) where T : Enum
        {
            EntityList<ScoreParamDetail> details = new Domain.EntityList<ScoreParamDetail>();
            QuickGenerateIdHelper qHelper = new QuickGenerateIdHelper();
            // One detail is made per member of T. Each row stores the member's label, the type's
            // assembly-qualified name and the member's integer value.
            var values = Enum.GetValues(typeof(T));
            foreach (var value in values)
            {
                T i = (T)value;
                var detail = new ScoreParamDetail();
                detail.Id = qHelper.GetNewId<ScoreParamDetail>();
                detail.ScoreParamId = parent.Id;
                detail.ScoreParamType = i.ToLabel();
                detail.ScoreEnumType = typeof(T).AssemblyQualifiedName;
                // (Int32)value unboxes the enum, which succeeds only when T's underlying type is
                // int; any other underlying type throws InvalidCastException.
                detail.ScoreEnumValue = (Int32)value;
                Tuple < PlusMinus, Decimal> scoreSet = null;
                Dictionary <Int32, Tuple<PlusMinus, Decimal>> scoreDic= null;
                // The seed values are looked up in ScoreParamDetail.InitScoreDic, first by enum
                // type and then by integer value. If either lookup misses, the row falls back to
                // Plus with score 0. For example, a member whose entry holds (p, 5) gets PlusMinus
                // p and Score 5.
                if(ScoreParamDetail.InitScoreDic.TryGetValue(typeof(T),out scoreDic) && scoreDic.TryGetValue((Int32)value, out scoreSet))
                {
                    detail.PlusMinus = scoreSet.Item1;
                    detail.Score = scoreSet.Item2;
                }
                else
                {
                    detail.PlusMinus = PlusMinus.Plus;
                    detail.Score = 0;
                }
                details.Add(detail);
            }
            return details;
        }

        /// <summary>
        /// 是否存在默认的目标方案
        /// </summary>
        /// <returns></returns>
        public virtual Boolean ExistDefaultProject()
        {
            // True when at least one project is flagged IsDefault; more than one flagged row also
            // gives true.
            var count = base.Query<TargetProject>().Where(p => p.IsDefault).Count();
            if (count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置目标方案默认值
        /// </summary>
        public virtual void SetTargetProjectDefault()
        {
            //重新查询DB，以免受删除SQL中Exclude列的影响
            var project = base.Query<TargetProject>().FirstOrDefault();
            // The query has no ordering, so which project gets promoted depends on the order in
            // which the database returns rows. With no projects left, nothing is updated.
            if (project != null)
            {
                // The flag is set by a direct update on the row's id, not by saving the loaded
                // entity.
                DB.Update<TargetProject>().Where(p => p.Id == project.Id).Set(p => p.IsDefault, true).Execute();
            }            
        }
        /// <summary>
        /// 设置指定目标方案为默认，将原来的默认方案设置为非默认
        /// </summary>
        /// <param name="projectId"></param>
        public virtual void SetDefaultById(Double projectId)
        {
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // Clearing every default first and then setting the target, in one transaction,
                // leaves exactly one default when projectId exists. If projectId matches no row,
                // no project remains default.
                DB.Update<TargetProject>().Where(p => p.IsDefault).Set(p => p.IsDefault, false).Execute();
                DB.Update<TargetProject>().Where(p => p.Id == projectId).Set(p => p.IsDefault, true).Execute();
                scope.Complete();
            }
        }
        /// <summary>
        /// 依据工厂、工艺路线、连续生产参数，获取数据库中对应的连续生产参数
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ContinuousProduce> GetContinuousProduceList(Double? factoryId, Double processTechId, ContinueParam cp)
        {
            // All three fields must match, so rows for the same routing and parameter under
            // another factory are not returned.
            return base.Query<ContinuousProduce>().Where(
               p => p.FactoryId == factoryId && p.ProcessTechId == processTechId && p.ContinueParam == cp).ToList();            
        }

        /// <summary>
        /// 是否存在分值参数
        /// </summary>
        /// <returns></returns>
        public virtual Boolean ExistScoreParam()
        {
            // At most the first row is fetched, and only to test whether any row exists.
            ScoreParam param = base.Query<ScoreParam>().FirstOrDefault();
            return param != null;
        }
    }  
}
