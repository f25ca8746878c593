/*
 * Maintains grass-silk dissipation rules, their condition details, and the conditions and
 * variables they draw on, and picks the rule that fits a set of production values. A rule detail
 * is a snapshot of a DissipationCondition. Saving details raises that condition's CitationsQty and
 * recounts the parent rule's ConditionQty. Deleting rules or details lowers CitationsQty, and
 * deleting details also recounts the rule. A condition or variable can be deleted only when
 * nothing refers to it. GetDissipationRuleBy narrows rules by a gauge detail, then requires every
 * detail of a candidate to be satisfied by the inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 生产放耗的控制器
    /// </summary>
    public class DissipationController : DomainController
    {
		#region 草丝放耗规则
		/// <summary>
		/// 保存草丝放耗规则明细
		/// </summary>
		public virtual void SaveDissipationRuleDtl(List<DissipationRuleDtl> dissipationRuleDtlList)
		{
            // The incoming objects are not saved themselves; new details are built from them and
            // saved together after the loop.
            EntityList<DissipationRuleDtl> dissipationRuleDtls = new EntityList<DissipationRuleDtl>();

            // A null or empty list is rejected before any counter is touched.
            Check.NotNullOrEmpty(dissipationRuleDtlList, "dissipationRuleDtlList");
			if (dissipationRuleDtlList == null || dissipationRuleDtlList.Count == 0)
				throw new ArgumentNullException("dissipationRuleDtlList");
			// Each item adds one to its condition's CitationsQty, and the update runs at once for
			// that item, so a condition listed twice is counted twice; DeleteDissipationRule and
			// DeleteDissipationRuleDtl subtract one per detail.
			foreach (var dissipationRuleDtl in dissipationRuleDtlList)
			{
                DissipationRuleDtl newDissipationRuleDtl = new DissipationRuleDtl();
                newDissipationRuleDtl.DissipationConditionId = dissipationRuleDtl.DissipationConditionId;
                newDissipationRuleDtl.DissipationRuleId = dissipationRuleDtl.DissipationRuleId;
                // Variable and Condition are stored as display labels, and DissipationValue is
                // copied from the condition, so each detail keeps its own text;
                // GetDissipationRuleBy compares inputs against this copied DissipationValue. Each
                // item must carry a loaded DissipationCondition, because it is dereferenced here.
                newDissipationRuleDtl.Variable = dissipationRuleDtl.DissipationCondition.Variable.ToLabel();
                newDissipationRuleDtl.DissipationValue = dissipationRuleDtl.DissipationCondition.DissipationValue;
                newDissipationRuleDtl.Condition = dissipationRuleDtl.DissipationCondition.Condition.ToLabel();
                dissipationRuleDtls.Add(newDissipationRuleDtl); 

                //引用次数
 				DB.Update<DissipationCondition>().Set(t => t.CitationsQty, t => t.CitationsQty + 1).Where(t => t.Id == dissipationRuleDtl.DissipationConditionId).Execute();
            }
            // The details are saved in one batch, after all the citation increments have already
            // run.
            RepositoryFactory.Save(dissipationRuleDtls);

            //修改规则的数量
            DissipationRule newDissipationRule = RF.GetById<DissipationRule>(dissipationRuleDtlList.FirstOrDefault().DissipationRuleId);
            // Only the rule referenced by the first item is recounted: its ConditionQty becomes
            // the count of its detail list and is written by a direct column update.
            newDissipationRule.ConditionQty = newDissipationRule.DissipationRuleDtlList.Count();
            DB.Update<DissipationRule>().Set(p => p.ConditionQty, newDissipationRule.ConditionQty).Where(p => p.Id == newDissipationRule.Id)
              .Execute();
        }

        /// <summary>
        /// 删除草丝放耗规则
        /// </summary>
        /// <param name="ids"></param>
        public virtual void DeleteDissipationRule(List<double> ids)
        {
            // Rules are loaded with their view properties so that each rule's details can be
            // walked to lower the citation counts.
            EntityList<DissipationRule> dissipationRules = this.Query<DissipationRule>()
                                                               .Where(p => ids.Contains(p.Id))
                                                               .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            dissipationRules.ForEach(p=>{
                p.DissipationRuleDtlList.ForEach(d=>{
                    // Every detail of every rule lowers its condition's CitationsQty by one,
                    // undoing the increment made when it was saved; this has to run before the
                    // details are deleted below.
                    DB.Update<DissipationCondition>().Set(t => t.CitationsQty, t => t.CitationsQty - 1).Where(t => t.Id == d.DissipationConditionId).Execute();
                });
            });
            // Details are removed by their parent rule id before the rules themselves.
            DB.Delete<DissipationRuleDtl>().Where(p => ids.Contains(p.DissipationRuleId)).Execute();
            DB.Delete<DissipationRule>().Where(p => ids.Contains(p.Id)).Execute();
        }

		/// <summary>
        /// 删除放耗规则条件
		/// </summary>
		public virtual void DeleteDissipationRuleDtl(List<double> ids)
		{
            EntityList<DissipationRuleDtl> dissipationRuleDtls = this.Query<DissipationRuleDtl>()
                                                                     .Where(p => ids.Contains(p.Id))
                                                                     .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            DissipationRuleDtl dissipationRuleDtl = dissipationRuleDtls.FirstOrDefault();
            // The parent rule id is read from the first detail before the rows are deleted, and
            // only that rule is recounted afterwards.
            double DissipationRuleId = dissipationRuleDtl.DissipationRuleId;
            dissipationRuleDtls.ForEach(p => {
                // Each loaded detail lowers its condition's CitationsQty by one before the detail
                // rows are removed.
                DB.Update<DissipationCondition>().Set(t => t.CitationsQty, t => t.CitationsQty - 1).Where(t => t.Id == p.DissipationConditionId).Execute();
            });
            DB.Delete<DissipationRuleDtl>().Where(p => ids.Contains(p.Id)).Execute();

            //修改规则的数量
            DissipationRule newDissipationRule = RF.GetById<DissipationRule>(DissipationRuleId);
            // The rule is fetched again after the delete, and its ConditionQty is set to the size
            // of its detail list and written by a direct update.
            newDissipationRule.ConditionQty = newDissipationRule.DissipationRuleDtlList.Count();
            DB.Update<DissipationRule>().Set(p => p.ConditionQty, newDissipationRule.ConditionQty).Where(p => p.Id == newDissipationRule.Id)
              .Execute();
            
        }

		/// <summary>
		/// 删除放耗变量
		/// </summary>
		public virtual void DeleteDissipation(List<double> ids)
		{
			// Any DissipationCondition that points at one of the given variables blocks the whole
			// delete; in that case nothing is removed.
			EntityList<DissipationCondition> dissipationConditions = this.Query<DissipationCondition>()
                                                                      .Where(p => ids.Contains(p.DissipationId))
                                                                      .ToList();
			if (dissipationConditions.Any())
				throw new ValidationException("放耗变量已被引用，不允许删除!".L10N());

			DB.Delete<Dissipation>().Where(p => ids.Contains(p.Id)).Execute();
		}

		/// <summary>
		/// 删除放耗规则组成
		/// </summary>
		public virtual void DeleteDissipationCondition(List<double> ids)
		{
			// Any rule detail that uses one of the given conditions blocks the whole delete, which
			// keeps details from pointing at missing conditions.
			EntityList<DissipationRuleDtl> dissipationRuleDtls = this.Query<DissipationRuleDtl>()
                                                              .Where(p => ids.Contains(p.DissipationConditionId))
                                                              .ToList();
			if (dissipationRuleDtls.Any())
				throw new ValidationException("放耗条件已被引用，不允许删除!".L10N());

			DB.Delete<DissipationCondition>().Where(p => ids.Contains(p.Id)).Execute();
		}
        #endregion
        #region 膨胀方式累计值
        public virtual decimal GetDissipationValue(Dissipation dissipation)
        {
            // Sums AdditionalValue over every Dissipation with the same Process and Variable whose
            // Way is Additional, after loading them into memory; e.g. two such rows with 1.5 and 2
            // give 3.5, and no rows give 0.
            decimal additionalValue = this.Query<Dissipation>().Where(p => p.Process == dissipation.Process && p.Way == Way.Additional && p.Variable == dissipation.Variable).ToList().Sum(p => p.AdditionalValue);
            return additionalValue;
        }
        #endregion

        /// <summary>
        /// 取草丝放耗规则编码
        /// </summary>
        public virtual string GetDissipationRuleCode()
		{
			// The numbering rule comes from the NoConfig entry for DissipationRule; without that
			// entry or its BacodeRule no code can be made, and a validation error is raised.
			var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(DissipationRule));
			if (config == null || config.BacodeRule == null)
				throw new ValidationException("请维护草丝放耗规则数据!".L10N());
			var controller = AppRuntime.Service.Resolve<NumberRuleController>();
			// Asks the number rule controller for one segment and returns the first, or null if
			// none comes back.
			return controller.GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
		}

		/// <summary>
		/// 获取对应的草丝放耗规则
		/// </summary>
		public virtual DissipationRule GetDissipationRuleBy(string gaugeValue, decimal? gramweightValue, decimal dosageValue, decimal? breadth)
		{
            // Stays null and is returned when no candidate satisfies all of its details.
            DissipationRule dissipationResult = null;
            // Candidates are rules that have a GrassSilk-process Space detail whose
            // DissipationValue equals gaugeValue; the full detail list of each candidate is then
            // checked below.
            EntityList<DissipationRule> dissipationRules = this.Query<DissipationRule>()
                                                               .RightJoin<DissipationRuleDtl>((x, y) => x.Id == y.DissipationRuleId)
                                                               .Where<DissipationRuleDtl>((x, y) => y.DissipationCondition.Process == SchedulingProcess.GrassSilk && y.DissipationCondition.Variable == DissipationDefine.Space && y.DissipationValue == gaugeValue)
                                                               .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // The matching loop runs only when at least one row comes back; with no candidate
            // null is returned.
            if (dissipationRules.Count() > 0)
            {
                foreach (DissipationRule dr in dissipationRules)
                {
                    //放耗规则中走完条件判断就应该退出
                    int someEquals = dr.DissipationRuleDtlList.Count();
                    foreach (DissipationRuleDtl drd in dr.DissipationRuleDtlList)
                    {
                        // Dosage is always compared because dosageValue is not nullable; the
                        // detail's text is parsed with Convert.ToDecimal, which throws on text
                        // that is not a number.
                        if (drd.DissipationCondition.Variable == DissipationDefine.Dosage)
                        {
                            switch (drd.DissipationCondition.Condition)
                            {
                                case DCondition.Less:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.Dosage && dosageValue < Convert.ToDecimal(drd.DissipationValue))
                                    {
                                        someEquals = someEquals - 1;
                                    }
                                    break;
                                case DCondition.LessEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.Dosage && dosageValue <= Convert.ToDecimal(drd.DissipationValue))
                                    {
                                        someEquals = someEquals - 1;
                                    }
                                    break;
                                case DCondition.Greater:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.Dosage && dosageValue > Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.GreaterEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.Dosage && dosageValue >= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Eequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.Dosage && dosageValue == Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                            }
                        }

                        //定量
                        if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue.HasValue)
                        {
                            switch (drd.DissipationCondition.Condition)
                            {
                                case DCondition.Less:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue < Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.LessEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue <= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Greater:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue > Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.GreaterEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue >= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Eequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.GramWeight && gramweightValue == Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                            }
                        }

                        // Space is compared as text, not as a number, so '20' and '20.0' do not
                        // match.
                        if (drd.DissipationCondition.Variable == DissipationDefine.Space)
                        {
                            if (drd.DissipationCondition.Variable == DissipationDefine.Space && drd.DissipationValue == gaugeValue)
                            {
                                someEquals = someEquals - 1;
                            }
                        }

                        //直丝单耗
                        if (drd.DissipationCondition.Variable == DissipationDefine.FlatEvery)
                        {
                            // FlatEvery and CurvedEvery details are satisfied without any check
                            // and simply take one off the count.
                            someEquals = someEquals - 1;
                        }

                        //曲丝单耗
                        if (drd.DissipationCondition.Variable == DissipationDefine.CurvedEvery)
                        {
                            someEquals = someEquals - 1;
                        }

                        // Width details compare breadth against the parsed value and are skipped
                        // when breadth is null, leaving the count unreduced.
                        if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth && breadth.HasValue)
                        {
                            switch (drd.DissipationCondition.Condition)
                            {
                                case DCondition.Less:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth && breadth < Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.LessEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth  && breadth <= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Greater:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth && breadth > Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.GreaterEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth && breadth >= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Eequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfCloth && breadth == Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                            }
                        }
                        // WidthOfClothFive is checked exactly like WidthOfCloth, against the same
                        // breadth input.
                        if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth.HasValue)
                        {
                            switch (drd.DissipationCondition.Condition)
                            {
                                case DCondition.Less:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth < Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.LessEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth <= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Greater:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth > Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.GreaterEequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth >= Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                                case DCondition.Eequal:
                                    if (drd.DissipationCondition.Variable == DissipationDefine.WidthOfClothFive && breadth == Convert.ToDecimal(drd.DissipationValue))
                                        someEquals = someEquals - 1;
                                    break;
                            }
                        }
                    }
                    // The first rule in the returned order whose every detail was satisfied is
                    // returned at once; a detail with a variable not handled above never lowers
                    // the count, so its rule never matches.
                    if (someEquals == 0)
                    {
                        return dr;
                    }
                }
            }
            return dissipationResult;
		}

    }
}
