/*
 * Starts one approval workflow per inventory adjustment bill. It first picks a single enabled
 * definition of the inventory-adjustment category: one whose config names the warehouse passed in,
 * or else the first with no config or an empty warehouse. It then loads the bills and all their
 * detail lines, builds a custom form per bill with header fields and a detail table, and passes
 * each form to FlowCustomFormController to create the workflow. Every bill in a call uses that one
 * definition, chosen from whCode rather than from each bill's own WarehouseCode.
 */
using Newtonsoft.Json;
using CYVIVO.WMS.INV.Adjust;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.WMS;
using CYVIVO.WMS.WorkFlow.InventoryAdjust;
using CYVIVO.WorkFlow.Base.CustomForms;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.WMS.WorkFlow
{
    /// <summary>
    /// Implements IInvAdjustWorkFlow, so Module's registration routes that interface's calls here.
    /// </summary>
    public class WmsWorkFlowController : DomainController, IInvAdjustWorkFlow
    {
        //调整单拆分工作流
        public virtual void InvAdjustWorkFlowExecute(List<double> billIds,string whCode)
        {
            //找出配置有仓库的定义和仓库,及空仓库默认的定义。默认定义是排序第一的定义
            var defs =
                AppRuntime.Service.Resolve<FlowDefinitionController>()
                    .GetWorkflowDefinitionsByCategory(InvAdjustBillCategory.CategoryName, State.Enabled);
            // With no enabled definitions in the category, it fails before any bill is read.
            if (defs.Count==0)
            {
                throw new ValidationException("没有配置[{0}]工作流".L10nFormat(InvAdjustBillCategory.CategoryName));
            }
            var dicDefCategory = new Dictionary<double, InvAdjustBillConfig>();
            // Definition ids are doubles, and 0.0 marks that no definition has been chosen yet.
            var whCodeDefId = 0.0;
            foreach (var def in defs)
            {
                // A definition with no config at all is a default candidate, and only the first
                // one in list order is kept.
                if (def.CategoryConfig.IsNullOrEmpty())
                {
                    if (whCodeDefId == 0) whCodeDefId = def.Id;
                }
                else
                {
                    // The config JSON is deserialised directly into the entity type, so its
                    // WarehouseCode comes from the JSON key.
                    var categoryConfig =
                        JsonConvert.DeserializeObject<InvAdjustBillConfig>(def.CategoryConfig);
                    // Dictionary.Add throws if two definitions share an id.
                    dicDefCategory.Add(def.Id, categoryConfig);
                    // An empty warehouse code also makes a default candidate, again only if none
                    // has been chosen yet.
                    if (categoryConfig.WarehouseCode.IsNullOrEmpty()&&whCodeDefId==0)
                        whCodeDefId = def.Id;
                    // A warehouse match overrides any default, and a later match overrides an
                    // earlier one. For example, with A having no config, B set to W2, C set to W1
                    // and whCode W1, A is taken first and then replaced by C; with whCode W3, A
                    // stays.
                    if (categoryConfig.WarehouseCode == whCode)
                        whCodeDefId = def.Id;
                }
            }

            // whCodeDefId is still 0 when every enabled definition has a config naming some other
            // warehouse; adjustFlow is then null and no bill is processed.
            var adjustFlow = defs.FirstOrDefault(a => a.Id == whCodeDefId);
            // This raises the same error as an empty definition list, before any bill is loaded.
            if (adjustFlow == null)
            {
                throw new ValidationException("没有配置[{0}]工作流".L10nFormat(InvAdjustBillCategory.CategoryName));
            }


            //获取库存调整单信息
            var invAdjList = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInvAdjustList(billIds);
            // Details for all bills are fetched in one call and filtered per bill below, rather
            // than queried once for each bill.
            var details = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInvAdjustDetailList(billIds);

            // Forms are built and submitted one bill at a time; a bill with no detail lines still
            // gets a form with an empty table.
            invAdjList.ForEach(p =>
            {
                var customForm = new CustomForm();
                customForm.FlowDefinitionId = adjustFlow.Id;
                customForm.FieldList = new List<FormField>();
                customForm.CustomLists = new List<CustomList>();
                // Header fields are name and value pairs: enums are rendered through ToLabel, and
                // the date goes through ToShortDateString, which follows the current culture.
                customForm.FieldList.Add(new FormField { Name = "单号", Value = p.No });
                customForm.FieldList.Add(new FormField { Name = "来源", Value = p.SourceType.ToLabel() });
                customForm.FieldList.Add(new FormField { Name = "来源单号", Value = p.SourceNo });
                customForm.FieldList.Add(new FormField { Name = "单据状态", Value = p.AdjustState.ToLabel() });
                customForm.FieldList.Add(new FormField { Name = "事务日期", Value = p.TransDate.ToShortDateString() });
                customForm.FieldList.Add(new FormField { Name = "仓库", Value = p.WarehouseCode });
                customForm.FieldList.Add(new FormField { Name = "操作类型", Value = p.OrderType.ToLabel() });
                customForm.FieldList.Add(new FormField { Name = "操作原因", Value = p.ReasonName });
                customForm.FieldList.Add(new FormField { Name = "原因描述", Value = p.ReasonDesc });

                var customList = new CustomList
                {
                    ListName = "库存调整明细"
                };
                // The ten column names here are repeated as the FieldNames of each row's values
                // below, so keep both lists in step when adding or renaming a column.
                customList.CutomListFields = new List<CutomListField>();
                // Only some columns set FieldWidth, and the rest leave it at its default.
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "行号",
                    FieldLabel = "行号",
                    FieldWidth = 80
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "物料编码",
                    FieldLabel = "物料编码"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "物料名称",
                    FieldLabel = "物料名称",
                    FieldWidth = 120
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "批次",
                    FieldLabel = "批次"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "库位",
                    FieldLabel = "库位",
                    FieldWidth = 150
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "LPN",
                    FieldLabel = "LPN"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "现有量",
                    FieldLabel = "现有量"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "实际数量",
                    FieldLabel = "实际数量"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "调整数量",
                    FieldLabel = "调整数量"
                });
                customList.CutomListFields.Add(new CutomListField
                {
                    FieldName = "库存状态",
                    FieldLabel = "库存状态"
                });

                customList.CutomListValueList = new List<List<CutomListValue>>();
                details.Where(f => f.InventoryAdjustId == p.Id).OrderBy(t => t.LineNo).ForEach(a =>
                {
                    var customdetail = new List<CutomListValue>();
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "行号",
                        FieldValue = a.LineNo
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "物料编码",
                        FieldValue = a.ItemCode
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "物料名称",
                        FieldValue = a.ItemName
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "批次",
                        FieldValue = a.LotCode
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "库位",
                        FieldValue = a.StorageLocationCode
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "LPN",
                        FieldValue = a.Lpn
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "现有量",
                        FieldValue = a.Qty.ToString()
                    });
                    // ActualQty and AdjustQty are nullable, so a missing value leaves a null cell
                    // rather than "0".
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "实际数量",
                        FieldValue = a.ActualQty?.ToString()
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "调整数量",
                        FieldValue = a.AdjustQty?.ToString()
                    });
                    customdetail.Add(new CutomListValue
                    {
                        FieldName = "库存状态",
                        FieldValue = a.OnhandState.ToLabel()
                    });


                    customList.CutomListValueList.Add(customdetail);
                });

                customForm.CustomLists.Add(customList);
                
                // The workflow title is the bill number plus a fixed suffix, e.g. bill ADJ001
                // gives "ADJ001单据的审核".
                AppRuntime.Service.Resolve<FlowCustomFormController>().CreateCustomFormWorkFlow(customForm, p.No+"单据的审核", "库存调整");
            });

        }
    }
}
