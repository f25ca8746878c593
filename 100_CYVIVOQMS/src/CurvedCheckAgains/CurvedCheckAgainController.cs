/*
 * Keeps the records of curved silk rechecks (曲丝复检单). It searches them with optional filters,
 * creates them from an incoming event, and moves batches of them through inspection statuses.
 * CreateCurvedCheckAgain takes a number from the configured number rule and saves the record as
 * WaitInspection. Submits then sets WaitCheck along with the shrinkage rate and the confirmer.
 * Confirm sets Inspectioned along with the usage scenario. Both batch methods load their records
 * through GetCurvedCheckAgains and save them inside one transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS;
using CYVIVO.Resources.Employees;

namespace CYVIVO.QMS.CurvedCheckAgains
{
    public class CurvedCheckAgainController : DomainController 
    {

        /// <summary>
        /// 根据条件实体对象获取曲丝复检单列表
        /// </summary>
        /// <param name="criteria">筛选条件</param>
        /// <returns>曲丝复检单列表</returns>
        public virtual EntityList<CurvedCheckAgain> GetItems(CurvedCheckAgainCriteria criteria)
        {
            // Each optional filter below is applied to result in place, because the value returned
            // by Where is not kept. The filters combine, so a record must match every criterion
            // that is set.
            var result = this.Query<CurvedCheckAgain>();
            
            
            //根据复检单号模糊查询
            if (!criteria.CheckNo.IsNullOrEmpty())
            {
                // The text is wrapped in wildcards before the Contains match, so "0012" becomes
                // "%0012%".
                var item = "%{0}%".FormatArgs(criteria.CheckNo);
                result.Where(p => p.CheckNo.Contains(item));
            }
            
            //根据料号ID查询
            if (criteria.ItemId.HasValue)
            {
                result.Where(p => p.ItemId == criteria.ItemId);
            }
            
            //根据客户名称模糊查询
            if (!criteria.CustomerName.IsNullOrEmpty())
            {
                var item = "%{0}%".FormatArgs(criteria.CustomerName);
                result.Where(p => p.CustomerName.Contains(item));
            }

            //根据批次号模糊查询
            if (!criteria.LotNo.IsNullOrEmpty())
            {
                var item = "%{0}%".FormatArgs(criteria.LotNo);
                result.Where(p => p.LotNo.Contains(item));
            }

            //根据用途查询
            if (criteria.UsageScenarios.HasValue)
            {
                // Both sides are cast to int? so that the enum values are compared as numbers.
                result.Where(p => (int?)p.UsageScenarios == (int?)criteria.UsageScenarios.Value);
            }

            //根据检验者ID查询
            if (criteria.InspectorId.HasValue)
            {
                result.Where(p => p.InspectorId == criteria.InspectorId.Value);
            }

            //根据检验状态查询
            if (criteria.InspectionStatus.HasValue)
            {
                result.Where(p => (int?)p.InspectionStatus == (int?)criteria.InspectionStatus.Value);
            }
            
            //根据创建日期为起始日查询
            if (criteria.CreateDate?.BeginValue != null)
            {
                // The start and end bounds are inclusive, and each one may be given without the
                // other.
                result.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }

            //根据创建日期为结束日查询
            if (criteria.CreateDate?.EndValue != null)
            {
                result.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }

            // The caller's sort order is applied first and CheckNo breaks ties. Paging comes from
            // the criteria, and view properties are loaded eagerly.
            var list = result.OrderBy(criteria.OrderInfoList).OrderBy(p => p.CheckNo).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }
        
        public virtual CYVIVO.Resources.Enterprises.Enterprise GetFactory()
        {

            // Looks up the inventory organisation for the current runtime code, then returns the
            // first Enterprise with the same name, or null when none matches.
            InvOrg invOrg = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(AppRuntime.InvOrg.Value);

            var queryer = Query<Enterprise>().Where(p => p.Name == invOrg.Name);
            return queryer.FirstOrDefault();
        }

        public virtual Employee GetUser()
        {
            // Returns the Employee for the current identity, or null.
            var queryer = Query<Employee>().Where(p => p.Id == AppRuntime.IdentityId);
            return queryer.FirstOrDefault();
        }

        public virtual DateTime GetDbTime()
        {
            // Reads the time from the database server rather than from the local clock.
            DateTime curTime = RepositoryFactory.Find<Employee>().GetDbTime();
            return curTime;
        }

        public virtual void Submits(List<double> idList, string ShrinkageRate,string JudgeResult)
        {

            // Ids with no matching record are left out of the list without any error.
            var list = GetCurvedCheckAgains(idList);

            foreach (var item in list)
            {
                item.InspectionStatus = InspectionStatusEnum.WaitCheck;
                item.ShrinkageRate = ShrinkageRate;
                // Uses the local clock, not GetDbTime.
                item.ComfirmTime = DateTime.Now;
                // GetUser runs a query on every loop pass. The confirmer stays null when no
                // employee matches.
                item.Comfirmter = GetUser()?.Name;
            }

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(list);
                // The changes are committed only when Complete is reached. If Save throws, the
                // scope is disposed without completing and the whole batch is rolled back.
                scope.Complete();
            }
        }

        public virtual EntityList<CurvedCheckAgain> GetCurvedCheckAgains(List<double> idList)
        {
            // SplitContains handles idList, and each id set it passes in is matched with a
            // Contains query on Id.
            return idList.SplitContains(ids => Query<CurvedCheckAgain>().Where(p => ids.Contains(p.Id)).ToList());
        }

        public virtual void Confirm(List<double> idList, string UsageScenarios)
        {
            var list = GetCurvedCheckAgains(idList);
            foreach (var item in list)
            {
                item.InspectionStatus = InspectionStatusEnum.Inspectioned;
                // Enum.Parse accepts either a member name or a numeric string and throws on
                // anything else. The throw happens before Save, so no record in the batch changes.
                item.UsageScenarios = (UsageScenariosEnum?)Enum.Parse(typeof(UsageScenariosEnum), UsageScenarios);
            }
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(list);
                scope.Complete();
            }
        }
        
        /// <summary>
        /// 根据曲丝复检事件新建曲丝复检单
        /// </summary>
        /// <param name="paramData">曲丝复检事件</param>
        public virtual void CreateCurvedCheckAgain(CurvedCheckAgainEvent paramData)
        {
            var curvedCheckAgain = new CurvedCheckAgain();
            curvedCheckAgain.CheckTime = DateTime.Now;
            // The number is generated first. When no rule is configured this throws a
            // ValidationException and nothing is saved.
            curvedCheckAgain.CheckNo = GetCurvedCheckAgainNo();
            curvedCheckAgain.ItemId = paramData.ItemId;
            curvedCheckAgain.ItemColor = paramData.ItemColor;
            curvedCheckAgain.SilkModel = paramData.SilkModel;
            curvedCheckAgain.ColorMasterBatch = paramData.ColorMasterBatch;
            // Qty is stored as text through ToString.
            curvedCheckAgain.Qty = (paramData.Qty.ToString());
            curvedCheckAgain.LotNo = paramData.LotNo;
            curvedCheckAgain.Unit = paramData.Unit;
            curvedCheckAgain.Labels = paramData.Labels;
            curvedCheckAgain.OnhandMoveNo = paramData.OnhandMoveNo;
            curvedCheckAgain.OnhandMoveLineNo = paramData.OnhandMoveLineNo;
            curvedCheckAgain.ProductionNoteNo = paramData.ProductionNoteNo;
            curvedCheckAgain.CustomerName = paramData.CustomerName;
            curvedCheckAgain.ContractNo = paramData.ContractNo;
            var list = AppRuntime.Service.Resolve<LawnProdNoteController>().GetProductionWorkOrderDtlByNoteId(paramData.ProductionNoteId);
            // LawnModel and Stitch are joined in the same detail order. For example, two details
            // "A" and "B" give "A,B", and an empty detail list gives "".
            curvedCheckAgain.LawnModel = string.Join(",", list.Select(p => p.LawnModel));
            curvedCheckAgain.Stitch = string.Join(",", list.Select(p => p.Stitch));
            curvedCheckAgain.InspectionStatus = InspectionStatusEnum.WaitInspection;
            curvedCheckAgain.ShrinkageRate = "";
            curvedCheckAgain.Factory = paramData.Factory;
            // The record is saved without its own transaction scope.
            RepositoryFactory.Save(curvedCheckAgain);
        }
        
        /// <summary>
        /// 获取曲丝复检单号
        /// </summary>
        /// <returns>单号</returns>
        public virtual string GetCurvedCheckAgainNo()  
        {
            var setting = ConfigService.GetConfig(new NoConfig(), typeof(CurvedCheckAgain));
            if (setting?.BacodeRule != null)
            {
                // Asks the rule for one number and returns it, or null when the rule produces
                // none.
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(setting.BacodeRule.Id, 1).FirstOrDefault();
            }
            else
            {
                throw new ValidationException("未找到曲丝复检单号生成规则,请检查规则配置".L10N());
            }
        }
    }
}
