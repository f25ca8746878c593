/*
 * Handles two tasks for a production note. Changing spinneret info checks the note, its process
 * and its machine, shuts down any fixture demand already issued, clears the demand number and
 * saves the note. Material deduction posts JSON to a SCADA URL and logs the call. On success it
 * matches each returned asset to a batch recipe and updates the recipe details and feed records in
 * one "MES" transaction. UpdateProductFeedRecord writes a total for each silo into the matching
 * feed records.
 */
using CYVIVO.ZENNOTIA.BaseData.Interfaces;
using CYVIVO.Core.Interfases;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.Resources.Enterprises;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Services;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Logs;
using CYVIVO.LogData;
using CYVIVO.MES.ProductionNotes;
using System.Data;

namespace CYVIVO.MES.ProductionNotes
{
	public partial class ProductionNoteController : DomainController
    {
		#region 变更喷丝板信息记录
		/// <summary>
		/// 变更喷丝板信息记录
		/// </summary>
		public virtual void ChangeEquipFixtures(EntityList<ProductSpinPlate> productSpinPlateList)
		{
			// Only the first entry of the list is used. A null or empty list, or a note Id of zero
			// or less, returns without any change.
			var productSpinPlate = productSpinPlateList?.FirstOrDefault();
			if (productSpinPlate == null || productSpinPlate.ProductionNoteId <= 0) return;
			ProductionNote productionNote = GetProductionNote(productSpinPlate.ProductionNoteId);
			//检查生产通知单
			if (productionNote == null) throw new ValidationException("没有找到Id是[{0}]的生产通知单".L10nFormat(productSpinPlate.ProductionNoteId));
			// Only the four listed states are accepted. Every other state stops here before any
			// data changes.
			if (!productionNote.State.Belongs(ProdNoteState.ToBeSend, ProdNoteState.Sended, ProdNoteState.Producing, ProdNoteState.ToBeProd))
				throw new ValidationException("生产通知单[{0}]的状态是[{1}],只有[待下发]、[已下发]、[待生产维护]或[生产中]状态才能变更[喷丝板信息]。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
			if (productionNote.Process == null)
				throw new ValidationException("生产通知单[{0}]没有关联工序".L10nFormat(productionNote.No));
			// Only notes whose process is LS or QS can change spinneret info.
			if (productionNote.Process.PrimaryName != ProcessNameEnum.LS && productionNote.Process.PrimaryName != ProcessNameEnum.QS)
				throw new ValidationException("生产通知单[{0}]是[{1}]工序，只有[拉丝]工序或[曲丝]工序的生产通知单才能变更喷丝板信息".L10nFormat(productionNote.No, productionNote.Process.PrimaryName.ToLabel()));
			if (!productionNote.MachineId.HasValue)
				throw new ValidationException("生产通知单[{0}]没有关联机台号".L10nFormat(productionNote.No));
			double machineId = productionNote.MachineId.Value;
			// The machine is looked up by the note's MachineCode, not by MachineId. A missing
			// enterprise record throws before anything is shut down.
			var machine = Query<Enterprise>().Where(p => p.Code == productionNote.MachineCode).FirstOrDefault();
			if (machine == null) throw new ValidationException("在企业模型中没有找到编码:[{0}]的数据".L10nFormat(productionNote.MachineCode));

			try
			{
				#region 变更喷丝板撤销已经下发的装备号
				// Shutdown is attempted only when the note still holds a fixture demand number.
				if (!string.IsNullOrEmpty(productionNote.FixtureDemandNo))
				{
					// The demand's detail list and view properties are loaded together with the
					// demand before it is handed to the shutdown call.
					EagerLoadOptions eagerLoad = new EagerLoadOptions();
					eagerLoad.LoadWith(FixtureDemand.DetailListProperty);
					eagerLoad.LoadWithViewProperty();
					var oldFixtureDemand = Query<FixtureDemand>().Where(p => p.No == productionNote.FixtureDemandNo).FirstOrDefault(eagerLoad);
					if (oldFixtureDemand != null)
					{
						var fixtureController = AppRuntime.Service.Resolve<CoreFixtureController>();
						// The demand is shut down by its Id, with a reason message that names the
						// note.
						fixtureController.ForcedShutdown(new List<double> { oldFixtureDemand.Id }, "生产通知单[{0}]取消下发".L10nFormat(productionNote.No));
					}
				}
			}
			catch (Exception)
			{
			}

			#endregion

			// The demand number is cleared whether or not a demand was found or shut down.
			productionNote.FixtureDemandNo = null;
			using (var scope = DbAccesserFactory.TransactionScope("master"))
			{
				RepositoryFactory.Save(productionNote);
				scope.Complete();
			}
		}
		#endregion

		#region 生产通知单扣料

		/// <summary>
		/// Returns one summary fragment "通知单{No}-{text};". The text is either the SCADA message on
		/// a refused result or "执行完成" otherwise. Transport errors are thrown instead of returned.
		/// </summary>
		private string GetScadarDeductInfo(string requestUrl, string jsonData, ProductionNote proNote, SilkWOProdNote silkWOProdNote, List<ProductBatchRecipe> batchRecipes, List<ProductBatchRecipeDetail> batchRecipeDetails, EntityList<ScadaDataCollect> scadaDataCollectList)
		{
			// The log entry is created as in progress before the HTTP call. The IN direction and
			// interface type 103 are recorded with it.
			var logger = AppRuntime.Service.Resolve<InfDataLogController>().SaveScadaInfDataLog(InfType._103_扣料, jsonData, DateTime.Now, CallDirection.IN, CallResult.执行中, requestUrl, 1);
			var response = HttpHelper.Post<ScadaDeductItemInfo>(requestUrl, jsonData);
			logger.ResponseContent = Newtonsoft.Json.JsonConvert.SerializeObject(response);
			// The end time comes from the database clock, not the local DateTime.Now used for the
			// start. The result is set to success even when the response reports an error.
			logger.EndDate = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
			logger.CallResult = CallResult.成功;
			RepositoryFactory.Save(logger);

			// A null response skips all updates and still returns the completion text.
			if (response != null)
			{
				if (response.HasError)
				{
					throw new ValidationException(response.ErrorMessage + "\r\n请检查接口连接是否畅通。".L10N());
				}
				else
				{
					var webResult = response.Response;
					// A missing result or a false Status returns the remote message with no
					// database changes. The message can be empty when webResult is null.
					if (webResult == null || !webResult.Status)
						return "通知单{0}-{1};".L10nFormat(proNote.No, webResult?.Message);
					else
					{
						using (var scope = DbAccesserFactory.TransactionScope("MES"))
						{
							// Feed records are narrowed to the work order's records whose
							// component appears in any recipe detail. Duplicate item Ids are
							// removed first.
							var allItemIds = batchRecipeDetails.Select(p => p.ItemId).Distinct().ToList();

							EntityList<ProductFeedRecord> productFeedRecordList = Query<ProductFeedRecord>()
								.Where(p => p.WorkOrderId == silkWOProdNote.WorkOrderId && allItemIds.Contains(p.ComponentId)).ToList();

							List<ProductBatchRecipeDetail> updateDetailList = new List<ProductBatchRecipeDetail>();
							// Each returned asset is matched in two steps: asset code to
							// ScadaTableName, then EquipAccountCode to ChildEquipCode. Assets with
							// no match at either step are skipped.
							foreach (var info in webResult.Result)
							{
								var scadaData = scadaDataCollectList.FirstOrDefault(p => p.ScadaTableName == info.assetCode);
								var batchRecipe = scadaData == null ? null : batchRecipes.FirstOrDefault(p => p.ChildEquipCode == scadaData.EquipAccountCode);
								if (batchRecipe != null)
								{
									#region 修改子配方批次明细与真是投入量
									// Only the details of the matched recipe are passed on. The
									// helper fills updateDetailList, which feeds the feed-record
									// update after the loop.
									var detailList = batchRecipeDetails.Where(p => p.ProductBatchRecipeId == batchRecipe.Id).ToList();
									this.UpdateProductBatchRecipeDetail(info
										, detailList, productFeedRecordList, updateDetailList);
									#endregion
								}
							}

							//更新真实投入量
							this.UpdateProductFeedRecord(updateDetailList, productFeedRecordList);
							// The detail and feed-record updates run inside this one "MES" scope.
							scope.Complete();
						}
					}
				}
			}
			return "通知单{0}-{1};".L10nFormat(proNote.No, "执行完成");
		}

		#region 操作真实投入量
		private void UpdateProductFeedRecord(List<ProductBatchRecipeDetail> recipeDetails, EntityList<ProductFeedRecord> feedRecords)
		{
			// Nothing is written if either list is empty.
			if (!recipeDetails.Any() || !feedRecords.Any()) return;

			//供六台料更新
			var siloCodeSixs = recipeDetails.Where(p => p.SiloCode == SiloCode.SiloCode6);
			// The silo total is the sum of SumActualQty over all its details. Every feed record
			// for any of those items gets the same total. For example, details of 10 and 5 set
			// each matching record to 15.
			decimal siloCodeSixValue = siloCodeSixs.Sum(p => p.SumActualQty);
			var siloCodeSixItemIds = siloCodeSixs.Select(p => p.ItemId).ToList();
			var siloCodeSixNeedIds = feedRecords.Where(p => siloCodeSixItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			// The update goes straight to the database by Id. It is skipped when no feed record
			// matches.
			if (siloCodeSixNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeSixValue).Where(p => siloCodeSixNeedIds.Contains(p.Id)).Execute();

			//供料2的量更新
			var siloCodeOnes = recipeDetails.Where(p => p.SiloCode == SiloCode.SiloCode1);
			// Same pattern for SiloCode1.
			decimal siloCodeOneValue = siloCodeOnes.Sum(p => p.SumActualQty);
			var siloCodeOneItemIds = siloCodeOnes.Select(p => p.ItemId).ToList();
			var siloCodeOneNeedIds = feedRecords.Where(p => siloCodeOneItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			if (siloCodeOneNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeOneValue).Where(p => siloCodeOneNeedIds.Contains(p.Id)).Execute();

			//供料3的量更新
			var siloCodeTws = recipeDetails.Where(p => p.SiloCode == SiloCode.SiloCode2);
			// Same pattern for SiloCode2.
			decimal siloCodeTwValue = siloCodeTws.Sum(p => p.SumActualQty);
			var siloCodeTwItemIds = siloCodeTws.Select(p => p.ItemId).ToList();
			var siloCodeTwNeedIds = feedRecords.Where(p => siloCodeTwItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			if (siloCodeTwNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeTwValue).Where(p => siloCodeTwNeedIds.Contains(p.Id)).Execute();

			//供六台料四的量更新
			var siloCodeFours = recipeDetails.Where(p => p.SiloCode == SiloCode.SiloCode3);
			// Same pattern for SiloCode3.
			decimal siloCodeFourValue = siloCodeFours.Sum(p => p.SumActualQty);
			var siloCodeFourItemIds = siloCodeFours.Select(p => p.ItemId).ToList();
			var siloCodeFourNeedIds = feedRecords.Where(p => siloCodeFourItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			if (siloCodeFourNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeFourValue).Where(p => siloCodeFourNeedIds.Contains(p.Id)).Execute();

			//配料台十三
			var siloCodeMeltMixTanks = recipeDetails.Where(p => p.SiloCode == SiloCode.MeltMixTank);
			var siloCodeMeltMixTankItemIds = siloCodeMeltMixTanks.Select(p => p.ItemId).ToList();
			// Same pattern for the melt mix tank.
			decimal siloCodeMeltMixTankBoxValue = siloCodeMeltMixTanks.Sum(p => p.SumActualQty);
			var siloCodeMeltMixTankBoxValueNeedIds = feedRecords.Where(p => siloCodeMeltMixTankItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			if (siloCodeMeltMixTankBoxValueNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeMeltMixTankBoxValue).Where(p => siloCodeMeltMixTankBoxValueNeedIds.Contains(p.Id)).Execute();


			//盒子台十三
			var siloCodeBoxTanks = recipeDetails.Where(p => p.SiloCode == SiloCode.BoxTank);
			var siloCodeBoxTankItemIds = siloCodeBoxTanks.Select(p => p.ItemId).ToList();
			// Same pattern for the box tank. A detail whose silo code is none of the six handled
			// codes is never written to a feed record.
			decimal siloCodeBoxTankValue = siloCodeBoxTanks.Sum(p => p.SumActualQty);
			var siloCodeBoxTankNeedIds = feedRecords.Where(p => siloCodeBoxTankItemIds.Contains(p.ComponentId))
				.Select(p => p.Id).ToList();
			if (siloCodeBoxTankNeedIds.Any())
				DB.Update<ProductFeedRecord>().Set(p => p.TrueFeedQty, siloCodeBoxTankValue).Where(p => siloCodeBoxTankNeedIds.Contains(p.Id)).Execute();
		}
		#endregion

		#endregion
	}
}
