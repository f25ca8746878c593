/*
 * Runs the queries and updates for sampling plans, their AQL combinations, lot-size sampling
 * values, standard types, sampling steps and the transfer-rule details that mark which stringency
 * transition is the begin stage, and defines entity rules that validate these entities. Reads go
 * through Query<T>() with optional keyword filters, paging and eager loading of view properties.
 * Begin-stage writes either save entities inside a transaction scope or run direct DB.Update
 * statements. LotSizeNotIntersection resolves this controller from the runtime service container
 * and calls CheckSamplingValueRange, so that overlap test decides whether a SamplingValue may be
 * saved.
 */
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Logging;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.QMS.SamplingPlans;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Utils;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS;
using CYVIVO.WMS;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// Controller for the sampling-plan domain; its methods are virtual, so a subclass can override
    /// them one at a time.
    /// </summary>
    public class SamplingPlanController : DomainController
    {
        /// <summary>
        /// 保存进益阶段
        /// </summary>
        /// <param name="transferRuleDetail"></param>
        public virtual void SaveBeginStageCommand(TransferRuleDetail transferRuleDetail)
        {
            // The resets of the sibling details and the saves of the rule and the current detail
            // share this transaction, so none of them commits unless Complete is reached.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //重置之前进益阶段
                foreach (var detail in transferRuleDetail.TransferRule.TransferRuleDetailList)
                {
                    // Two Normal-stringency details keep their flags when the current detail is
                    // also Normal; in every other pairing the sibling's begin-stage flag is
                    // cleared and saved.
                    if (transferRuleDetail.Stringency == InspStringency.Normal && detail.Stringency == InspStringency.Normal)
                        continue;
                    detail.IsBeginStage = false;
                    RepositoryFactory.Save(detail);
                }

                //当前进益阶段状态置为是
                transferRuleDetail.IsBeginStage = true;

                // The owning TransferRule is saved as well as the detail, so the changes made
                // through the rule's detail list are written in the same scope.
                var rule = transferRuleDetail.FindParentEntity() as TransferRule;
                RepositoryFactory.Save(rule);
                RepositoryFactory.Save(transferRuleDetail);

                // Without Complete the scope ends uncommitted when the using block exits, and none
                // of the saves above take effect.
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取AQL中对应的抽样值
        /// </summary>
        /// <param name="samplAqlId"></param>
        /// <returns></returns>
        public virtual EntityList<SamplingValue> GetSamplingValue(double samplAqlId)
        {
            return Query<SamplingValue>().Where(p => p.SamplingAqlId == samplAqlId).ToList();
        }

        /// <summary>
        /// 抽样值批量上下限是否有交集
        /// </summary>
        /// <param name="samplAqlId"></param>
        /// <param name="limitUpper"></param>
        /// <param name="limitLower"></param>
        /// <param name="valueId"></param>
        /// <returns></returns>
        public virtual bool CheckSamplingValueRange(double samplAqlId, decimal limitUpper, decimal limitLower, double valueId)
        {
            // The ranges are treated as overlapping when the new upper limit or lower limit falls
            // inside an existing range, or when the new range encloses one. For example, existing
            // 10–50 against new 40–60 matches on the lower limit, and existing 20–30 against new
            // 10–60 matches the enclosing case. Bounds are inclusive, so 1–10 and 10–20 count as
            // overlapping. Excluding valueId stops a record from clashing with its own stored
            // range when it is updated.
            return Query<SamplingValue>().Where(p => p.SamplingAqlId == samplAqlId && p.Id != valueId
            && ((p.MaxLotSize >= limitUpper && p.MinLotSize <= limitUpper)
            || (p.MaxLotSize >= limitLower && p.MinLotSize <= limitLower)
            || (p.MinLotSize >= limitLower && p.MaxLotSize <= limitUpper))).Count() > 0;
        }

        /// <summary>
        /// 获取抽样aql信息
        /// </summary>
        /// <param name="samplingPlanID"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<SamplingAql> GetSamplingAqls(double samplingPlanID, string keyword, PagingInfo pagingInfo)
        {
            // The keyword is read as an AQL number first and otherwise as a stringency label; the
            // plan filter is always applied.
            var q = Query<SamplingAql>();
            if (!keyword.IsNullOrEmpty())
            {
                // The plan filter is added before the keyword is parsed, so the fallback return in
                // the catch block is still limited to this plan.
                q = q.Where(p => p.SamplingPlanId == samplingPlanID);
                decimal aql = 0;
                // A keyword such as "0.65" parses as a decimal and filters on Aql == 0.65; a
                // keyword that does not parse is tried as an InspStringency label instead.
                if (decimal.TryParse(keyword, out aql))
                    q = q.Where(p => p.Aql == aql);
                else
                {
                    try
                    {
                        InspStringency stringency = EnumViewModel.LabelToEnum(keyword, typeof(InspStringency)).As<InspStringency>();
                        q = q.Where(p => p.Stringency == stringency);
                    }
                    catch (Exception ex)
                    {
                        // A keyword that is neither a number nor a stringency label is logged, and
                        // the call returns the plan's AQLs without a keyword filter instead of
                        // throwing.
                        LogManager.Logger.Error("抽样Aql转换异常", ex);
                        return q.ToList(pagingInfo);
                    }
                }
                return q.ToList(pagingInfo);
            }
            else return q.Where(p => p.SamplingPlanId == samplingPlanID).ToList(pagingInfo);
        }

        /// <summary>
        /// Marks the given detail as the begin stage and clears the flag on the other transitions
        /// listed for its case in the same transfer rule. It writes straight to the database with
        /// two update statements and no transaction scope of its own. For NormalToRelaxation or
        /// NormalToStringency, only the RelaxationToNormal and StringencyToNormal details are
        /// cleared.
        /// </summary>
        public virtual void SetBeginStage(TransferRuleDetail detail)
        {
            if (detail.StringencyTransfer == StringencyTransfer.NormalToRelaxation || detail.StringencyTransfer == StringencyTransfer.NormalToStringency)
            {
                // The clearing update runs before the setting update, so the given detail ends up
                // with IsBeginStage true even if it matched the clearing filter.
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, false).
                    Where(p => (p.StringencyTransfer == StringencyTransfer.RelaxationToNormal || p.StringencyTransfer == StringencyTransfer.StringencyToNormal) && p.TransferRuleId == detail.TransferRuleId).Execute();
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, true).Where(p => p.Id == detail.Id).Execute();
            }
            else if (detail.StringencyTransfer == StringencyTransfer.RelaxationToNormal)
            {
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, false).Where(p => (p.StringencyTransfer == StringencyTransfer.NormalToRelaxation || p.StringencyTransfer == StringencyTransfer.NormalToStringency || p.StringencyTransfer == StringencyTransfer.StringencyToNormal) && p.TransferRuleId == detail.TransferRuleId).Execute();
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, true).Where(p => p.Id == detail.Id).Execute();
            }
            else if (detail.StringencyTransfer == StringencyTransfer.StringencyToNormal)
            {
                // StringencyToNormal clears the other transfers and sets its own flag,
                // like the two branches above. A StringencyTransfer value not listed here
                // changes nothing.
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, false).Where(p => (p.StringencyTransfer == StringencyTransfer.NormalToRelaxation || p.StringencyTransfer == StringencyTransfer.NormalToStringency || p.StringencyTransfer == StringencyTransfer.RelaxationToNormal) && p.TransferRuleId == detail.TransferRuleId).Execute();
                DB.Update<TransferRuleDetail>().Set(p => p.IsBeginStage, true).Where(p => p.Id == detail.Id).Execute();
            }
        }

        /// <summary>
        /// 查询标准类型
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StandardType> GetStandardTypes(PagingInfo pagingInfo, string keyword)
        {
            // Only Active standard types are listed; the keyword is matched against both Name and
            // Description.
            var queryer = Query<StandardType>().Where(p => p.State == State.Active);
            if (!keyword.IsNullOrEmpty())
            {
                queryer.Where(p => p.Name.Contains(keyword) || p.Description.Contains(keyword));
            }
            return queryer.ToList(pagingInfo);
        }

        public virtual EntityList<StandardType> GetStandardTypes(PagingInfo pagingInfo)
        {
            return Query<StandardType>().Where(p => p.State == State.Active).ToList(pagingInfo);
        }

        /// <summary>
        /// 查询抽样方案
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SamplingPlan> GetSamplingPlans(PagingInfo pagingInfo, string keyword)
        {
            // Only Active plans are listed. The keyword, when given, is matched against Code, and
            // view properties are eager-loaded for the returned page.
            var queryer = Query<SamplingPlan>().Where(p => p.State == State.Active);
            queryer.WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取抽样过程
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SamplingStep GetSamplingStepFromCode(string code)
        {
            // Returns null when no step has this code; if several match, the first one the query
            // yields is returned.
            return Query<SamplingStep>().Where(p => p.Code == code).FirstOrDefault();
        }


        /// <summary>
        /// 标准类型
        /// </summary>
        /// <returns></returns>
        public virtual StandardType GetStandardType(string name)
        {
            return Query<StandardType>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        ///抽样方案
        /// </summary>
        /// <returns></returns>
        public virtual SamplingPlan GetSamplingPlan(string code, double standardTypeID)
        {
            // A plan code is looked up within one standard type; null means no match.
            return Query<SamplingPlan>().Where(p => p.Code == code && p.StandardTypeId == standardTypeID).FirstOrDefault();
        }


        public virtual SamplingPlan GetSamplingPlan(double standardTypeID)
        {
            // Returns the first plan found for the standard type, or null when the type has none.
            return Query<SamplingPlan>().Where(p => p.StandardTypeId == standardTypeID).FirstOrDefault();
        }

        /// <summary>
        /// AQL组合
        /// </summary>
        /// <returns></returns>
        public virtual SamplingAql GetSamplingAql(double samplingPlanID, InspStringency stringency, decimal aql, SamplingMode samplingMode)
        {
            // All four of plan, stringency, AQL value and sampling mode must match; null is
            // returned when no combination exists.
            return Query<SamplingAql>().Where(p => p.SamplingPlanId == samplingPlanID && p.Stringency == stringency && p.Aql == aql && p.SamplingMode == samplingMode).FirstOrDefault();
        }

        /// <summary>
        /// 验证抽样过程是否被调整规则引用
        /// </summary>
        /// <param name="ruleId">调整规则id</param>
        /// <returns></returns>
        public virtual bool SampStepHasTransferRule(double ruleId)
        {
            // Counts the sampling steps attached to the given transfer rule, so the rule can be
            // checked for use.
            var queryer = this.Query<SamplingStep>();
            queryer.Where(p => p.TransferRuleId == ruleId);
            return queryer.Count() > 0;
        }

        /// <summary>
        /// 获取调整规则转移条件
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<TransferRuleDetail> GetTransferRuleDetails(StringencyTransfer? stringencyTransfer, InspStringency? inspStringency, double? transferRuleId)
        {
            var queryer = this.Query<TransferRuleDetail>();
            // Each filter is added only when its nullable argument has a value, so passing all
            // nulls asks for every detail.
            queryer.WhereIf(stringencyTransfer.HasValue, p => p.StringencyTransfer == stringencyTransfer);
            queryer.WhereIf(inspStringency.HasValue, p => p.Stringency == inspStringency);
            queryer.WhereIf(transferRuleId.HasValue, p => p.TransferRuleId == transferRuleId);
            return queryer.ToList();
        }

        /// <summary>
        /// 获取管理规则下进益阶段为是的条件
        /// </summary>
        /// <param name="transferRuleId"></param>
        /// <returns></returns>
        public virtual EntityList<TransferRuleDetail> GetTransferRuleDetails(double transferRuleId,List<double> detailIds)
        {
            // Returns the details still flagged as begin stage in the rule, leaving out the Ids in
            // detailIds, such as the details being edited.
            return Query<TransferRuleDetail>().Where(p => p.TransferRuleId == transferRuleId && !detailIds.Contains(p.Id) && p.IsBeginStage == true).ToList();
        }

        /// <summary>
        /// 获取抽样过程通过类型和关键字
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SamplingStep> GetSamplingStepByType(List<int> samplTypeValueList,string keyword,PagingInfo pageinfo = null)
        {
            // The keyword filter on Code or Description is always added; a null type list skips
            // the sampling-method filter.
            var q = Query<SamplingStep>().Where(p => p.Code.Contains(keyword) || p.Description.Contains(keyword));
            if (samplTypeValueList != null)
            {
                // SamplingMethod is cast to int so it can be compared with the integer values in
                // the caller's list.
                q = q.Where(p => samplTypeValueList.Contains((int)p.SamplingMethod));
            }
            return q.ToList(pageinfo,new EagerLoadOptions().LoadWithViewProperty());
        }
    }

    /// <summary>
    /// 检验检查验证规则：
    /// 验证删除抽样Aql的时候是否已被抽样过程引用
    /// </summary>
    [DisplayName("抽样Aql引用删除验证规则")]
    [Description("抽样过程存在抽样Aql引用不能删除")]
    public class SamplingAqlReferencedRule : NoReferencedRule<SamplingAql>
    {
        /// <summary>
        /// Registers SamplingStep.SamplingAqlId as the referencing property, so the base rule
        /// checks whether a sampling step still points at the AQL being deleted.
        /// </summary>
        public SamplingAqlReferencedRule()
        {
            this.Properties.Add(SamplingStep.SamplingAqlIdProperty);
            this.MessageBuilder = (o, e) => "不能删除，抽样Aql已被抽样过程引用".L10nFormat();
        }
    }

    /// <summary>
    /// 检验检查验证规则：
    /// 批量下限和批量上限规则检验
    /// </summary>
    [DisplayName("批量下限和批量上限验证规则")]
    [Description("验证同一抽样AQL的批量下限和批量上限不能有交集")]
    public class LotSizeNotIntersection : EntityRule<SamplingValue>
    {
        public LotSizeNotIntersection()
        {
            // The rule runs on save and update and is marked as connecting to the data source,
            // because it queries the stored values of the same AQL.
            this.ConnectToDataSource = true;
            this.Scope = EntityStatusScopes.SaveOrUpdate;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SamplingValue value = entity as SamplingValue;
            decimal limitLower = value.MinLotSize;
            decimal limitUpper = value.MaxLotSize;
            var controller = AppRuntime.Service.Resolve<SamplingPlanController>();
            // The entity's own Id is passed so that its stored copy is excluded from the overlap
            // check when an existing value is updated.
            var flag = controller.CheckSamplingValueRange(value.SamplingAqlId, limitUpper, limitLower, value.Id);

            if (flag)
            {
                e.BrokenDescription = "批量限范围与已有批量限范围有重叠，请更正".L10N();
            }
        }
    }

    /// <summary>
    /// Rule for single-sampling AQLs: a value whose RE exceeds AC by more than 1 is rejected.
    /// </summary>
    [DisplayName("一次抽样时AC和RE验证规则")]
    [Description("抽样方式为一次抽样时验证RE只能比AC大1")]
    public class SingleSampleRule : EntityRule<SamplingValue>
    {
        public SingleSampleRule()
        {
            this.ConnectToDataSource = true;
            this.Scope = EntityStatusScopes.SaveOrUpdate;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SamplingValue value = entity as SamplingValue;
            // A value without an AQL cannot be judged by mode, so the rule returns without
            // breaking.
            if (value == null) return;
            SamplingAql aql = value.SamplingAql;
            if (aql == null) return;
            // With AC 2 and RE 4 the difference is 2, so the rule breaks; with AC 2 and RE 3 it
            // passes. An RE at or below AC also passes this check.
            if (aql.SamplingMode == SamplingMode.Single && value.RE - value.AC > 1)
                e.BrokenDescription = "抽样方式为一次抽样时，RE只能比AC大1".L10N();
        }
    }

    /// <summary>
    /// Blocks deleting a standard type while it is still in the Active state.
    /// </summary>
    [DisplayName("标准类型删除验证规则")]
    [Description("标准类型为启用时，不可删除")]
    public class StandardTypeDeleteRule : EntityRule<StandardType>
    {
        public StandardTypeDeleteRule()
        {
            // The rule is scoped to Destroy, so it runs when a standard type is deleted and not
            // when it is saved.
            this.Scope = EntityStatusScopes.Destroy;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            StandardType type = entity as StandardType;
            if (type.State == State.Active)
                e.BrokenDescription = "标准类型为启用状态，不可删除".L10N();
        }
    }
}
