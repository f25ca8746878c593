/*
 * Runs the repair-collection step of work-in-process tracking and manages UnionBarcode records,
 * which tie an original barcode to a work order. During collection, each scanned barcode only has
 * to be non-blank, and it takes its type from the step at the same index. When a process finishes,
 * the base handling runs and then the process's product version is saved. A repair request loads
 * the work order, checks the plan-quantity cap and validates every original barcode against
 * preloaded lists. It then marks the records Associated, saves them with their barcodes and the
 * work order, and publishes a print message inside MES transaction scopes. Most counts and lookups
 * here only see records in the Associated state.
 */
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Barcodes;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Runtime;
using CYVIVO.MES.WorkOrders.Reworks;
using CYVIVO.ObjectModel;
using System;
using System.Data;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using CYVIVO.EventMessages.MES.Barcodes;
using Barcode = CYVIVO.Barcodes.Barcode;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.WIP.RepairCollections
{
    public partial class RepairCollectionController : WipController
    {
        /// <summary>
        /// Builds one CollectBarcode per scanned code, taking its type from steps[i]. The two
        /// arrays are matched by position, so steps must have at least as many entries as barcodes.
        /// Example: barcodes ["A1", " "] add A1, then throw on index 1 with steps[1]'s barcode type
        /// in the message.
        /// </summary>
        protected override IList<CollectBarcode> ValidateCollectStep(string[] barcodes, ProcessCollectStep[] steps, CollectBarcode collectBarcode,
            bool noValidateStep)
        {
            var barcodeList = new List<CollectBarcode>();
            for (int i = 0; i < barcodes.Length; i++)
            {
                // Blank or whitespace-only entries are rejected. The first blank one stops the
                // whole batch, so no partial list is returned.
                if (barcodes[i].IsNullOrWhiteSpace())
                    throw new ValidationException("条码类型：{0} 的条码不允许为空".L10nFormat(steps[i].BarcodeType.EnumToLabel()));
                barcodeList.Add(new CollectBarcode { Code = barcodes[i], Type = steps[i].BarcodeType });
            }
            return barcodeList;
        }


        /// <summary>
        /// The base finish handling runs first. The repair follow-ups then run in a fixed order:
        /// key items, then the product version, then union barcodes, which are given the product's
        /// work order id.
        /// </summary>
        protected override void OnWipProductProcessFinished(Products.WipProductProcess wipProductProcess, Runtime.product product,
            IList<CollectBarcode> barcodes, CollectData collectData, Workcell workcell)
        {
            base.OnWipProductProcessFinished(wipProductProcess, product, barcodes, collectData, workcell);

            OnWipProductProcessKeyItemsUnbound(collectData);

            OnWipProductVersionSet(wipProductProcess, collectData);

            OnWipUnionBarcodeSet(collectData, product.WorkOrderId);
        }


        private void OnWipProductProcessKeyItemsUnbound(CollectData collectData)
        {

        }

        /// <summary>
        /// Only a process that carries a Version persists anything here. A null Version leaves the
        /// method without a save.
        /// </summary>
        private void OnWipProductVersionSet(Products.WipProductProcess wipProductProcess, CollectData collectData)
        {
            var productVersion = wipProductProcess.Version;
            if (productVersion != null)
                RepositoryFactory.Save(productVersion);
        }

        /// <summary>
        ///    已替换条码 - (采集过程支持条码替换时)
        /// </summary>
        /// <param name="collectData"></param>
        /// <param name="workOrderId"></param>
        private void OnWipUnionBarcodeSet(CollectData collectData, double workOrderId)
        {

        }


        /// <summary>
        /// 关键件解绑
        /// </summary>
        /// <param name="wipKeyItemIds"></param>
        /// <returns></returns>
        public virtual void UnboundKeyItems(List<double> wipKeyItemIds)
        {
            // Loads the key items in one call through WipProductVersionController, sets IsUnbound
            // on each, and saves them as a single batch. An empty id list skips the save.
            var wipKeyItems = AppRuntime.Service.Resolve<WipProductVersionController>().GetWipKeyItems(wipKeyItemIds);
            if (wipKeyItemIds.IsNotNull() && wipKeyItemIds.Count > 0)
            {
                foreach (var item in wipKeyItems)
                {
                    item.IsUnbound = true;
                }
                RepositoryFactory.Save(wipKeyItems);
            }
        }

        /// <summary>
        ///  关键件解绑
        /// </summary>
        /// <param name="wipKeyItemId"></param>
        /// <returns></returns>
        public virtual void UnboundKeyItem(double wipKeyItemId)
        {
            // Works on a single key item. An id that matches no record does nothing and raises no
            // error.
            var item = RF.GetById<WipProductProcessKeyItem>(wipKeyItemId);
            if (item.IsNotNull())
            {
                item.IsUnbound = true;
                RepositoryFactory.Save(item);
            }

        }


        /// <summary>
        /// 获取关键件配置
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<KeyItemUnboundConfig> GetKeyItemUnboundConfigs(string originalBarcode)
        {
            // Returns null, not an empty list, when the original barcode has no Associated
            // UnionBarcode, so callers must handle null. When a match exists, the result holds
            // only configs for that record's work order that have IsUnbound set.
            EntityList<KeyItemUnboundConfig> configList = null;

            var unionBarcode = this.Query<UnionBarcode>().Where(x => x.OriginalBarcode == originalBarcode && x.CodeState == CodeState.Associated).FirstOrDefault();
            if (unionBarcode != null)
                configList = this.Query<KeyItemUnboundConfig>().Where(p => p.WorkOrderId == unionBarcode.WorkOrderId && p.IsUnbound).ToList();

            return configList;
        }


        /// <summary>
        ///   获取条码关联 --- 当originalBarcode 不为空时，按OriginalBarcode过滤
        /// </summary>
        /// <returns></returns>
        public virtual UnionBarcode GetUnionBarcode(double workOrderId, WorkOrderType type, string originalBarcode, string RepairCollectionBarcode)
        {
            // Matches on the work order id and on the linked work order's Type. It returns the
            // first matching record, or null when nothing matches.
            var query = this.Query<UnionBarcode>().Where(x => x.WorkOrderId == workOrderId && x.WorkOrder.Type == type);
            if (originalBarcode.IsNotEmpty())
                query.Where(x => x.OriginalBarcode == originalBarcode);


            return query.FirstOrDefault();
        }

        /// <summary>
        ///   存在关联
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual bool ExistUnionBarcode(double workOrderId, WorkOrderType type, string originalBarcode, string RepairCollectionBarcode)
        {
            // True exactly when GetUnionBarcode finds a record for the same arguments.
            var unionBarcode = GetUnionBarcode(workOrderId, type, originalBarcode, RepairCollectionBarcode);
            if (unionBarcode.IsNull()) return false;

            return true;
        }


        /// <summary>
        ///    校验原始条码进站是否申请过条码置换
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="type"></param>
        /// <param name="originalBarcode"></param>
        /// <returns></returns>
        public virtual bool CheckOriginalBarcodeHavePermuted(double workOrderId, WorkOrderType type, string originalBarcode)
        {
            // Uses the same lookup as ExistUnionBarcode with no replacement barcode. Any record
            // found counts as the original barcode having been permuted.
            var unionBarcode = GetUnionBarcode(workOrderId, type, originalBarcode, null);
            if (unionBarcode.IsNull()) return false;

            return true;
        }


        /// <summary>
        ///   校验当前工单是否存在维修采集申请
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <returns></returns>
        public virtual bool CheckUnionBarcodeExist(string workOrderNo)
        {
            // An empty work order number fails before any query runs.
            if (workOrderNo.IsNullOrEmpty()) throw new ValidationException("参数工单号不能为空!".L10N());

            bool result = true;

            // Any UnionBarcode linked to a work order with this exact number counts, whatever its
            // CodeState. This differs from the count and lookup methods below, which only see
            // Associated records.
            var result1 = this.Query<UnionBarcode>().Where(p => p.WorkOrder.No == workOrderNo);
            if (result1.Count() > 0)
                result = true;
            else
                result = false;

            return result;
        }


        /// <summary>
        ///   维修采集申请
        /// </summary>
        /// <param name="workOrderId"></param>
        public virtual void UnionBarcode(double workOrderId, EntityList<KeyItemUnboundConfig> configs, EntityList<UnionBarcode> unionBarcodes)
        {
            // The work order must exist before the transaction opens. Union barcodes are saved
            // before configs in one MES scope. ts.Complete is reached only when both steps return
            // without throwing.
            var workOrder = this.GetById<WorkOrder>(workOrderId);
            if (workOrder == null)
            {
                throw new EntityNotFoundException(typeof(WorkOrder), workOrderId);
            }
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                UnionBarcode(workOrder, unionBarcodes);

                SaveKeyItemUnboundConfig(configs);

                ts.Complete();
            }
        }

        private void SaveKeyItemUnboundConfig(EntityList<KeyItemUnboundConfig> configs)
        {
            // An empty config list returns early, so a request with only union barcodes does not
            // issue an empty save.
            if (!configs.Any())
            {
                return;
            }
            RepositoryFactory.Save(configs);
        }


        /// <summary>
        ///    维修采集申请
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="unionBarcodes"></param>
        private void UnionBarcode(WorkOrder workOrder, EntityList<UnionBarcode> unionBarcodes)
        {
            // An empty batch returns before the count, barcode and runtime queries run.
            if (!unionBarcodes.Any())
            {
                return;
            }
            //一个工单 维修采集得数量不能大于工单得计划数量
            var count = AppRuntime.Service.Resolve<RepairCollectionController>().GetUnionBarcodeCount(workOrder.Id);
            if (workOrder.PlanQty < count + unionBarcodes.Count)
            {
                throw new ValidationException("已超过工单计划数量：{0}".L10nFormat(workOrder.PlanQty));
            }

            // Duplicate original barcodes are collapsed before the bulk lookups. Barcode entities
            // and existing associations are then each fetched in one call, so the loop below only
            // searches in-memory lists.
            var barcodeList = unionBarcodes.Select(x => x.OriginalBarcode).Distinct().ToList();
            var barcodesOriginal = AppRuntime.Service.Resolve<BarcodeController>().GetBarcodesBySns(barcodeList);
            var unionBarcodesOfExists = AppRuntime.Service.Resolve<RepairCollectionController>().GetUnionBarcodesBySnList(barcodeList);
            var productsDictionary = RuntimeController.FindProduct(barcodeList, BarcodeType.PCBA);
            var wipProductVersions = AppRuntime.Service.Resolve<RepairCollectionController>().GetCurrentWipProductVersionsBySnList(barcodeList);
            var wipProcList = unionBarcodes.Select(p => new { p, sn = p.OriginalBarcode })
                .Where(b => !productsDictionary.ContainsKey(b.sn)).Select(b => b.sn).ToList();
            var wipProductVersionsExist = AppRuntime.Service.Resolve<RepairCollectionController>().GetWipProductVersionsBySnList(wipProcList);

            // Every barcode is validated before the saves. If any validation throws, the saves are
            // never reached in this call and ts.Complete is not called.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                EntityList<Barcode> barcodesNew = new EntityList<Barcode>();
                foreach (var p in unionBarcodes)
                {
                    //条码验证
                    var barcode = ValidationUnionBarcode(barcodesOriginal, unionBarcodesOfExists, p);

                    var workOrderNew = barcode.WorkOrder;

                    // Associated is the state that GetUnionBarcodeCount, IsBarcodeReplace and
                    // GetUnionBarcodesBySnList filter on. Once saved, these records count toward
                    // the cap on the next request and block the same original barcode from being
                    // associated again.
                    p.CodeState = CodeState.Associated;

                    // The validated Barcode entity is collected here, so the same list is both
                    // saved and sent in the print message.
                    barcodesNew.Add(barcode);
                }
                // Save order is union records, then barcodes, then the work order, and the print
                // event comes after all three.
                RepositoryFactory.Save(unionBarcodes);
                RepositoryFactory.Save(barcodesNew);


                RepositoryFactory.Save(workOrder);

                //打印已替换条码
                var barcodeInfo = new PrintBarcodeInfo
                {
                    MsgType = "4",
                    WorkOrderNo = workOrder.No
                };
                // The print message lists every barcode that passed validation in this batch, in
                // input order.
                barcodeInfo.BarcodeList.AddRange(barcodesNew);

                // Publishing happens inside the scope, before ts.Complete is called.
                AppRuntime.EventBus.Publish(barcodeInfo);
                ts.Complete();
            }
        }

        private void ReMoveProduct(Dictionary<string, product> productsDictionary, EntityList<WipProductVersion> wipProductVersions, Barcode barcode)
        {
            if (productsDictionary.ContainsKey(barcode.Sn))
            {
                var product = productsDictionary[barcode.Sn];
                RuntimeController.RemoveProduct(product);
                var version = wipProductVersions.FirstOrDefault(x => x.Sn == barcode.Sn);
                if (version.IsNotNull())
                {
                    version.IsFinish = true;
                    version.NextProcess = null;
                    RepositoryFactory.Save(version);

                    DB.Update<WipProduct>()
                       .Set(x => x.State, WipProductState.Finish)
                       .Where(x => x.Id == version.ProductId);
                }
            }
        }


        /// <summary>
        ///   条码验证
        /// </summary>
        /// <param name="barcodesOrignal"></param>
        /// <param name="unionBarcodesOfExists"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static Barcode ValidationUnionBarcode(EntityList<Barcode> barcodesOrignal, EntityList<UnionBarcode> unionBarcodesOfExists, UnionBarcode p)
        {
            // Checks run in a fixed order: the barcode exists, it is not scrapped, it is not
            // pending, and no Associated record already uses it as an original. The first failure
            // throws with the serial number. Example: a scrapped barcode that is also pending
            // reports only the scrapped error.
            var sn = p.OriginalBarcode;
            var barcode = barcodesOrignal.FirstOrDefault(x => x.Sn == sn);
            if (barcode == null)
            {
                throw new ValidationException("未找到条码：{0}!".L10nFormat(sn));
            }

            if (barcode.IsScraped)
            {
                throw new ValidationException("条码{0}已报废!".L10nFormat(sn));
            }

            if (barcode.IsPending)
            {
                throw new ValidationException("条码{0}已挂起!".L10nFormat(sn));
            }

            if (unionBarcodesOfExists.Any(x => x.OriginalBarcode == sn))
            {
                throw new ValidationException("条码：{0}已被替换，无法重复关联!".L10nFormat(sn));
            }

            return barcode;
        }

        /// <summary>
        ///   获取已维修采集得数量
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual int GetUnionBarcodeCount(double workOrderId)
        {
            // Only Associated records are counted. This count is the base of the plan-quantity cap
            // in UnionBarcode.
            return this.Query<UnionBarcode>().Where(p => p.WorkOrderId == workOrderId && p.CodeState == CodeState.Associated).Count();
        }

        /// <summary>
        ///    根据工单号获取条码关联列表
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual EntityList<UnionBarcode> GetUnionBarcodes(string no)
        {
            var query = this.Query<UnionBarcode>();

            if (!no.IsNullOrWhiteSpace())
                query.Where(p => p.WorkOrder.No.Contains(no) && p.CodeState == CodeState.Associated);

            return query.ToList();
        }

        /// <summary>
        ///    根据条码获取条码关联列表
        /// </summary>
        /// <param name="barcodes"></param>
        /// <returns></returns>
        public virtual EntityList<UnionBarcode> GetUnionBarcodesBySnList(List<string> barcodes)
        {
            // The lookup runs through SplitContains over the given barcode list, and only
            // Associated records match.
            return barcodes.SplitContains(tempBarcodes => this.Query<UnionBarcode>().Where(p => tempBarcodes.Contains(p.OriginalBarcode) && p.CodeState == CodeState.Associated).ToList());
        }


        /// <summary>
        /// 条码是否被替换
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public virtual bool IsBarcodeReplace(string barcode)
        {
            // True if at least one Associated record has this original barcode. An exact match is
            // required, not a substring.
            return this.Query<UnionBarcode>().Where(p => p.OriginalBarcode == barcode && p.CodeState == CodeState.Associated).Count() > 0;
        }

        /// <summary>
        /// 查询条码替换视图
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList GetUnionBarcodeViews(UnionBarcodeViewCriteria criteria)
        {

            var query = DB.Query<UnionBarcodeView>();

            if (!criteria.WorkOrderNo.IsNullOrEmpty())
            {
                query.Where(p => p.WorkOrderNo.Contains(criteria.WorkOrderNo));
            }
            if (!criteria.InspetNo.IsNullOrEmpty())
            {
                query.Where(p => p.InspetNo.Contains(criteria.InspetNo));
            }
            if (!criteria.Barcode.IsNullOrEmpty())
            {
                query.Where(p => p.Barcode.Contains(criteria.Barcode));
            }


            // The total count is the full match count across all pages, not the rows on this page.
            var totalCount = query.Distinct().Count();
            // The page comes from the same Distinct query used for the total, with view properties
            // eager-loaded for the page.
            var result = query.Distinct().ToList(criteria.PagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            // The full match count is attached to the page list, so paging can show the total
            // while holding only one page of rows.
            result.SetTotalCount(totalCount);
            return result;
        }

        /// <summary>
        /// 返回工单是否允许旧条码替换
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <returns></returns>
        public virtual bool GetRepairCollectionIsUseOld(string workOrderNo)
        {
            // Reads UseOldSn from the first work order whose number matches exactly.
            // FirstOrDefault<bool> yields false when no work order matches, which reads the same
            // as the flag being off.
            return this.Query<WorkOrder>().Where(p => p.No == workOrderNo).Select(p => p.UseOldSn).FirstOrDefault<bool>();
        }

        /// <summary>
        /// 获取工单关键件配置
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<KeyItemUnboundConfig> GetTaskKeyItemUnboundConfigs(double workOrderId)
        {
            // Returns every config for the work order whatever its IsUnbound value.
            // GetKeyItemUnboundConfigs, by contrast, keeps only configs with IsUnbound set.
            return this.Query<KeyItemUnboundConfig>().Where(p => p.WorkOrderId == workOrderId).ToList();
        }

    }

    /// <summary>
    /// 当前维修采集操作信息
    /// </summary>
    public enum RepairCollectionOperate
    {
        /// <summary>
        /// The values are implicit and follow declaration order: Permute 0, Unbound 1, Binding 2,
        /// Repair 3. Reordering or inserting members changes the stored numbers.
        /// </summary>
        [Label("条码置换")]
        Permute,
        [Label("关键件解绑")]
        Unbound,
        [Label("关键件绑定")]
        Binding,
        [Label("维修采集")]
        Repair,
    }
}
