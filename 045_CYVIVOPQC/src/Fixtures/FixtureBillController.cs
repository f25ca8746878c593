/*
 * Handles fixture pull-out force test bills: searching them, creating one per glue patrol
 * inspection, and issuing their numbers. Search filters header fields on the bill itself. Model,
 * product name and silk name are filtered through the detail lines, and the bills are then limited
 * to the matching ids. Creation copies its header from the glue patrol inspection and numbers the
 * bill through GetFixtureBillNo before saving.
 */
namespace CYVIVO.PQC.Fixtures
{
    using System.Linq;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.CommonConfigs;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Core.Lib.Extent;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.PQC.PatrolInspBills.Glue;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// 工装拔脱力测试单控制器
    /// </summary>
    public class FixtureBillController : DomainController
    {
        /// <summary>
        /// 拔脱力测试单查询：单头条件直接过滤，型号、产品、草丝按明细过滤
        /// </summary>
        public virtual EntityList<FixtureBill> QueryData(FixtureBillCriteria criteria)
        {
            // WhereIf adds each condition only when its test is true, so empty text and unset
            // values impose no filter. Text fields are matched as fuzzy substrings.
            var query = this.Query<FixtureBill>()
                .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.CustomerName.IsNullOrEmpty(), p => p.CustomerName.Contains(criteria.CustomerName.ToFuzzyQuery()))
                .WhereIf(criteria.OrderStatus.HasValue, p => p.OrderStatus == criteria.OrderStatus)
                .WhereIf(criteria.BillStatus.HasValue, p => p.BillStatus == criteria.BillStatus)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue);

            // Detail filters run as a separate query that yields the distinct ids of matching
            // bills. When no detail matches, an empty list is returned at once, with no paging
            // applied.
            if (!criteria.Model.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || !criteria.SilkName.IsNullOrEmpty())
            {
                var billIds = this.Query<FixtureBillDetail>()
                    .WhereIf(!criteria.Model.IsNullOrEmpty(), p => p.Model.Contains(criteria.Model.ToFuzzyQuery()))
                    .WhereIf(!criteria.ItemName.IsNullOrEmpty(), p => p.Item.Name.Contains(criteria.ItemName.ToFuzzyQuery()))
                    .WhereIf(!criteria.SilkName.IsNullOrEmpty(), p => p.SilkName.Contains(criteria.SilkName.ToFuzzyQuery()))
                    .ToList().Select(p => p.FixtureBillId).Distinct().ToList();
                if (billIds.Count == 0) return new EntityList<FixtureBill>();
                // Header and detail filters combine, so a bill must satisfy both.
                query.Where(p => billIds.Contains(p.Id));
            }
            // Newest first, paged by the criteria, with view properties loaded.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 为背胶巡检单新建拔脱力测试单（已有则不再新建），单头信息取自巡检单
        /// </summary>
        public virtual void AddFixtureBill(double gluePatrolInspId)
        {
            // At most one test bill exists per glue patrol inspection; if one is already there the
            // call does nothing.
            if (this.Query<FixtureBill>().Where(p => p.GluePatrolInspId == gluePatrolInspId).Count() > 0) return;
            var insp = RF.GetById<GluePatrolInsp>(gluePatrolInspId, new EagerLoadOptions().LoadWithViewProperty());
            // An unknown inspection id is ignored without error.
            if (insp == null) return;
            // The number is generated while the bill is built, so a missing number rule throws
            // before anything is saved. New bills start in WaitInspection.
            var bill = new FixtureBill
            {
                No = GetFixtureBillNo(),
                GluePatrolInspId = insp.Id,
                GluePatrolInspNo = insp.No,
                InspType = insp.InspType,
                ProductionNoteNo = insp.ProductionNoteNo,
                ContractNo = insp.ContractNo,
                CustomerName = insp.CustomerName,
                SampleBlockNo = insp.SampleBlockNo,
                OrderStatus = insp.OrderStatus,
                BillStatus = InspectionStatus.WaitInspection,
            };
            RF.Save(bill);
        }

        /// <summary>
        /// 按拔脱力测试编码规则取新单号
        /// </summary>
        public virtual string GetFixtureBillNo()
        {
            // Same flow as other bill numbers but keyed by FixtureBillNumberConfig and the
            // FixtureBill type. A missing rule raises a validation error.
            var config = ConfigService.GetConfig<NoConfigValue>(new FixtureBillNumberConfig(), typeof(FixtureBill));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到工装拔脱力测试单号生成规则，请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }
    }
}
