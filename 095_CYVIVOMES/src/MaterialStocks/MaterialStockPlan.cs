/*
 * Defines the MES stock preparation plan entity, with its number, process, state and lazily loaded
 * detail list, and maps it to the STOCK_PLAN table. It also provides the controller that lists and
 * creates plans. Creation comes in two forms: one for a silk-screen production note, built from
 * its work order's BOM, and one for a production note, built from several work order lines scaled
 * by area. Both return early when details for the production note already exist. Each new plan
 * takes its number from the configured number rule and is saved together with its details in a
 * single Save call.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS;
using CYVIVO.Fixtures;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.MaterialStocks.Configs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;


namespace CYVIVO.MES.MaterialStocks
{
    /// <summary>
    /// Serialized root entity whose number is configured by MaterialStockPlanNoConfig and whose
    /// condition queries use MaterialStockPlanCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(MaterialStockPlanNoConfig))]
    [ConditionQueryType(typeof(MaterialStockPlanCriteria))]
    [Label("备料计划(MES)")]
    public class MaterialStockPlan : DataEntity
    {
        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> NoProperty = P<MaterialStockPlan>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MaterialStockPlan>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Process is registered on ProcessIdProperty, so it reads the entity referenced by the id
        /// that ProcessId holds.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<MaterialStockPlan>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<MaterialStockState> MaterialStockStateProperty = P<MaterialStockPlan>.Register(e => e.MaterialStockState);

        /// <summary>
        /// 状态
        /// </summary>
        public MaterialStockState MaterialStockState
        {
            get { return GetProperty(MaterialStockStateProperty); }
            set { SetProperty(MaterialStockStateProperty, value); }
        }

        /// <summary>
        /// 备料计划明细
        /// </summary>
        [Label("备料计划明细")]
        public static readonly ListProperty<EntityList<MaterialStockPlanDetail>> MaterialStockPlanDetailListProperty = P<MaterialStockPlan>.RegisterList(e => e.MaterialStockPlanDetailList);
        /// <summary>
        /// 明细
        /// </summary>
        public EntityList<MaterialStockPlanDetail> MaterialStockPlanDetailList
        {
            // Details are loaded lazily on first read, and there is no setter, so callers add to
            // this list rather than replacing it.
            get { return GetLazyList(MaterialStockPlanDetailListProperty); }
        }
    }

    class MaterialStockPlanConfig : EntityConfig<MaterialStockPlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("STOCK_PLAN").MapAllProperties();

            //启用实体扩展
            Meta.EnablePhantoms();
        }
    }
    public class MaterialStockPlanController : DomainController
    {
        /// <summary>
        /// Adds a Where clause for each criteria field that has a value: plan number by substring,
        /// exact process, and creation date with inclusive begin and end bounds, each bound
        /// optional on its own.
        /// </summary>
        public virtual EntityList<MaterialStockPlan> GetList(MaterialStockPlanCriteria criteria)
        {
            var query = Query<MaterialStockPlan>();
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            // View properties are eager-loaded with the list, and the criteria's paging info
            // limits the page returned.
            var loadOption = new EagerLoadOptions();
            loadOption.LoadWithViewProperty();

            return query.ToList(criteria.PagingInfo, loadOption);
        }
        /// <summary>
        ///  网板生产:生成备料计划
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        public virtual void CreateMaterialStockPlan(SilkWOProdNote silkWOProdNote)
        {
            // Any existing plan detail for this production note ends the call, so a repeat call
            // for a production note that already has plan details creates nothing.
            var existMaterialStockPlanDetail = Query<MaterialStockPlanDetail>().Where(p => p.ProductionNoteId == silkWOProdNote.ProductionNoteId).Count() > 0;
            if (existMaterialStockPlanDetail) return;
            MaterialStockPlan materialStockPlan = new MaterialStockPlan
            {
                No = GetMaterialStockPlanNo(),
                ProcessId = silkWOProdNote.ProductionNote.ProcessId,
                MaterialStockState = MaterialStockState.Wait
            };

            int lineNo = 1;
            // One detail per BOM line of the work order. Every detail gets the work order's whole
            // plan quantity and the BOM require quantity unchanged, with actual, expected and
            // stocked quantities starting at 0 and state Wait.
            silkWOProdNote.WorkOrder.BomList.ForEach(bom =>
            {
                var materialStockPlanDetail = new MaterialStockPlanDetail
                {
                    LineNo = lineNo.ToString(),
                    ComponentCode = bom.Item.Code,
                    ComponentName = bom.Item.Name,
                    ReqQty = bom.RequireQty,
                    PlanQty = silkWOProdNote.WorkOrder.PlanQty,
                    WorkOrderId = silkWOProdNote.WorkOrderId,
                    ProductionNoteId = silkWOProdNote.ProductionNoteId,
                    ContractNo = silkWOProdNote.ProductionNote.ContractNo,
                    ActualQty = 0,
                    ExpectQty = 0,
                    StockedQty = 0,
                    MaterialStockState = MaterialStockState.Wait,
                };
                // The id is generated before the detail joins the plan's list, and the plan and
                // the details it holds are written by the one Save call at the end.
                materialStockPlanDetail.GenerateId();
                materialStockPlan.MaterialStockPlanDetailList.Add(materialStockPlanDetail);
                lineNo++;
            });
            RepositoryFactory.Save(materialStockPlan);
        }

        /// <summary>
        /// 非网版生产单：生成备料计划
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="productionWorkOrderDtls"></param>
        public virtual void CreateMaterialStockPlan(ProductionNote productionNote, List<ProductionWorkOrderDtl> productionWorkOrderDtls)
        {
            var existMaterialStockPlanDetail = Query<MaterialStockPlanDetail>().Where(p => p.ProductionNoteId == productionNote.Id).Count() > 0;
            if (existMaterialStockPlanDetail) return;
            MaterialStockPlan materialStockPlan = new MaterialStockPlan
            {
                No = GetMaterialStockPlanNo(),
                ProcessId = productionNote.ProcessId,
                MaterialStockState = MaterialStockState.Wait
            };

            int lineNo = 1;
            // lineNo is shared by every work order line, so numbering runs on across them: two
            // lines whose BOMs have 3 and 2 rows give line numbers 1 to 5.
            productionWorkOrderDtls.ForEach(prodWoDtl =>
            {
                prodWoDtl.WorkOrder.BomList.ForEach(bom =>
                {
                    var materialStockPlanDetail = new MaterialStockPlanDetail
                    {
                        LineNo = lineNo.ToString(),
                        ComponentCode = bom.Item.Code,
                        ComponentName = bom.Item.Name,
                        ReqQty = Math.Round(prodWoDtl.Area * (bom.RequireQty / bom.WorkOrder.PlanQty), 3),
                        PlanQty = bom.WorkOrder.PlanQty,
                        WorkOrderId = bom.WorkOrderId,
                        ProductionNoteId = productionNote.Id,
                        ContractNo = productionNote.ContractNo,
                        ActualQty = 0,
                        ExpectQty = 0,
                        StockedQty = 0,
                        MaterialStockState = MaterialStockState.Wait,
                    };
                    materialStockPlanDetail.GenerateId();
                    materialStockPlan.MaterialStockPlanDetailList.Add(materialStockPlanDetail);
                    lineNo++;
                });
            });
            RepositoryFactory.Save(materialStockPlan);
        }
        /// <summary>
        /// 生成备料计划单号
        /// </summary>
        public virtual string GetMaterialStockPlanNo()
        {
            // The plan number rule comes from the configuration stored for MaterialStockPlan. A
            // missing configuration or missing rule stops creation with a localized validation
            // error, before anything is saved.
            var materialStockPlanNoConfig = ConfigService.GetConfig<MaterialStockPlanNoConfigValue>(new MaterialStockPlanNoConfig(), typeof(MaterialStockPlan));
            if (materialStockPlanNoConfig == null || materialStockPlanNoConfig.MaterialStockPlanNoRule == null)
                throw new ValidationException("未找到备料计划(MES)单号号生成规则,请检查规则配置".L10N());
            // Asks the number rule controller for one segment under that rule and takes the first
            // value, or null if none comes back.
            return (AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(materialStockPlanNoConfig.MaterialStockPlanNoRule.Id, 1, null).FirstOrDefault());
        }
    }
}
