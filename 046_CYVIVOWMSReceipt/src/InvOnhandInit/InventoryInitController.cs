/*
 * Manages inventory-initialization rows (InventoryInit): it queries them by id, serial, lot, LPN
 * or criteria, turns selected rows into grounding ASNs grouped by warehouse, replaces their
 * original packing labels with new ones split by the item's package rule, and tracks print counts
 * for generated and reprinted labels. Most write operations load rows through
 * GetInventoryInitList, check the IsInit or IsGeneratePrint flag to block repeated runs, change
 * the rows and persist them with RepositoryFactory.Save. CreateAsnData sets IsInit,
 * GenerationAndPrintDatas sets IsGeneratePrint, and the reprint methods only raise PrintCount.
 * Multi-step writes run inside a WMS transaction scope that is completed only after every save.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.InvOnhandInit;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Inventory.Onhands;
namespace CYVIVO.WMS.Receipt.InvOnhandInit
{
    /// <summary>
    /// Collaborating controllers and services are obtained through Resolve&lt;T&gt;() inside each
    /// method, so every public operation is virtual and stands alone; no state is kept on the
    /// controller between calls.
    /// </summary>
    public class InventoryInitController : DomainController
    {
        /// <summary> 获得库存初始化列表  </summary>
        public virtual EntityList<InventoryInit> GetInventoryInitList(List<double> ids)
        {
            // The id list goes through SplitContains, which calls the lambda with subsets (pIds)
            // of the ids, so each query's IN list covers only that subset; the returned list
            // carries view properties eagerly loaded.
            return ids.SplitContains(pIds =>
             {
                 return Query<InventoryInit>().Where(p => pIds.Contains(p.Id)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary> 获得库存初始化列表  </summary>
        public virtual InventoryInit GetInventoryInitBySn(string sn)
        {
            // Exact match on Sn; returns null when no row has that serial.
            var query = Query<InventoryInit>().Where(p => p.Sn == sn);
            return query.FirstOrDefault(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual InventoryInit GetInventoryInitBySnOrPackageNo(string sn)
        {
            // The single argument is compared with both Sn and PackageNo, so a package number
            // finds a row just as a serial does; only the first match is returned, or null when
            // there is none.
            var query = Query<InventoryInit>().Where(p => p.Sn == sn || p.PackageNo == sn);
            return query.FirstOrDefault(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary> 获得库存初始化列表  </summary>
        public virtual EntityList<InventoryInit> GetInventoryInitByLotCode(string lotCode)
        {
            // Substring match, so a short lot code can return rows from several lots.
            var query = Query<InventoryInit>().Where(p => p.LotCode.Contains(lotCode));
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        
        /// <summary> 获得库存初始化列表  </summary>
        public virtual EntityList<InventoryInit> GetInventoryInitByLpn(string lpn)
        {
            // Substring match on Lpn, like the lot query above.
            var query = Query<InventoryInit>().Where(p => p.Lpn.Contains(lpn));
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual List<string> GetInventoryInitBySns(List<string> sns)
        {
            List<string> rst = new List<string>();
            // Each batch the callback receives is queried separately and its Sn values are
            // appended to rst, so the result only holds serials that exist in the table, in the
            // order they arrive.
            sns.SplitDataExecute(sons =>
            {
                var query = Query<InventoryInit>().Where(p => sons.Contains(p.Sn));
                rst.AddRange( query.Select(p=>p.Sn).ToList<string>().ToList());
            },1000);
            return rst;
        }

        /// <summary> 按条码查询已（或未）初始化入库的记录条码 </summary>
        public virtual List<string> GetInventoryInitBySns(List<string> sns, bool isInit)
        {
            List<string> rst = new List<string>();
            sns.SplitDataExecute(sons =>
            {
                // Same batching as the overload above, but a serial is returned only when its
                // row's IsInit equals the flag, so passing false yields serials still waiting for
                // initialization.
                var query = Query<InventoryInit>().Where(p => sons.Contains(p.Sn) && p.IsInit == isInit);
                rst.AddRange(query.Select(p => p.Sn).ToList<string>().ToList());
            }, 1000);
            return rst;
        }
        /// <summary>
        /// 模板信息
        /// </summary>
        public virtual EntityList<PrintTemplate> GetPrintTemplatesByType(string entityType, PagingInfo info = null, string keyword = "")
        {
            // Only enabled templates whose EntityType contains the given text qualify; the
            // optional keyword further restricts by FileName substring before paging is applied.
            var query = Query<PrintTemplate>().Where(p => p.State == CYVIVO.Domain.State.Enable)
                .Where(p => p.EntityType.Contains(entityType));
            if (keyword.IsNotEmpty()) query.Where(p => p.FileName.Contains(keyword));
            return query.ToList(info);
        }

        /// <summary>
        /// 根据ids创建接收单
        /// </summary>
        /// <param name="ids"></param>
        /// <summary>
        /// 按查询条件查询库存初始化数据
        /// </summary>
        public virtual EntityList<InventoryInit> GetInventoryInits(InventoryInitCriteria criteria)
        {
            // Each criterion is added to the query only when it is set, so an empty criteria
            // object lists every row; text criteria use substring matches.
            var q = Query<InventoryInit>();
            // The Item text matches either the item code or the item name.
            if (criteria.Item.IsNotEmpty()) q.Where(p => p.Item.Code.Contains(criteria.Item) || p.Item.Name.Contains(criteria.Item));
            if (criteria.AsnNo.IsNotEmpty()) q.Where(p => p.AsnNo.Contains(criteria.AsnNo));
            if (criteria.WarehouseCode.IsNotEmpty()) q.Where(p => p.Warehouse.Code.Contains(criteria.WarehouseCode));
            if (criteria.LocationCode.IsNotEmpty()) q.Where(p => p.StorageLocation.Code.Contains(criteria.LocationCode));
            if (criteria.LotCode.IsNotEmpty()) q.Where(p => p.LotCode.Contains(criteria.LotCode));
            if (criteria.SnNo.IsNotEmpty()) q.Where(p => p.Sn.Contains(criteria.SnNo));
            if (criteria.IsInit.HasValue) q.Where(p => p.IsInit == criteria.IsInit.Value);
            if (criteria.ItemManagerId.HasValue) q.Where(p => p.Item.ItemManagerId == criteria.ItemManagerId);
            // Both date bounds are inclusive, and either may be given alone to leave that end
            // open.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Ordering is applied before paging so that each page is taken from the sorted result.
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void CreateAsnData(List<double> ids)
        {
            // The check below covers every selected row: if even one is already initialized the
            // whole call is refused, before any transaction is opened.
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            if (onhandInitList.Any(q => q.IsInit)) throw new ValidationException("已初始化,不能进行创建入库单操作".L10N());
            // Everything from ASN creation to saving the rows runs in one scope; if an exception
            // escapes before t.Complete(), the scope is left without completion.
            using (var t = DbAccesserFactory.TransactionScope(CYVIVOApp.WMS))
            {
                List<AsnGroundingData> datas = new List<AsnGroundingData>();
                string dt = DateTime.Now.ToString("yyMMdd");
                // The lot number is generated once per call, so every ASN and every updated row
                // from this call shares the same GenerateLotNo / GenerateFlag value.
                string generateLotNo = Resolve<ItemBatchProgramController>().GetCustomCode(dt, 5);
                string tranCode = "库存初始化".L10N();
                // The transaction type is looked up by its localized name; without it no ASN can
                // be typed, hence the validation error.
                var transactions = Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactionByCodes(new List<string>() { tranCode }, true);
                Transaction transation = transactions.FirstOrDefault();
                if (transation == null) throw new ValidationException("未维护[库存初始化]单据小类".L10N());
                // One AsnGroundingData is built per distinct warehouse; for example rows in
                // warehouses 1, 1 and 2 give two ASN requests, the first with two detail lines.
                List<double> warehouseIds = onhandInitList.Select(p => p.WarehouseId).Distinct().ToList();
                warehouseIds.ForEach(wh =>
                {
                    AsnGroundingData data = new AsnGroundingData();
                    data.WarehouseId = wh;
                    data.OrderType = 60;
                    data.TransactionId = transation.Id;
                    data.GenerateLotNo = generateLotNo;
                    List<InventoryInit> whList = onhandInitList.Where(p => p.WarehouseId == wh).ToList();
                    whList.ForEach(p =>
                    {
                        // Each detail line copies item, location, quantity, lot, serial, package
                        // and extended-property values straight from the row.
                        data.DtlDatas.Add(new AsnGroundingDtlData()
                        {
                            ItemId = p.ItemId,
                            LocationId = p.StorageLocationId,
                            Qty = p.Qty,
                            LotCode = p.LotCode,
                            Sn = p.Sn,
                            PackageNo = p.PackageNo,
                            ItemExtProp = p.ItemExtProp,
                            ItemExtPropName = p.ItemExtPropName,
                            ProductBatch = p.ProductBatch
                        });
                    });
                    datas.Add(data);
                });

                //创建接受单
                EntityList<Asn> createDatashPE = Resolve<AsnController>().CreateGroundingAsn(datas);

                //更新
                createDatashPE.ForEach(p =>
                {
                    //每个仓库下更新
                    onhandInitList.Where(q => q.WarehouseId == p.WarehouseId).ForEach(q =>
                    {
                        // Rows are matched to created ASNs by warehouse; if several returned ASNs
                        // share a warehouse, the last one's No is the one kept on the rows.
                        q.IsInit = true;
                        q.AsnNo = p.No;
                        q.GenerateFlag = generateLotNo;
                        q.CollectDate = DateTime.Now;
                    });
                });

                // All loaded rows are saved, including any whose warehouse received no ASN and so
                // kept IsInit false.
                RepositoryFactory.Save(onhandInitList);

                t.Complete();
            }
        }

        /// <summary>
        /// 生成并打印标签
        /// </summary>
        /// <param name="ids"></param>
        public virtual EntityList<PackingLabelEx> GenerationAndPrintDatas(List<double> ids)
        {
            // The whole batch is refused if any selected row already has generated labels, or if
            // no selected row has a serial; rows with an empty Sn are later skipped rather than
            // rejected.
            var itemExtCtl = Resolve<ItemExtController>();
            EntityList<PackingLabelEx> packingLabels = new EntityList<PackingLabelEx>();//新生成标签数据
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            if (onhandInitList.Any(q => q.IsGeneratePrint)) throw new ValidationException("已存在标签生成数据,不能再进行生成并打印".L10N());
            if (!onhandInitList.Any(p => p.Sn.IsNotEmpty()))
            {
                throw new ValidationException("库存初始化没有标签,不能再进行生成并打印".L10N());
            }

            using (var tran = DbAccesserFactory.TransactionScope(CYVIVOApp.WMS))
            {
                //标签序列号集合    
                List<string> schs = onhandInitList.Select(p => p.Sn).Distinct().ToList();

                //获取原始标签数据
                EntityList<PackingLabelEx> labels = Resolve<PackingLabelExService>().GetPackingLabels(schs);

                //获取物料Id集合
                List<double> itemIds = onhandInitList.Select(p => p.ItemId).Distinct().ToList();

                //获取物料库存信息
                EntityList<ItemStockData> itemStockDatas = itemExtCtl.GetItemStockData(itemIds);

                //包装规则
                EntityList<ItemPackageRule> itemPkgRuleList = Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(itemIds, true);
                //包装规则明细
                List<double> itemPkgIds = itemPkgRuleList.Select(p => p.Id).Distinct().ToList();
                // Package rules and their details are fetched once for all items and then searched
                // in memory for each row.
                EntityList<ItemPackageRuleDetail> itemPkgRuleDtlList = Resolve<PackageController>().GetItemPackageRuleDetailList(itemPkgIds, true);

                //待更新ID
                List<double> updateIds = new List<double>();
                // labelSns is filled by CreateLabelByInit across all rows and inserted once after
                // the loop.
                EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();

                //库存初始化
                onhandInitList.Where(p => p.Sn.IsNotEmpty()).ForEach(p =>
                {
                    ItemStockData itemStockData = itemStockDatas.FirstOrDefault(q => q.ItemId == p.ItemId);
                    // The original label must match both the serial and the item; a missing or
                    // scrapped label aborts the whole batch inside the transaction.
                    PackingLabelEx label = labels.FirstOrDefault(q => q.No == p.Sn && q.ItemId == p.ItemId);
                    if (label == null || label.IsScrapped) throw new ValidationException("标签:[{0}]不存在或已作废".L10nFormat(p.Sn));

                    //包装规则
                    var itemPackageRule = itemPkgRuleList.FirstOrDefault(q => q.ItemId == p.ItemId && q.IsDefault);
                    if (itemPackageRule == null) throw new ValidationException("物料未维护物料包装规则".L10N());

                    //包装规则明细
                    ItemPackageRuleDetail itemPackageRuleDetail = null;

                    // For serialized items the detail flagged IsSequence is preferred; otherwise,
                    // and as the fallback, the detail with the largest Qty is used, e.g. details
                    // of 1, 10 and 50 pick 50.
                    if (itemExtCtl.CheckIsSerialNumber(itemStockData))
                    {//序列化
                        //默认顺序
                        itemPackageRuleDetail = itemPkgRuleDtlList.FirstOrDefault(q => q.ItemPackageRuleId == itemPackageRule.Id && q.IsSequence);
                        if (itemPackageRuleDetail == null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                        {
                            itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.Qty == itemPackageRule.ItemPackageRuleDetailList.Max(t => t.Qty));
                        }
                    }
                    else
                    {
                        itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.Qty == itemPackageRule.ItemPackageRuleDetailList.Max(t => t.Qty));
                    }
                    if (itemPackageRuleDetail == null) throw new ValidationException("物料未维护物料包装规则明细".L10N());

                    //根据包装规则生成标签
                    packingLabels.AddRange(CreateLabelByInit(p, label, itemPackageRule, itemPackageRuleDetail, itemStockData, labelSns));
                    // The original label is zeroed and scrapped in memory and its id queued, so
                    // the bulk update below applies the same change in the database.
                    label.Qty = 0m;
                    label.IsScrapped = true;

                    p.PrintCount += 1;
                    p.IsGeneratePrint = true;
                    // updateIds collects the original label ids for the single UpdatePackingLabels
                    // call after the loop.
                    updateIds.Add(label.Id);
                });

                //保存新生成标签数据
                Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels);
                // New labels are inserted before the serial records that reference their ids, and
                // both before the originals are scrapped.
                Resolve<PackingLabelSnService>().InsertPackingLabelSns(labelSns);

                //保存原标签数据
                Resolve<PackingLabelExService>().UpdatePackingLabels(updateIds, e =>
                {
                    // Besides zeroing and scrapping, the originals have RootId set to 0, under the
                    // OperateType.库存初始化 operation.
                    e.Set(p => p.Qty, 0m)
                     .Set(p => p.IsScrapped, true)
                     .Set(p => p.RootId, 0);
                }, OperateType.库存初始化, null);

                // Saving the rows stores the raised PrintCount and the IsGeneratePrint flag that
                // blocks a second run.
                RepositoryFactory.Save(onhandInitList);

                tran.Complete();
            }
            return packingLabels;

        }

        /// <summary>
        /// Returns the unscrapped labels whose No equals a selected row's serial and records the
        /// print on the rows.
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetGeneratedLabels(List<double> ids)
        {
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            List<string> sns = onhandInitList.Select(w => w.Sn).ToList();
            EntityList<PackingLabelEx> labelList = Query<PackingLabelEx>().Where(p => !p.IsScrapped && sns.Contains(p.No)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            List<string> labelsSns = labelList.Select(p => p.No).ToList();

            using (var t = DbAccesserFactory.TransactionScope(CYVIVOApp.WMS))
            {
                onhandInitList.ForEach(w =>
                {
                    // Every row is flagged IsGeneratePrint, but PrintCount rises only for rows
                    // whose serial has an unscrapped label; rows sharing a serial are each
                    // counted.
                    if (labelsSns.Contains(w.Sn)) w.PrintCount++;
                    w.IsGeneratePrint = true;
                });
                RepositoryFactory.Save(onhandInitList);
                t.Complete();
            }
            return labelList;
        }

        /// <summary>
        /// Same bookkeeping as GetGeneratedLabels, but the returned records are serial-number
        /// records from GetOnhandInitLabelSns and matching uses their Sn.
        /// </summary>
        public virtual EntityList<PackingLabelSn> GetGeneratedLabelSns(List<double> ids)
        {
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            List<string> sns = onhandInitList.Select(w => w.Sn).ToList();
            EntityList<PackingLabelSn> labelList = Resolve<PackingLabelExController>().GetOnhandInitLabelSns(sns);
            List<string> labelsSns = labelList.Select(p => p.Sn).ToList();

            using (var t = DbAccesserFactory.TransactionScope(CYVIVOApp.WMS))
            {
                onhandInitList.ForEach(w =>
                {
                    if (labelsSns.Contains(w.Sn)) w.PrintCount++;
                    w.IsGeneratePrint = true;
                });
                RepositoryFactory.Save(onhandInitList);
                t.Complete();
            }
            return labelList;
        }

        /// <summary>
        /// 创建标签
        /// </summary>
        /// <param name="label"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="itemPackageRuleDetail"></param>
        /// <param name="itemStockData"></param>
        /// <param name="labelSns"></param>
        /// <returns></returns>
        private EntityList<PackingLabelEx> CreateLabelByInit(InventoryInit init, PackingLabelEx label, ItemPackageRule itemPackageRule, ItemPackageRuleDetail itemPackageRuleDetail, ItemStockData itemStockData, EntityList<PackingLabelSn> labelSns)
        {
            EntityList<PackingLabelEx> packingLabels = new EntityList<PackingLabelEx>();

            // Worked example: detail Qty 10 and row Qty 25 give operateTimes = ceil(2.5) = 3; the
            // loop then assigns 10, 10 and 25 - 20 = 5. A detail Qty of 0 makes the division
            // throw.
            decimal qty = itemPackageRuleDetail.Qty;  //单标签装载量
            decimal sumQty = init.Qty;    //输入总数量
            var operateTimes = int.Parse(Math.Ceiling(sumQty / qty).ToString());//操作次数
            decimal curr = sumQty;

            // Label numbers are requested for operateTimes labels, and ids are reserved for
            // exactly as many numbers as come back, so labelIds[i] lines up with each number.
            List<string> no = Resolve<PackingLabelExController>().GetLabelNos(itemPackageRuleDetail, operateTimes);
            List<double> labelIds = Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(no.Count);//批量生产ID
            int i = 0;

            foreach (string n in no)
            {
                PackingLabelEx pl = new PackingLabelEx();
                pl.Id = labelIds[i];
                i++;
                pl.RootId = pl.Id;
                pl.No = n;
                pl.RootId = pl.Id;

                // A full package is used while at least one full package remains, otherwise the
                // remainder; once curr reaches zero, any further numbers get a full package
                // quantity.
                if (curr > 0)
                {
                    if (curr / qty >= 1)
                        pl.Qty = qty;
                    else
                        pl.Qty = curr % qty;
                }
                else
                {
                    pl.Qty = qty;
                }

                // Lot, dates, batch, order, source and item values are inherited from the original
                // label so the new labels stand in for it; SourceId keeps the original label's id.
                pl.Lot = label.Lot;
                pl.ProductionDate = label.ProductionDate;
                pl.InvalidDate = label.InvalidDate;
                pl.ProductBatch = label.ProductBatch;
                pl.AsnNo = label.AsnNo;
                pl.OrderNo = label.OrderNo;
                pl.GenerateDate = DateTime.Now;
                pl.IsPrinted = false;
                pl.PrintTimes = 1;
                pl.IsScrapped = false;
                pl.PrintDate = DateTime.Now;
                pl.SourceType = "ASN";
                pl.SourceData = label.SourceData;
                pl.SourceId = label.Id;
                pl.CollectTime = label.CollectTime;
                pl.AsnCreateTime = label.AsnCreateTime;

                pl.Remarks = label.Remarks;
                pl.ItemId = label.ItemId;
                pl.ItemExtProp = label.ItemExtProp;
                pl.ItemExtPropName = label.ItemExtPropName;
                pl.SupplierId = label.SupplierId;
                pl.CustomerId = label.CustomerId;
                pl.ItemPackageRuleId = itemPackageRule.Id;
                pl.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                pl.IsSequence = false;
                pl.GenerateLotFlag = init.GenerateFlag;

                // A serial record is created only when the item's stock data marks it as
                // serialized; it reuses the new label's number and id and is marked in stock in
                // the row's warehouse.
                if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value)
                {
                    pl.IsSequence = itemStockData.IsSerialNumber.Value;
                    PackingLabelSn labelSn = new PackingLabelSn();
                    labelSn.Sn = pl.No;
                    labelSn.PackingLabelId = pl.Id;
                    labelSn.ItemId = label.ItemId.Value;
                    labelSn.SNState = SNState.已入库;
                    labelSn.WarehouseId = init.WarehouseId;
                    labelSn.ProjectNo = "*";
                    labelSn.TaskNo = "*";
                    labelSn.ItemExtProp = label.ItemExtProp;
                    labelSn.ItemExtPropName = label.ItemExtPropName;
                    labelSn.StorerCode = "*";
                    labelSn.OnhandState = OnhandState.在库;
                    // Only under 到头码管理 does the serial record get the row's storage location and
                    // an Lpn of "*".
                    if (itemStockData.SerialModel == SerialModel.到头码管理)
                    {
                        labelSn.StorageLocationId = init.StorageLocationId;
                        labelSn.Lpn = "*";
                    }
                    labelSns.Add(labelSn);
                }
                packingLabels.Add(pl);
                // curr falls by each label's quantity and drives the full-or-remainder choice for
                // the next label.
                curr -= pl.Qty;
            }
            return packingLabels;
        }

        public virtual EntityList<PackingLabelEx> OnhandInitRePrint(List<double> ids)
        {
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            List<string> sns = onhandInitList.Select(p => p.Sn).Distinct().ToList();
            // Reprint returns the labels found for the rows' distinct serials and refuses when
            // none are found.
            EntityList<PackingLabelEx> labelList = Resolve<PackingLabelExService>().GetPackingLabelsByInvOnhandInit2(sns);
            if (labelList.Count == 0) throw new ValidationException("没有数据或标签条码已报废,不能补打".L10N());

            // PrintCount is raised on every selected row, found or not, and saved with a single
            // Save without a transaction scope.
            onhandInitList.ForEach(p =>
            {
                p.PrintCount += 1;
            });
            RepositoryFactory.Save(onhandInitList);
            return labelList;
        }

        public virtual EntityList<PackingLabelSn> OnhandInitReprintSn(List<double> ids)
        {
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(ids);
            List<string> sns = onhandInitList.Select(p => p.Sn).Distinct().ToList();
            EntityList<PackingLabelSn> labelList = Resolve<PackingLabelExController>().GetOnhandInitLabelSns(sns);
            // The guard tests the serial list, so it throws only when no rows were loaded; an
            // empty label result is still returned and the counts still rise.
            if (sns.Count == 0)
            {
                throw new ValidationException("没有数据或标签条码已报废,不能补打".L10N());
            }

            onhandInitList.ForEach(p =>
            {
                p.PrintCount += 1;
            });
            RepositoryFactory.Save(onhandInitList);
            return labelList;
        }

        public virtual void DelInventoryInitData(List<double> idList)
        {
            EntityList<InventoryInit> onhandInitList = GetInventoryInitList(idList);
            // Deletion is refused for the whole list if any row is already initialized; otherwise
            // every row is marked Deleted and removed by one Save.
            if (onhandInitList.Any(q => q.IsInit)) throw new ValidationException("已初始化,不能进行删除操作".L10N());
            onhandInitList.ForEach(p =>
            {
                p.PersistenceStatus = PersistenceStatus.Deleted;
            });
            RepositoryFactory.Save(onhandInitList);
        }
        
        /// <summary>  根据库存初始化编号列表获取列表</summary>
        public virtual EntityList<InventoryInit> GetInventoryInitLabelList(List<string> sns, EagerLoadOptions elo = null)
        {
            // Exact serial matches, queried per subset as in GetInventoryInitList; elo lets
            // callers choose what is eagerly loaded, with null passed through unchanged.
            return sns.SplitContains(psns =>
            {
                return this.Query<InventoryInit>().Where(p => psns.Contains(p.Sn)).ToList(elo: elo);
            });
        }
    }
}
