/*
 * Audits a silk production note and moves it from PendingReview to ToBeAudit, all inside one MES
 * transaction that is completed only after every check passes. The note is loaded with its
 * process, then checked for required fields that depend on the process. Its work order and product
 * are then resolved, and recipes, crafts, spin plates, mesh tooling and buckle-water standards are
 * validated. Missing craft-card items for the product are added, and the processing flag is
 * written into both BackItemFlag and the remark. ComputeIngotLen loads the note the same way and
 * hands it to ComputeIngotLength, which the audit also calls for notes tied to a contract.
 */
using Common;

using CYVIVO.Core;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.MES.StandardCraftCards.Enum;
using CYVIVO.WMS.INV;
using System;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Enums;
using CYVIVO.Data;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <remarks/>
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// Each failed rule throws ValidationException, so the final state update and Complete are
        /// reached only when every check below succeeds.
        /// </summary>
        public virtual void AuditSilkProductionNote(double id)
        {
            // Process is loaded eagerly because nearly every rule below branches on
            // Process.PrimaryName.
            var first = new EagerLoadOptions();
            first.LoadWith(ProductionNote.ProcessProperty);
            first.LoadWithViewProperty();

            using SingleTransactionScope transaction = DbAccesserFactory.TransactionScope(DBName.MES);

            // Runs inside the transaction before the note is read, so the row is written before
            // any validation. When no row has this id, nothing is updated and the null check below
            // throws.
            DB.Update<ProductionNote>().Where(p => p.Id == id).Set(p => p.UpdateDate, DateTime.Now).Execute();

            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(first);
            if (productionNote == null)
            {
                throw new ValidationException("没有找到Id为[{0}]的生产通知单。".L10nFormat(id));
            }
            // Only a note in PendingReview can be audited. Any other state, including one already
            // audited, is rejected.
            if (productionNote.State != ProdNoteState.PendingReview)
            {
                throw new ValidationException("生产通知单[{0}]是[{1}]状态，不是[{2}]状态。"
                    .L10nFormat(productionNote.No
                    , productionNote.State.ToLabel()
                    , ProdNoteState.PendingReview.ToLabel()));
            }
            if (productionNote.MachineId == null)
            {
                //机台号为必填项
                throw new ValidationException(
                    "生产通知单[{0}]审核不通过：机台号必填，不能为空。".L10nFormat(productionNote.No));
            }

            if (productionNote.Process == null)
            {
                throw new ValidationException(
                    "生产通知单[{0}]审核不通过：工序必填，不能为空。".L10nFormat(productionNote.No));
            }
            // For BLK, both InnerDiameter and Counterweight must be non-empty. A missing value in
            // either one fails.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.BLK &&
                (productionNote.InnerDiameter.IsNullOrEmpty() ||
                productionNote.Counterweight.IsNullOrEmpty()))
            {
                throw new ValidationException(
                    "生产通知单[{0}]审核不通过：【曲丝】页签，【喷管内径】和【配重】必填，不能为空。".L10nFormat(productionNote.No));
            }
            // A second BLK rule: ReverseTension and IsInvert must both be set, so null fails but
            // any value, including false, passes.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.BLK &&
                (productionNote.ReverseTension == null ||
                productionNote.IsInvert == null))
            {
                throw new ValidationException(
                    "生产通知单[{0}]审核不通过：【曲丝】页签，【反向张力块】和【是否倒置】必填，不能为空。".L10nFormat(productionNote.No));
            }
            if (productionNote.Process.PrimaryName == ProcessNameEnum.KDKHRH)
            {
                if (productionNote.HeatTreat1.IsNullOrEmpty())
                {
                    throw new ValidationException(
                        "生产通知单[{0}]审核不通过：【KDK热处理】页签，【一次热处理℃】必填，不能为空。"
                        .L10nFormat(productionNote.No));
                }
                // For KDKHRH, HeatTime1 must be present and positive. For example, 0 or -5 fails,
                // while 30 passes.
                if (productionNote.HeatTime1 == null || productionNote.HeatTime1.Value <= 0)
                {
                    throw new ValidationException(
                        "生产通知单[{0}]审核不通过：【KDK热处理】页签，【一次热处理时长（分钟）】必填，且要大于零。"
                        .L10nFormat(productionNote.No));
                }
            }

            //找到单据对应的工单
            var flowCard = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The link row maps a production note to its work order. If several rows match, only
            // the first is used.
            if (flowCard == null)
            {
                //没有工单与单据的对应关系的时候要提示
                throw new ValidationException("没有找到生产通知单[{0}]与工单的对应关系".L10nFormat(productionNote.No));
            }
            var workOrderId = flowCard.WorkOrderId;
            var workOrder = Query<SilkWorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (workOrder == null)
            {
                throw new ValidationException("生产通知单[{0}]没有关联工单".L10nFormat(productionNote.No));
            }
            // The product comes from the work order's ProductId. Its SpecificationModel and
            // ExternalCode drive the mesh and flag rules below.
            var product = RF.GetById<Item>(workOrder.ProductId);
            if (product == null)
            {
                throw new ValidationException("工单[{0}]没有关联产品".L10nFormat(workOrder.No));
            }

            //审核判断工序信息
            //审核校验工序、产品、数量信息必填
            var mesService = AppRuntime.Service;
            // Separator that is stripped from both ends when the remark is rebuilt at the end.
            char[] cuts = { ',' };

            //获取工单关联的需求信息
            ProductionNoteData productionNoteData = null;
            // A non-positive WorkOrderId skips the demand lookup, so productionNoteData stays
            // null.
            if (flowCard.WorkOrderId > 0)
            {
                productionNoteData = GetProductionNoteDatas(flowCard.WorkOrderId);
            }
            // contractNo is null when there is no demand data, and that counts as empty. Ingot
            // length is then computed only for BQSXS, or when the note is neither a sample nor a
            // sale-out-grass note and has a contract number. For example, a non-BQSXS sample note
            // is skipped.
            string contractNo = productionNoteData?.ContractNo;
            //如果工单关联的需求为备货需求，则不进行判断
            if ((productionNote.IsSampleOrderNew == YesNo.Yes ||
                productionNote.IsSaleOutGrass == YesNo.Yes || contractNo.IsNullOrEmpty()) && productionNote.Process.PrimaryName != ProcessNameEnum.BQSXS)
            {
            }
            else
            {
                //锭子长度计算
                ComputeIngotLength(productionNote);
            }

            //审核配方信息
            if (productionNote.Process.PrimaryName != ProcessNameEnum.CJ
                && productionNote.Process.PrimaryName != ProcessNameEnum.BLK
                && productionNote.Process.PrimaryName != ProcessNameEnum.KDK
                && productionNote.Process.PrimaryName != ProcessNameEnum.LWCJ
                && productionNote.Process.PrimaryName != ProcessNameEnum.BGGUN
                && productionNote.Process.PrimaryName != ProcessNameEnum.BQVP
                && productionNote.Process.PrimaryName != ProcessNameEnum.JN
                || productionNote.Process.PrimaryName == ProcessNameEnum.XCWXBWSTHX
                )
            {
                // This branch covers processes outside the excluded list. Because && binds tighter
                // than ||, XCWXBWSTHX always enters it. Sample notes may have no recipes.
                var productBatchRecipes = mesService.Resolve<ProductionNoteController>().GetProductBatchRecipes(productionNote.Id);
                if (productBatchRecipes.Count <= 0 && productionNote.IsSampleOrderNew != YesNo.Yes)
                {
                    throw new ValidationException("批次配方数据不能为空。".L10N());
                }
            }

            //审核生产工艺
            var productBatchcrafts = mesService.Resolve<ProductionNoteController>().GetProductBatchCrafts(productionNote.Id);

            //审核喷丝板
            if ((productionNote.Process.PrimaryName == ProcessNameEnum.CJ ||
                productionNote.Process.PrimaryName == ProcessNameEnum.BLK) &&
                productionNote.IsMesh == YesNo.No)
            {
                // The note is reloaded with its spin plate list, which the first load did not
                // include. This applies only to CJ or BLK notes that are not mesh.
                var productionNoteWithSp = Query<ProductionNote>()
                    .Where(p => p.Id == productionNote.Id)
                    .FirstOrDefault(new EagerLoadOptions().LoadWith(ProductionNote.ProductSpinPlateListProperty).LoadWithViewProperty());
                // A missing reload always fails. An empty spin plate list fails unless the note is
                // a sample.
                if (productionNoteWithSp == null || (productionNoteWithSp.ProductSpinPlateList.Count <= 0 && productionNote.IsSampleOrderNew != YesNo.Yes))
                {
                    throw new ValidationException("喷丝板信息数据不能为空。".L10N());
                }
                if (productBatchcrafts.Count <= 0 && productionNote.IsSampleOrderNew != YesNo.Yes)
                {
                    throw new ValidationException("工艺参数数据不能为空。".L10N());
                }
            }

            //审核网单
            if (productionNote.IsMesh == YesNo.Yes && productionNote.IsSampleOrderNew != YesNo.Yes)
            {
                // Mesh notes that are not samples must carry tooling codes on every spin plate
                // row.
                var productPnnioNoteWithSp = Query<ProductionNote>().Where(p => p.Id == productionNote.Id)
                    .FirstOrDefault(new EagerLoadOptions()
                    .LoadWith(ProductionNote.ProductSpinPlateListProperty).LoadWithViewProperty());
                foreach (var item in productPnnioNoteWithSp.ProductSpinPlateList)
                {
                    // A cut tool code is required on every row. Null or a non-positive id fails.
                    if (item.CutToolFixEncodeId == null || item.CutToolFixEncodeId.Value <= 0)
                    {
                        throw new ValidationException("【刀具编码】不能为空".L10N());
                    }
                    // A roller code is required too, except when the product's SpecificationModel
                    // contains any of the listed substrings. For example, "YFIII-40" is exempt.
                    if (item.RollerFixEncodeId == null || item.RollerFixEncodeId.Value <= 0)
                    {
                        //Fanturf、Conniepro、FⅢ、YFIII 产品不校验针辊编码
                        if (!product.SpecificationModel.IsNullOrEmpty()
                            && (
                            product.SpecificationModel.Contains("Fanturf") ||
                            product.SpecificationModel.Contains("Conniepro") ||
                            product.SpecificationModel.Contains("FⅢ") ||
                            product.SpecificationModel.Contains("YFIII")
                            )
                            )
                        { }
                        else
                        {
                            throw new ValidationException("【针辊编码】不能为空".L10N());
                        }
                    }
                }
                var productBatchRecipes = mesService.Resolve<ProductionNoteController>().GetProductBatchRecipes(productionNote.Id);
                if (productBatchRecipes.Count <= 0 && productionNote.IsSampleOrderNew != YesNo.Yes)
                {
                    throw new ValidationException("批次配方数据不能为空。".L10N());
                }
                // Unlike the recipe check above, this crafts check has no sample exemption.
                if (!(productBatchcrafts.Count > 0))
                {
                    throw new ValidationException("工艺参数数据不能为空。".L10N());
                }
            }

            // When view audit is required, a buckle-water standard must exist. For BLK it is
            // checked only when IsSprayWater is set, and for every other process it is always
            // checked. A BLK note without spray water keeps flag true and passes.
            if (productionNote.NeedProcsAuditView == YesNo.Yes)
            {
                var flag = true;
                if (productionNote.PrimaryName == ProcessNameEnum.BLK)
                {
                    //曲丝工序 且为喷水 继续（校验扣水）
                    if (productionNote.IsSprayWater)
                    {
                        flag = ValidateBuckleWaterQty(productionNote, flowCard);
                    }
                }
                else
                {
                    flag = ValidateBuckleWaterQty(productionNote, flowCard);
                }
                if (!flag)
                {
                    throw new ValidationException("扣水标准不存在，不能提交，请联系工艺维护扣水标准。".L10N());
                }
            }

            if (productBatchcrafts.Any())
            {
                if (flowCard != null)
                {
                    // Collects the distinct, positive standard craft card ids referenced by the
                    // batch crafts.
                    var craftCardIds = productBatchcrafts.Where(p => p.StCraftCardId > 0).Select(p => p.StCraftCardId.Value).Distinct().ToList();
                    // Only current, audited cards are considered. History versions and unaudited
                    // cards are ignored.
                    var standardCraftCards = Query<StandardCraftCard>().Where(p => craftCardIds.Contains(p.Id) && p.IsHistoryVer == false && p.State == CraftCardState.Audited)
                         .ToList();
                    var craftItems = new EntityList<CraftCardItem>();
                    foreach (var standardCraftCard in standardCraftCards)
                    {
                        // Each card that has no item for the work order's product gets one new
                        // CraftCardItem linking that product to the card. Cards that already have
                        // the item are left alone.
                        var craftItem = standardCraftCard.CardItemList.FirstOrDefault(t => t.ItemId == workOrder.ProductId);
                        if (craftItem == null)
                        {
                            craftItems.Add(new CraftCardItem
                            {
                                ItemId = workOrder.ProductId,
                                CraftCardId = standardCraftCard.Id
                            });
                        }
                    }
                    // All new items are saved in one call within the same transaction, so they are
                    // kept only if the audit completes.
                    RepositoryFactory.Save(craftItems);
                }
            }

            //有扣率时标记为加工品
            string operationFlag = productionNote.BackItemFlag;
            // The flag starts from the note's existing BackItemFlag. CJ and BLK qualify for the HL
            // check.
            var isPrevent = productionNote.Process.PrimaryName == ProcessNameEnum.CJ || productionNote.Process.PrimaryName == ProcessNameEnum.BLK;
            // BQSXS also qualifies, but only when the product's ExternalCode is "S000001".
            var isValidBLK = productionNote.Process.PrimaryName == ProcessNameEnum.BQSXS && product.ExternalCode == "S000001";
            if ((isPrevent || isValidBLK))
            {
                // If any qualifying spin plate row has a positive BackItemRate, the flag becomes
                // "HL". Otherwise the existing flag is kept.
                var productSpinPlateList = Query<ProductSpinPlate>().Where(p => p.ProductionNoteId == productionNote.Id).ToList();
                //只要有扣率，就标记为加工品
                if (productSpinPlateList.Count > 0 && productSpinPlateList.Any(p => p.BackItemRate > 0))
                {
                    operationFlag = "HL";
                }
            }

            // The remark is built by trimming commas from it, appending the flag, and trimming
            // again. For example, "A," with "HL" gives "A,HL". A null remark with "HL" gives
            // ",HL", which trims to "HL". If both are null the result is "".
            var properties = $"{productionNote.Remark?.Trim(cuts)},{operationFlag}".Trim(cuts);
            // The state change and the flag are written in one update. The note's other fields are
            // left as they are.
            DB.Update<ProductionNote>()
                .Set(p => p.State, ProdNoteState.ToBeAudit)
                .Set(p => p.BackItemFlag, operationFlag)
                .Set(p => p.Remark, properties)
                .Where(p => p.Id == id).Execute();

            // Marks the transaction to commit. Any exception thrown above skips this call.
            transaction.Complete();
        }

        /// <summary>
        /// 锭子长度计算
        /// </summary>
        /// <param name="id"></param>
        public virtual ProductionNote ComputeIngotLen(double id)
        {
            // Uses the same eager-load shape as the audit, so ComputeIngotLength receives a note
            // with its process loaded.
            var first = new EagerLoadOptions();
            first.LoadWith(ProductionNote.ProcessProperty);
            first.LoadWithViewProperty();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(first);
            // The loaded note, which is null when the id has no match, is passed straight to
            // ComputeIngotLength, and its result is returned. No transaction is opened here.
            return ComputeIngotLength(productionNote);
        }
        
    }
}
