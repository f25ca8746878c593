/*
 * Handles the production-note side of the MES controller. It writes per-silo consumed totals from
 * a deduction message onto batch recipe details, and lists the production notes linked to a
 * scheduling's work order, filtered by process. It also fetches a note, or a glue model from the
 * note's volume segment, and builds the supermarket grass note view for a segment. The supermarket
 * lookup uses the note id carried on the segment, or else DtlNoValueGetSMGrassNoteId, which walks
 * from the segment to its production work order detail, then its work order, then the other work
 * order on the same sale order line, and finally that order's lawn link. Lookup failures surface
 * as ValidationException with localized messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EMS.Equipments;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages;
  using Newtonsoft.Json;
using CYVIVO.Rbac;
using CYVIVO.ESop;
using System.Transactions;
using System.Data;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using CYVIVO.LogData;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.Core.Lib.Extent;
using Newtonsoft.Json.Linq;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 生产通知单
    /// </summary>
    public partial class ProductionNoteController : DomainController
    {
        #region 生产线配料盘设备扣料接口


        /// <summary>
        /// 修改批生产记录表里的金播用量
        /// </summary>
        private void UpdateProductBatchRecipeDetail(DeductItemInfo info, List<ProductBatchRecipeDetail> recipeDetails, EntityList<ProductFeedRecord> feedRecords, List<ProductBatchRecipeDetail> newRecipeDetails)
        {
            // Nothing is written when either list is empty. feedRecords is only checked for
            // emptiness here.
            if (!recipeDetails.Any() || !feedRecords.Any()) return;
            // Each block below does four things for one silo: it selects that silo's details, sets
            // SumActualQty to the matching comTotal field of info, saves each row at once, and
            // appends the rows to newRecipeDetails so the caller holds the updated entities.
            var first = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo1);
            first.ForEach(t =>
            {
                t.SumActualQty = info.comTotal1;
                RF.Save(t);
            });
            // Where is deferred, so the filter runs again for Any and AddRange. It runs over the
            // same in-memory list, so it yields the same rows.
            if (first.Any()) newRecipeDetails.AddRange(first);

            var second = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo2);
            second.ForEach(t =>
            {
                t.SumActualQty = info.comTotal2;
                RF.Save(t);
            });
            if (second.Any()) newRecipeDetails.AddRange(second);

            var third = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo3);
            third.ForEach(t =>
            {
                t.SumActualQty = info.comTotal3;
                RF.Save(t);
            });
            if (third.Any()) newRecipeDetails.AddRange(third);

            var fourth = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo4);
            fourth.ForEach(t =>
            {
                t.SumActualQty = info.comTotal4;
                RF.Save(t);
            });
            if (fourth.Any()) newRecipeDetails.AddRange(fourth);

            // Only Silo1–4, Silo7 and Silo8 are mapped. Details with any other SiloCode keep their
            // SumActualQty and are not appended.
            var seventh = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo7);
            seventh.ForEach(t =>
            {
                t.SumActualQty = info.comTotal7;
                RF.Save(t);
            });
            if (seventh.Any()) newRecipeDetails.AddRange(seventh);

            var eight = recipeDetails.Where(p => p.SiloCode == SiloCode.Silo8);
            eight.ForEach(t =>
            {
                t.SumActualQty = info.comTotal8;
                RF.Save(t);
            });
            if (eight.Any()) newRecipeDetails.AddRange(eight);

        }


        /// <summary>
        /// Returns one page of production notes linked to the scheduling's work order, limited to
        /// notes whose process matches the scheduling's process. When the scheduling has no work
        /// order, the result is an empty list, not null.
        /// </summary>
        public virtual EntityList<ProductionNote> GetProductionNoteByOrder(PagingInfo pagingInfo, double schedulingId)
        {
            var scheduling = RF.GetById<SchedulingBase>(schedulingId, new EagerLoadOptions().LoadWithViewProperty());
            if (scheduling.WorkOrder == null)
                return new EntityList<ProductionNote>();

            ProcessNameEnum primaryName = scheduling.MesProcess.PrimaryName;
            List<double> productionNoteIds = new List<double>();
            // For inspection and binding processes, notes are linked through SilkWOProdNote by
            // WorkOrderId. Every other process uses LawnWOProdNote by LawnWorkOrderId. Both are
            // keyed on the scheduling's WorkOrderId.
            switch (primaryName)
            {
                case ProcessNameEnum.线上检验:
                case ProcessNameEnum.后工序线上检验:
                case ProcessNameEnum.丝车间线下检验_半成品:
                case ProcessNameEnum.机械绑带:
                case ProcessNameEnum.手工绑带:
                    productionNoteIds = Query<SilkWOProdNote>().Where(p => p.WorkOrderId == scheduling.WorkOrderId).ToList().Select(p => p.ProductionNoteId).ToList();
                    break;
                default:

                    productionNoteIds = Query<LawnWOProdNote>().Where(p => p.LawnWorkOrderId == scheduling.WorkOrderId).ToList().Select(p => p.ProductionNoteId).ToList();
                    break;
            }


            // Lawn-factory notes are dropped. A note's process matches if its PrimaryName equals
            // the scheduling's, or if its Code or Name contains the label of that enum value.
            var pnq = Query<ProductionNote>().Where(p => productionNoteIds.Contains(p.Id) && p.NoteType != ProdNoteType.LawnFactory)
                .LeftJoin<Tech.Processs.Process>((i, f) => i.ProcessId == f.Id)
                .Where<Tech.Processs.Process>((i, f) =>
                    f.PrimaryName == primaryName ||
                    f.Code.Contains(primaryName.ToLabel().ToFuzzyQuery()) ||
                    f.Name.Contains(primaryName.ToLabel().ToFuzzyQuery()));

            var include = new EagerLoadOptions();
            include.LoadWithViewProperty();

            // Paging is applied here, after the filters, so counts refer to matching notes only.
            var list = pnq.ToList(pagingInfo, include);

            // Product and order number come from the scheduling, not the note, so every returned
            // row gets the same three values.
            foreach (var productionNote in list)
            {
                productionNote.ProductCode = scheduling.WorkOrder.Product.Code;
                productionNote.ProductName = scheduling.WorkOrder.Product.Name;
                productionNote.WorkOrderNo = scheduling.OrderNo;
            }

            return list;
        }

        /// <summary>
        /// 根据生产通知单Id获取生产通知单
        /// </summary>
        public virtual ProductionNote GetProductionNoteById(double productionNoteId)
        {
            // Returns null when no note has that id.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(include => include.LoadWithViewProperty());
            return productionNote;
        }

        /// <summary>
        /// 根据生产通知单Id(基本是包装上段的生产通知单)获取牙胶型号
        /// </summary>
        public virtual string GetGlueModelByProNote(double productionNoteId)
        {
            // Only the first volume segment of the note is read.
            var productNoteVolume = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNoteId).FirstOrDefault(include => include.LoadWithViewProperty());
            if (productNoteVolume != null && productNoteVolume.ProductTypeView != null && productNoteVolume.ProductTypeView.Contains("-"))
            {
                // The glue model is the text after the last hyphen, e.g. "X-Y-Z" gives "Z". A type
                // with no hyphen, or a missing segment, gives null.
                var str = productNoteVolume.ProductTypeView.Split('-');
                return str[str.Length - 1];
            }
            else
            {
                return null;
            }
           
        }


        /// <summary>
        /// 根据卷号段Id获取对应超市草通知单
        /// </summary>
        /// <param name="productNoteVolumeId">卷号段Id</param>
        /// <returns></returns>
        public virtual SupermarketGrassNoteViewModel GetSupermarketGrassNote(double productNoteVolumeId)
        {
            // Every failed lookup in this method throws ValidationException rather than returning
            // null.
            SupermarketGrassNote supermarketGrassNote = null;

            //找到卷号段
            var pnv = Query<ProductNoteVolume>().Where(p => p.Id == productNoteVolumeId).FirstOrDefault(include => include.LoadWithViewProperty());
            if (pnv == null) throw new ValidationException("没有找到Id[{0}]的【卷号段】".L10nFormat(productNoteVolumeId));

            // Only segments of the supermarket grass volume type can be resolved.
            if (pnv.GrassVolumeType != GrassVolumeType.SuperMarket) throw new ValidationException("此卷号段不为【超市草】，无法跳转".L10N());


            LawnWOProdNote lwpr = null;
            //先查【超市草通知单Id】，不为空直接跳转
            var productionNoteId = pnv.SMGrassNoteIdView ?? DtlNoValueGetSMGrassNoteId(pnv, lwpr);
            //超市草
            if (lwpr == null)
            {
                lwpr = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault(include => include.LoadWithViewProperty());
                if (lwpr == null)
                    throw new ValidationException("超市草通知单未创建".L10N());
            }
            // The supermarket grass note is fetched with the production note's Id, so both records
            // share one identifier.
            supermarketGrassNote = Query<SupermarketGrassNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(include => include.LoadWithViewProperty());
            if (supermarketGrassNote == null)
                throw new ValidationException("没有找到【超市草通知单】".L10N());

            //找到此通知单工单的产品
            var pd = RF.GetById<Item>(lwpr.LawnWorkOrder.ProductId);
            if (pd == null)
                throw new ValidationException("工单[{0}]没有产品]".L10nFormat(lwpr.WorkOrderNoView));

            // The NG quantity key joins contract number and line with "/", e.g. contract "C1" line
            // "2" gives "C1/2". The finish quantity is keyed by work order number.
            var vm = new SupermarketGrassNoteViewModel
            {
                ProductionNoteId = productionNoteId,
                WorkOrderNo = lwpr.WorkOrderNoView,
                ProductCode = pd.Code,
                ProductName = pd.Name,
                Gauge = pd.Gauge,
                StitchRate = pd.StitchRate,
                SuperFinishQty = GetFinishQty(lwpr.WorkOrderNoView),
                SuperNgQty = GetNgQty(supermarketGrassNote.ContractNo + "/" + supermarketGrassNote.ContractLineNo)
            };

            //销售订单
            var list = new List<string>()
                {
                    supermarketGrassNote.ContractNo
                };
            // GetSaleOrderCustomers takes a list, so the single contract number is wrapped in one.
            var soCustomer = Resolve<SO.SaleOrders.SaleOrderController>().GetSaleOrderCustomers(list);//客户信息
            var socmodel = soCustomer.FirstOrDefault(p => p.SaleOrderNo == supermarketGrassNote.ContractNo);
            // CustShortName stays null when no customer row matches the contract number.
            vm.CustShortName = socmodel?.CustomerName;

            return vm;
        }

        /// <summary>
        /// 超市草通知单Id为空时，根据卷号段查询超市草通知单Id
        /// </summary>
        /// <param name="productNoteVolume"></param>
        /// <param name="lwpr"></param>
        /// <returns></returns>
        private double DtlNoValueGetSMGrassNoteId(ProductNoteVolume productNoteVolume, LawnWOProdNote lwpr)
        {
            // The search starts from the segment's production volume and needs exactly one work
            // order detail row. Zero rows or several rows both throw.
            var pwodl = Query<ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == productNoteVolume.ProductionVolumeId)
                   .ToList(include => include.LoadWithViewProperty());
            if (!(pwodl.Count > 0))
                throw new ValidationException("【卷号段】没有【工单信息】".L10N());
            if (!(pwodl.Count == 1))
                throw new ValidationException("【卷号段】有多个【工单信息】".L10N());

            var productionWorkOrder = pwodl.FirstOrDefault();
            if (productionWorkOrder == null)
                throw new ValidationException("【卷号段】没有【工单信息】".L10N());

            #region  此步骤代码解决 - BUG22583 - Redmine 【RedMine】 定单详情页面部分业务未带出

            var workOrderId = productionWorkOrder.WorkOrderId;
            var wo = RF.GetById<WorkOrder>(workOrderId);
            if (wo == null)
                throw new ValidationException("没有找到Id[{0}]的【工单】".L10nFormat(workOrderId));

            // The sale order number and line identify the related work order, so both must be
            // non-empty before querying.
            var saleOrderNo = wo.SaleOrderNo;
            var saleOrderLineNo = wo.SaleOrderLineNo;

            if (saleOrderNo.IsNullOrEmpty())
                throw new ValidationException("工单[{0}]的【销售订单号】为空，无法找到超市草通知单".L10nFormat(workOrderId));
            if (saleOrderLineNo.IsNullOrEmpty())
                throw new ValidationException("工单[{0}]的【销售订单行号】为空，无法找到超市草通知单".L10nFormat(workOrderId));

            // The target is the other work order on the same sale order line. The segment's own
            // work order is excluded by Id, and exactly one other must exist.
            var workOrders = Query<WorkOrder>()
                .Where(p => p.SaleOrderNo == saleOrderNo && p.SaleOrderLineNo == saleOrderLineNo && p.Id != wo.Id)
                .ToList();

            if (!(workOrders.Count > 0))
                throw new ValidationException("超市草通知单未创建".L10N());
            if (!(workOrders.Count == 1))
                throw new ValidationException("工单有多个[{0}],无法找到超市草通知单]".L10nFormat(workOrders.Select(p => p.No).ToList().Join(",")));

            WorkOrder workOrder = workOrders.FirstOrDefault();
         
            if (workOrder == null)
                throw new ValidationException("超市草通知单未创建".L10N());

            #endregion  此步骤代码解决 - BUG22583 - Redmine 【RedMine】 定单详情页面部分业务未带出

            //超市草
            var includeLawn = new EagerLoadOptions().LoadWith(LawnWOProdNote.LawnWorkOrderProperty)
                .LoadWithViewProperty();
            // The lawn link of that work order supplies the production note id returned to the
            // caller. Without a link, "not created" is thrown.
            lwpr = Query<LawnWOProdNote>().Where(p => p.LawnWorkOrderId == workOrder.Id).FirstOrDefault(includeLawn);
            if (lwpr == null)
                throw new ValidationException("超市草通知单未创建".L10N());
            return lwpr.ProductionNoteId;
        }
        #endregion

    }
}
