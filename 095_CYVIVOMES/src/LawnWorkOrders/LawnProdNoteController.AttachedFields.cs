/*
 * Fills the display-only fields of lawn production notes from related work orders, volumes and
 * machines, and also returns the lawn note print template, generates note numbers, finds a tufting
 * workshop note by number and totals material requirements per item. SetValueAttachedField checks
 * the runtime list type. For workshop notes it runs four batched lookups, and for factory notes it
 * runs two. It then matches the rows to each note in memory by note id and joins the distinct
 * values with commas. For any other list type the notes are left unchanged.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MES.ProductionVolumes;
using System.Linq.Expressions;
using CYVIVO.Equipments;
using CYVIVO.Fixtures;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNoteShareMachines;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.Common.Configs;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.EventMessages.MES.LawnProdNotes;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 草坪生产通知单
    /// </summary>
    public partial class LawnProdNoteController: DomainController, ILawnProdNote
    {
        #region 草坪生产通知单

        /// <summary>
        /// 设置关联字段值
        /// </summary>
        private void SetValueAttachedField<T>(EntityList<T> notes) where T : ProductionNote
        {
            //草坪工场通知单
            if (notes is EntityList<LawnShopProdNote> shopNotes)
            {
                // Note ids drive every lookup below. SplitContains receives this list and a query
                // over the ids it hands in as splitNoteIds, and its result is then used as one
                // list of matches.
                List<double> ids = shopNotes.Select(p => p.Id).ToList();
                // Each row pairs a note id with a linked lawn work order number, so a note with
                // several work orders yields several rows.
                EntityList<LawnWOProdNote> workOrderNotes = ids.SplitContains((splitNoteIds) =>
                {
                    IQueryer<LawnWOProdNote> query = Query<LawnWOProdNote>();
                    query.Where(p => splitNoteIds.Contains(p.ProductionNoteId));
                    query.Select(p => new
                    {
                        WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                        PRODUCTION_NOTE_ID = p.ProductionNoteId,
                    });
                    return query.ToList();
                });

                // These rows supply the production volume ids per note, which the machine lookup
                // and the per-note volume filter both depend on.
                EntityList<ProductNoteVolume> productNoteVolumes = ids.SplitContains<ProductNoteVolume, double>(QueryProductNoteVolumes<T>);

                // Machines shared onto a note, by code. They are merged with the volume-derived
                // machines further down.
                EntityList<ProductNoteShareMachine> shareMachines = ids.SplitContains((splitNoteIds) =>
                {
                    IQueryer<ProductNoteShareMachine> query = Query<ProductNoteShareMachine>();
                    query.Where(p => splitNoteIds.Contains(p.ProductionNoteId));
                    query.Select(p => new
                    {
                        PRODUCTION_NOTE_ID = p.ProductionNoteId,
                        MACHINE_CODE_VIEW = p.Machine.Code,
                    });
                    return query.ToList();
                });

                // The list may hold nulls and repeats, because it is taken straight from the link
                // rows without filtering.
                List<double?> volumesIds = productNoteVolumes.Select(p => p.ProductionVolumeId).ToList();
                // Machine views per volume come from this query. The tufting and back-glue
                // branches read the two different machine columns from these rows.
                EntityList<VolumeNoSortie> volumeNoSorties = volumesIds.SplitContains<VolumeNoSortie, double?>(QueryVolumeNoSorties<T>);

                // This is a second query over the same link table that fetches only the
                // back-adhesion way of each linked volume.
                EntityList<ProductNoteVolume> productNoteVs = ids.SplitContains((splitNoteIds) =>
                {
                    IQueryer<ProductNoteVolume> query = Query<ProductNoteVolume>();
                    query.Where(p => splitNoteIds.Contains(p.ProdNoteId));
                    query.Select(p => new
                    {
                        PROD_NOTE_ID = p.ProdNoteId,
                        SHORT_BACK_ADHE_WAY_VIEW = p.ProductionVolume.ShortBackAdheWay,
                    });
                    return query.ToList();
                });

                // Every note scans each full result list, so the work grows with notes times rows.
                notes.ForEach(note =>
                {
                    // Duplicates are removed before joining. For example, two links to WO-1 and
                    // one to WO-2 give "WO-1,WO-2".
                    List<string> workOrderView = workOrderNotes.Where(p => p.ProductionNoteId == note.Id).Select(p => p.WorkOrderNoView).Distinct().ToList();
                    (note as LawnShopProdNote).WorkOrderNosDontMap = string.Join(",", workOrderView);

                    // These are the volume ids linked to this note, used to pick its machine rows
                    // from volumeNoSorties.
                    List<double?> productionVolumeIds = productNoteVolumes.Where(p => p.ProdNoteId == note.Id).Select(p => p.ProductionVolumeId).Distinct().ToList();
                    List<string> releaseMachine = new List<string>();
                    // Only tufting and back-glue notes get volume-derived machines. For any other
                    // process the list stays empty, so only shared machines appear.
                    if (note.PrimaryName == ProcessNameEnum.Tufting)//簇绒工艺
                    {
                        releaseMachine = volumeNoSorties.Where(p => productionVolumeIds.Contains(p.VolumeId)).Select(p => p.TuftingMachineView).Distinct().ToList();
                    }
                    // The same check runs on the same value, so at most one of the two branches
                    // applies.
                    if (note.PrimaryName == ProcessNameEnum.BackGlue)//背胶工艺
                    {
                        releaseMachine = volumeNoSorties.Where(p => productionVolumeIds.Contains(p.VolumeId)).Select(p => p.BackGlueMachineView).Distinct().ToList();
                    }
                    // This query is deferred and is enumerated once by AddRange below.
                    IEnumerable<string> shareMachine = shareMachines.Where(p => p.ProductionNoteId == note.Id).Select(p => p.MachineCodeView).Distinct();
                    // Empty machine codes are dropped from the volume-derived list only, and the
                    // shared machine codes are added unfiltered.
                    List<string> merge = releaseMachine.Where(p => p.IsNotEmpty()).ToList();
                    // The final Distinct collapses a machine that appears both as released and as
                    // shared. For example, released A,B plus shared B,C gives "A,B,C".
                    merge.AddRange(shareMachine);
                    (note as LawnShopProdNote).ReleaseMachineDontMap = string.Join(",", merge.Distinct());

                    // This is a comma-joined set of back-adhesion ways for the note's volumes.
                    var sortieType = productNoteVs.Where(p => p.ProdNoteId == note.Id).Select(p => p.ShortBackAdheWayView).Distinct().ToList();
                    (note as LawnShopProdNote).BackAdheWayDontMap = string.Join(",", sortieType);
                });
            }
            else if (notes is EntityList<LawnFacProdNote> facNotes)
            {
                //草坪工厂通知单
                List<double> ids = facNotes.Select(p => p.Id).ToList();
                // This is the same work order lookup as for workshop notes. The result is written
                // to the factory note's own field.
                EntityList<LawnWOProdNote> workOrderNotes = ids.SplitContains((splitNoteIds) =>
                {
                    IQueryer<LawnWOProdNote> query = Query<LawnWOProdNote>();
                    query.Where(p => splitNoteIds.Contains(p.ProductionNoteId));
                    query.Select(p => new
                    {
                        WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                        PRODUCTION_NOTE_ID = p.ProductionNoteId,
                    });
                    return query.ToList();
                });

                // The work order numbers are assigned before the volume query runs. The two passes
                // are independent.
                notes.ForEach(note =>
                {
                    List<string> workOrderView = workOrderNotes.Where(p => p.ProductionNoteId == note.Id).Select(p => p.WorkOrderNoView).Distinct().ToList();
                    (note as LawnFacProdNote).WorkOrderNosDontMap = string.Join(",", workOrderView);
                });

                // A single query returns model, product type and back-adhesion way per linked
                // volume, which feeds all three fields below.
                EntityList<ProductNoteVolume> productNoteVolumes = ids.SplitContains((splitNoteIds) =>
                {
                    IQueryer<ProductNoteVolume> query = Query<ProductNoteVolume>();
                    query.Where(p => splitNoteIds.Contains(p.ProdNoteId));
                    query.Select(p => new
                    {
                        MODEL_VIEW = p.ProductionVolume.Model,
                        PRODUCT_TYPE_VIEW = p.ProductionVolume.ProductType,
                        PROD_NOTE_ID = p.ProdNoteId,
                        SHORT_BACK_ADHE_WAY_VIEW = p.ProductionVolume.ShortBackAdheWay,
                    });
                    return query.ToList();
                });

                notes.ForEach(note =>
                {
                    // Each field is built from the same filtered rows, and duplicates are removed
                    // independently per field.
                    List<string> model = productNoteVolumes.Where(p => p.ProdNoteId == note.Id).Select(p => p.ModelView).Distinct().ToList();
                    (note as LawnFacProdNote).SpecModelDontMap = string.Join(",", model);

                    List<string> productType = productNoteVolumes.Where(p => p.ProdNoteId == note.Id).Select(p => p.ProductTypeView).Distinct().ToList();
                    (note as LawnFacProdNote).ProductTypeDontMap = string.Join(",", productType);

                    List<string> backAdheType = productNoteVolumes.Where(p => p.ProdNoteId == note.Id).Select(p => p.ShortBackAdheWayView).Distinct().ToList();
                    (note as LawnFacProdNote).BackAdheWayDontMap = string.Join(",", backAdheType);
                });
            }
        }

        /// <summary>
        /// 草坪生产通知单-获取生产通知单打印模板
        /// </summary>
        public virtual PrintTemplate GetLawnProdNotePrintTemplate()
        {
            //打印模板
            var config = ConfigService.GetConfig(new LawnFacProdNoteTemplateConfig(), typeof(LawnFacProdNote));
            // A missing config or a config without a bill template is reported as a validation
            // error rather than returned as null.
            if (config == null || config.BillTemplate == null)
                throw new ValidationException("未配置打印模板!".L10N());
            return config.BillTemplate;
        }

        /// <summary>
        /// 草坪生产通知单-获取单号
        /// </summary>
        /// <param name="qty">生成的单据数量</param>
        public virtual List<string> GetNo(int qty = 1)
        {
            //通知单编码规则
            var item = ConfigService.GetConfig(new ProductionNoteNoConfig(), typeof(LawnFacProdNote));
            // Number generation needs a configured rule, otherwise it raises a validation error
            // before any number is issued.
            if (item == null || item.BacodeRule == null)
                throw new ValidationException("未找到生产通知单单号生成规则,请检查草坪生产通知单的配置项".L10N());

            // The rule's id and the requested count go to the number rule controller. With the
            // default qty of 1, the list holds whatever that controller generates for one number.
            List<string> result = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(item.BacodeRule.Id, qty).ToList();
            return result;
        }

        /// <summary>
        /// 草坪生产通知单-簇绒工场生产通知单-簇绒生产质检单获取通知单
        /// </summary>
        /// <param name="noteNo">单号</param>
        public virtual TuftingProdNote GetTuftingProdNote(string noteNo)
        {
            // An empty number is rejected before any query runs.
            if (noteNo.IsNullOrEmpty()) throw new ValidationException("通知单号为空".L10N());

            // Every process marked as tufting is eligible, so the note may belong to any of them.
            EntityList<Process> processes = (Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.Tufting).ToList());
            // Without a tufting process the note lookup could not match, so this raises a
            // validation error instead.
            if (!(processes.Count > 0)) throw new ValidationException("没有找到【工序名字标识】是【簇绒】的工序".L10N());
            List<double> processIds = processes.Select(p => p.Id).Distinct().ToList();

            // The ids are copied into a nullable list, which is the list used in the ProcessId
            // Contains filter.
            List<double?> processIdList = new List<double?>();
            foreach (var value in processIds)
            {
                processIdList.Add(value);
            }

            // The note must be a lawn workshop note with this exact number on one of the tufting
            // processes. View properties are eager-loaded for the caller.
            TuftingProdNote note = Query<TuftingProdNote>().Where(p => p.NoteType == ProdNoteType.LawnWorkShop && p.No == noteNo && processIdList.Contains(p.ProcessId))
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return note;
        }

        /// <summary>
        /// 构建需求量字典
        /// </summary>
        /// <param name="noteWos">生产通知单工单</param>
        /// <param name="workBoms">工单清单</param>
        private Dictionary<double, decimal> BuildRequireQtyDic(EntityList<ProductionWorkOrderDtl> noteWos, EntityList<WorkOrderBom> workBoms)
        {
            Dictionary<double, decimal> requireQtyDic = new Dictionary<double, decimal>();
            // Only positive work order ids are fetched. Details with other ids find no work order
            // below and add nothing.
            List<double> workOrderIdList = noteWos.Where(p => p.WorkOrderId > 0).Select(p => p.WorkOrderId).Distinct().ToList();
            // All needed work orders are loaded in one query to supply PlanQty for scaling.
            EntityList<WorkOrder> workOrderList = Query<WorkOrder>().Where(p => workOrderIdList.Contains(p.Id)).ToList();
            noteWos.ForEach(x =>
            {
                // These are the BOM lines of this detail's work order. Each one contributes its
                // item's share.
                var workBom = workBoms.Where(p => p.WorkOrderId == x.WorkOrderId);
                workBom.ForEach(y =>
                {
                    var workOrder = workOrderList.Where(p => p.Id == x.WorkOrderId).FirstOrDefault();
                    // A missing work order or a PlanQty of zero or less skips the line, which
                    // keeps the division below from failing or flipping sign.
                    if (workOrder != null && !(workOrder.PlanQty <= 0))
                    {
                        // The BOM requirement is scaled by the detail's area relative to the
                        // planned quantity. For example, RequireQty 50, Area 200 and PlanQty 1000
                        // give 10.
                        decimal requireQty = y.RequireQty * x.Area / workOrder.PlanQty;
                        // Requirements for the same item from different details or work orders are
                        // summed into one entry.
                        if (requireQtyDic.ContainsKey(y.ItemId))
                        {
                            requireQtyDic[y.ItemId] += requireQty;
                        }
                        else
                        {
                            requireQtyDic.Add(y.ItemId, requireQty);
                        }
                    }
                });
            });
            // The keys are item ids. Items whose lines were all skipped are absent rather than set
            // to zero.
            return requireQtyDic;
        }

        #endregion 草坪生产通知单

    }
}
