/*
 * For each silk work-order note whose production note is in production, the method loads the
 * note's batch recipes, their details and the machine's SCADA collection rows for the recipes'
 * child equipment. It then posts one deduction request per note to Sl/MomDeductItem through
 * GetScadarDeductInfo, which writes the returned usage back into recipe details and feed records.
 * Each note's outcome or error text is appended to one string, and that string is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using Newtonsoft.Json;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController
    {
        /// <summary>
        /// 设备数采扣料（调度任务）：生产中的丝工单通知单，按机台的数采设备向SCADA取配料盘各料仓的累计用量，
        /// 回写批生产配方明细与真实投入量（GetScadarDeductInfo）；返回各通知单的执行信息
        /// </summary>
        public virtual string ScadaDeductItem()
        {
            // 与配方下发（Sl/MomRecipeSet）同一SCADA地址
            var smdcApiConfig = ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
            // A null config or a blank prefix stops the whole run before any note is read.
            if (smdcApiConfig?.ScadaApiPrefix.IsNullOrEmpty() ?? true) throw new ValidationException("未配置SCADA地址!".L10N());
            string url = smdcApiConfig.ScadaApiPrefix + @"Sl/MomDeductItem";

            var sb = new StringBuilder();
            var silkNotes = Query<SilkWOProdNote>()
                .Where(p => p.ProductionNote.State == ProdNoteState.Producing)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var silkWOProdNote in silkNotes)
            {
                var proNote = silkWOProdNote.ProductionNote;
                // A note with no loaded production note is skipped and adds no message.
                if (proNote == null) continue;
                try
                {
                    var batchRecipes = Query<ProductBatchRecipe>()
                        .Where(p => p.ProductionNoteId == proNote.Id)
                        .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToList();
                    // A note with no batch recipes is skipped and adds nothing to the result.
                    if (!batchRecipes.Any()) continue;
                    var recipeIds = batchRecipes.Select(p => p.Id).ToList();
                    var batchRecipeDetails = Query<ProductBatchRecipeDetail>()
                        .Where(p => recipeIds.Contains(p.ProductBatchRecipeId)).ToList().ToList();
                    // 机台上配了子配方设备的数采表
                    var equipIds = batchRecipes.Where(p => p.ChildEquipId != null).Select(p => p.ChildEquipId.Value).Distinct().ToList();
                    // Rows with a null equipment account are excluded before the account id is
                    // cast to double for the child-equipment match.
                    var scadaDataCollectList = Query<ScadaDataCollect>()
                        .Where(p => p.WipResourceId == proNote.MachineId && p.EquipAccountId != null && equipIds.Contains((double)p.EquipAccountId))
                        .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                    if (!scadaDataCollectList.Any()) continue;

                    // Each collection row gives one request entry, so a machine with two rows
                    // sends two entries for the same work order.
                    var request = scadaDataCollectList.Select(p => new
                    {
                        assetCode = p.ScadaTableName,
                        workOrder = silkWOProdNote.WorkOrderNo
                    }).ToList();
                    // The error that GetScadarDeductInfo raises on an HTTP failure is caught below
                    // as this note's message.
                    sb.Append(GetScadarDeductInfo(url, JsonConvert.SerializeObject(request), proNote, silkWOProdNote, batchRecipes, batchRecipeDetails, scadaDataCollectList));
                }
                catch (Exception ex)
                {
                    // 一张通知单失败不影响其他通知单
                    sb.Append("通知单{0}-{1};".L10nFormat(proNote.No, ex.Message));
                }
            }
            return sb.ToString();
        }
    }
}
