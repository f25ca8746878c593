/*
 * Serves tufting dissipation standards. It lists the distinct ShortBackAdheWay values found on
 * items, and lists dissipation conditions as selection view models. It imports batches of
 * standards, saving each row with a matching TufDetail in its own transaction, and produces the
 * next standard number from the configured number rule. ImportOnSave loads customers, existing
 * standards and their details for the whole batch first, then matches each row in memory.
 * TufDetailNotDuplicateRule rejects details that repeat a standard id, large category and classify
 * combination.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.Common;
using CYVIVO.Common.Import;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionSchedulings;

namespace CYVIVO.MES.TufDissStandards
{
	/// <summary>
	/// 簇绒放耗标准控制器
	/// </summary>
	public class TufDissStandardController : DomainController
	{
		#region SO参数发货减BACK-ADHE用途

		/// <summary>
		/// Loads every item with a non-empty ShortBackAdheWay, keeps one item per distinct value,
		/// and numbers the view models by position. With three distinct values the Ids are "1", "2"
		/// and "3", so an Id depends on the current set of values, not on stored data.
		/// </summary>
		public virtual EntityList<ShortBackAdheWayViewModel> GetShortBackAdheWayList(PagingInfo pagingInfo, string key)
		{
			var shortBackAdheWay = IEnumerableExtension.DistinctBy(this.Query<Item>()
				.Where(p => p.ShortBackAdheWay != "")
				.ToList(), p => p.ShortBackAdheWay);
			EntityList<ShortBackAdheWayViewModel> viewModels = new EntityList<ShortBackAdheWayViewModel>();
			double nextId = 1;
			foreach (var item in shortBackAdheWay)
			{
				viewModels.Add(new ShortBackAdheWayViewModel
				{
					Id = nextId.ToString(),
					ShortBackAdheWay = item.ShortBackAdheWay,
					ShortBackAdheWayName = item.ShortBackAdheWay
				});
				nextId++;
			}
			return viewModels;
		}

		#endregion SO参数发货减BACK-ADHE用途

		#region 获取簇绒放耗系数
		/// <summary>
		/// 获取簇绒放耗系数
		/// </summary>
		public virtual EntityList<SelectConditionViewModel> GetSelectConditionViewModels(SelectConditionCritreia critreia)
		{
			EntityList<SelectConditionViewModel> viewModels = new EntityList<SelectConditionViewModel>();
			var conditionQuery = DB.Query<DissipationCondition>("i");
			if(critreia.Process != null)
			{
				// The filtered query returned by Where is not assigned back to conditionQuery, so Process
				// is not applied and every process's rows are listed.
				conditionQuery.Where(p => p.Process == critreia.Process);
			}
			// Paging is applied in the database query, and the eager-load options also load view
			// properties.
			var dissipationConditions = conditionQuery.ToList(critreia.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
			// With no rows, the empty list is returned before any total count is set.
			if (!dissipationConditions.Any())
			{
				return viewModels;
			}

			foreach (var data in dissipationConditions)
			{
				viewModels.Add(new SelectConditionViewModel
					{
						IdG = data.Id,
						Process = data.Process,
						Condition = data.Condition,
						Dissipation = data.Dissipation,
						DissipationId = data.DissipationId,
						DissipationValue= data.DissipationValue,
						CitationsQty = data.CitationsQty,
						Variable=data.Variable.ToLabel(),
						UnitName=data.UnitName,
						UnitCode=data.UnitCode,
						DissipationType=data.DissipationType,
						Additional=data.Additional,
						Way=data.Way
					});
			}
			// A positive TotalCount from the paged query is used. Otherwise the page's own Count
			// is used, so 7 rows with no reported total give 7.
			viewModels.SetTotalCount(dissipationConditions.TotalCount > 0 ? dissipationConditions.TotalCount : dissipationConditions.Count);
			return viewModels;
		}
		#endregion
		public virtual List<ImportMessageResult> ImportOnSave(IList<RowData> batch)
		{
			// A null batch is rejected up front, before any lookups run.
			if(batch == null)
			{
				throw new ValidationException("数据异常".L10N());
			}
			var results = new List<ImportMessageResult>();
			var standardList = batch.Select(p => p.Entity as TufDissStandard).ToList();
			//客户名称
			var customerNameList = standardList.Select(p => p.CustomerName).Distinct().ToList();
			//根据名称查客户
			var customeList = customerNameList.SplitContains(names => this.Query<Customer>().Where(p => names.Contains(p.Name)).ToList());
			//单号
			var standardNoList = standardList.Select(p => p.StandardNo).Distinct().ToList();
			//根据单号查定义
			var standardDBList = standardNoList.SplitContains(nos => this.Query<TufDissStandard>().Where(p => nos.Contains(p.StandardNo)).ToList());
			//定义ID
			var standardIdsList = standardDBList.Select(p => p.Id).ToList();
			//基于定义ID查明细
			var tufDetails = standardIdsList.SplitContains(ids => this.Query<TufDetail>().Where(p => ids.Contains(p.TufDissStandardId)).ToList());
			// Each row is handled on its own: an exception is recorded as a failed result for that
			// row, and the loop moves on to the next row.
			foreach(var data in batch)
			{
				try
				{
					//保存定义
					var standard = data.Entity as TufDissStandard;
					// Standards are matched by StandardNo against the list preloaded before the
					// loop.
					var standardExist = standardDBList.FirstOrDefault(p => p.StandardNo == standard.StandardNo);
					if(standardExist != null)
					{
						// An existing standard is marked Modified and given the stored Id, so the
						// save updates that record instead of inserting a new one.
						standard.PersistenceStatus = Domain.PersistenceStatus.Modified;
						standard.Id = standardExist.Id;
					}
					else
					{
						// A new standard gets its Id before saving, so the TufDetail created below
						// can reference standard.Id.
						standard.GenerateId();
					}
					// The customer is found by exact name. When no customer matches, CustomerId
					// keeps whatever value the imported entity already had.
					var customer = customeList.FirstOrDefault(p => p.Name == standard.CustomerName);
					if(customer != null)
					{
						standard.CustomerId = customer.Id;
					}
					// The standard and its detail are saved inside one scope. Complete is reached
					// only if both saves succeed; an exception skips it and is caught below.
					using(var t = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
					{
						RepositoryFactory.Save(standard);
						var tufDetail = tufDetails.FirstOrDefault(p => p.TufDissStandardId == standard.Id && p.TufLargeCategory == standard.TufLargeCategory
						&& p.TufClassify == standard.TufClassify);
						if (tufDetail == null)
						{
							var detail = new TufDetail();
							// A null TufLargeCategory on the standard becomes the type's default
							// value on the detail.
							detail.TufLargeCategory = standard.TufLargeCategory.GetValueOrDefault();
							detail.TufClassify = standard.TufClassify;
							detail.TufDissStandardId = standard.Id;
							RepositoryFactory.Save(detail);
						}
						t.Complete();
					}
					// New standards are added to the in-memory list once saved, so a later row with
					// the same number in this batch updates the new record instead of inserting a
					// duplicate.
					if(standardExist == null)
					{
						standardDBList.Add(standard);
					}
					// Row numbers are one-based: RowIndex 0 is reported as row 1.
					results.Add(new ImportMessageResult() { RowNum = data.RowIndex + 1, MsgType = ImportMessageType.Succeed, Message = "保存成功！".L10N() });
					continue;
				}
				catch(Exception e)
				{
					// GetBaseException reports the innermost exception's message instead of a
					// wrapper's.
					results.Add(new ImportMessageResult() { RowNum = data.RowIndex + 1, MsgType = ImportMessageType.Failed, Message = e.GetBaseException().Message });
				}
			}
			return results;
		}

		#region 获取下一个单号
		/// <summary>
		/// 获取下一个单号
		/// </summary>
		public virtual string GetStandardNo()
		{
			// Reads the number configuration registered for TufDissStandard.
			var noConfigValue = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(
				new CommonConfigs.NoConfig(), typeof(TufDissStandard));
			// A missing configuration or barcode rule stops numbering with a validation error.
			if (noConfigValue == null || noConfigValue.BacodeRule == null)
				throw new ValidationException("未找到簇绒放耗标准单号配置规则,请检查规则配置".L10N());

			// Asks the number rule for one segment and returns the first, or null if none is
			// produced.
			return (AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(
				noConfigValue.BacodeRule.Id, 1, null)).FirstOrDefault();
		}
		#endregion
	}

	/// <summary>
	/// 簇绒放耗标准-匹配规则非重复验证
	/// </summary>
	[DisplayName("簇绒放耗标准-匹配规则非重复验证")]
	[Description("簇绒放耗标准-匹配规则非重复验证")]
	public class TufDetailNotDuplicateRule : NotDuplicateRule<TufDetail>
	{
		/// <summary>
		/// 构造
		/// </summary>
		public TufDetailNotDuplicateRule()
		{
			// TufDetail rows count as duplicates when all three values match. The message is fixed
			// text and does not include those values.
			Properties.Add(TufDetail.TufDissStandardIdProperty);
			Properties.Add(TufDetail.TufLargeCategoryProperty);
			Properties.Add(TufDetail.TufClassifyProperty);
			MessageBuilder = (e) =>
			{
				return "簇绒放耗标准-匹配规则不能重复".L10N();
			};
		}
	}
}
