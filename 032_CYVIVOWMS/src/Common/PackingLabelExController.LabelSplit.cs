/*
 * Splits one packing label into several child labels whose quantities are taken off the source.
 * Each child copies most of the source's fields and gets a new number, either the source number
 * plus "_n" or a number built from the item's package rule. Along with the children the code
 * writes matching serial records, copies of the source's package-assignment binding, and a
 * shipping-order serial split when the source's serial is in Assign state. The source keeps the
 * leftover quantity, or is scrapped and unbound when the leftover is exactly zero.
 * PackingLabelLabelSplitData2 runs the checks and the whole split inside one "WMS" transaction
 * scope; CreateItemLabelSplitData does the same quantity split for ItemLabel rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.EventMessages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController : IPackingLabel
    {


        /// <summary>
        /// Splits labelEx into the labels named by the keys of dicSplitData, each getting the
        /// paired quantity. A key that matches a label in existLabels reuses that object instead of
        /// creating a new one. Nothing here checks that the quantities add up to no more than
        /// labelEx.Qty.
        /// </summary>
        public virtual void CreatLabelSplitData(PackingLabelEx labelEx, Dictionary<string, decimal> dicSplitData, EntityList<PackingLabelEx> existLabels)
        {
            PackingLabelAssignController packingLabelAssginController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            PackingLabelExService packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<PackAssignData> submitPacks = new List<PackAssignData>();
            // Reads the source's package-assignment binding once, before the loop, so every child
            // can copy its order, entity type and states.
            PackingLabelAssign assignLabel = packingLabelAssginController.GetPackingAssign(labelEx.No);
            LabelSnLocationData packingLabelSn = new LabelSnLocationData();
            // Only sequence labels have serial location data. When that serial is in Assign state,
            // the shipping-order serials are split here, before any child label is inserted.
            if (labelEx.IsSequence)
            {
                packingLabelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(labelEx.Id);
                if (packingLabelSn.SNState == SNState.Assign)
                {
                    AppRuntime.Service.Resolve<IShippingOrder>().SplitShippingOrderSn(labelEx.No, dicSplitData);
                }
            }
            EntityList<PackingLabelEx> newlabels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> newlabelSns = new EntityList<PackingLabelSn>();
            dicSplitData.ToList().ForEach(p =>
            {
                PackingLabelEx labelEx1 = null;
                // Looks up an existing label by number, so a key that is already in existLabels
                // does not get a second label object.
                if (existLabels.Any(l => l.No == p.Key))
                {
                    labelEx1 = existLabels.FirstOrDefault(f => f.No == p.Key);
                }
                else
                {
                    labelEx1 = new PackingLabelEx();
                    labelEx1.No = p.Key;
                    labelEx1.GenerateId();
                    // If the source is its own root (RootId == Id), the new child becomes a root
                    // of its own; otherwise it inherits the source's root. Example: source Id 7
                    // with RootId 5 gives the child RootId 5.
                    labelEx1.RootId = labelEx.RootId == labelEx.Id ? labelEx1.Id : labelEx.RootId;
                }
                labelEx1.SourceLabelNo = labelEx.No;
                labelEx1.AsnCreateTime = labelEx.AsnCreateTime;
                labelEx1.AsnNo = labelEx.AsnNo;
                labelEx1.CollectTime = labelEx.CollectTime;
                labelEx1.CustomerId = labelEx.CustomerId;
                labelEx1.GenerateDate = DateTime.Now;
                labelEx1.InvalidDate = labelEx.InvalidDate;
                labelEx1.IsScrapped = false;
                labelEx1.IsSequence = labelEx.IsSequence;
                labelEx1.ItemId = labelEx.ItemId;
                labelEx1.ItemExtProp = labelEx.ItemExtProp;
                labelEx1.ItemExtPropName = labelEx.ItemExtPropName;
                labelEx1.ItemPackageRuleId = labelEx.ItemPackageRuleId;
                labelEx1.Lot = labelEx.Lot;
                labelEx1.OrderNo = labelEx.OrderNo;
                labelEx1.PackageNo = labelEx.PackageNo;
                labelEx1.PackingTypeId = labelEx.PackingTypeId;
                labelEx1.ProductBatch = labelEx.ProductBatch;
                labelEx1.ProductionDate = labelEx.ProductionDate;
                labelEx1.LotAtt05 = labelEx.LotAtt05;
                labelEx1.LotAtt06 = labelEx.LotAtt06;
                labelEx1.LotAtt07 = labelEx.LotAtt07;
                labelEx1.LotAtt08 = labelEx.LotAtt08;
                labelEx1.LotAtt09 = labelEx.LotAtt09;
                labelEx1.LotAtt10 = labelEx.LotAtt10;
                labelEx1.LotAtt11 = labelEx.LotAtt11;
                labelEx1.LotAtt12 = labelEx.LotAtt12;
                // Each child's quantity is its dictionary value. The same value is taken off
                // labelEx.Qty further down, so the child quantities plus the source's remainder
                // equal the starting quantity.
                labelEx1.Qty = p.Value;
                labelEx1.SourceData = labelEx.SourceData;
                labelEx1.SourceId = labelEx.SourceId;
                labelEx1.SourceType = "PDA标签拆分";
                labelEx1.SupplierId = labelEx.SupplierId;
                labelEx1.EnterpriseId = labelEx.EnterpriseId;
                labelEx1.WorkOrderId = labelEx.WorkOrderId;
                labelEx1.LabelStatus = labelEx.LabelStatus;
                labelEx1.IsCollect = labelEx.IsCollect;
                newlabels.Add(labelEx1);
                if (labelEx.IsSequence)
                {
                    // The serial row copies its location and state from the source's serial data,
                    // but its Id and number come from the child label.
                    newlabelSns.Add(CreateSn(labelEx, labelEx1, packingLabelSn));
                }

                // 如果有拆包表绑定产生的数据也需要记录
                labelEx.Qty -= p.Value;
                // Every child gets a binding copied from the source's assignment, keyed by the
                // child's number. The batch is submitted after the loop.
                if (assignLabel != null)
                {
                    PackAssignData assignData = new PackAssignData()
                    {
                        PackageNo = labelEx1.No,
                        OrderNo = assignLabel.OrderNo,
                        EntityType = assignLabel.EntityType,
                        State = assignLabel.PackageState,
                        LastState = assignLabel.LastState
                    };
                    submitPacks.Add(assignData);
                }
            });
            //拆包表的绑定处理
            if (submitPacks.Any()) packingLabelAssginController.CreatePackingAssign(submitPacks, TransType.SplitCreated);
            // Inserts all the child labels in one batch and records the source number as the
            // origin of the SplitCreated operation.
            packingLabelService.InsertPackingLabels(newlabels, OperateType.SplitCreated, labelEx.No);
            packingLabelSnService.InsertPackingLabelSns(newlabelSns);
            // The source is scrapped only when the remainder is exactly zero. Example: Qty 10
            // split into 4 and 6 leaves 0, so it is scrapped. Any other remainder is written back
            // as the new quantity.
            if (labelEx.Qty == decimal.Zero)
            {
                labelEx.IsScrapped = true;
                // A scrapped source is stored with quantity 0 and RootId 0, and it also loses its
                // own assignment binding.
                packingLabelService.UpdatePackingLabels(new List<double> { labelEx.Id },
                    (e) =>
                    {
                        e.Set(p => p.IsScrapped, true);
                        e.Set(p => p.Qty, 0);
                        e.Set(p => p.RootId, 0);
                    }, OperateType.Scrapped);
                if (assignLabel != null) packingLabelAssginController.DeletePackingAssign(new List<PackingLabelAssign> { assignLabel }, TransType.SplitDeleted);
            }
            else
            {
                packingLabelService.UpdatePackingLabels(new List<double> { labelEx.Id },
                  (e) =>
                  {
                      e.Set(p => p.Qty, labelEx.Qty);
                  }, OperateType.SplitChanged);
            }
        }

        /// <summary>
        /// Builds an unsaved serial row for a new split label. The Id, serial number and item come
        /// from the second label argument; the state, warehouse, location, LPN, storer, project,
        /// task, extension properties and on-hand state come from packingLabelSn.
        /// </summary>
        public virtual PackingLabelSn CreateSn(PackingLabelEx PackingLabelEx, PackingLabelEx packingLabelEx, LabelSnLocationData packingLabelSn)
        {
            PackingLabelSn packingLabelSns = new PackingLabelSn();
            packingLabelSns.PackingLabelId = packingLabelEx.Id;
            packingLabelSns.Sn = packingLabelEx.No;
            // ItemId is read through .Value, so a label whose ItemId is null makes this throw.
            packingLabelSns.ItemId = packingLabelEx.ItemId.Value;
            packingLabelSns.SNState = packingLabelSn.SNState;
            packingLabelSns.WarehouseId = packingLabelSn.WarehouseId;
            packingLabelSns.StorageLocationId = packingLabelSn.StorageLocationId;
            packingLabelSns.Lpn = packingLabelSn.Lpn;
            packingLabelSns.StorerCode = packingLabelSn.StorerCode;
            packingLabelSns.ProjectNo = packingLabelSn.ProjectNo;
            packingLabelSns.TaskNo = packingLabelSn.TaskNo;
            packingLabelSns.ItemExtProp = packingLabelSn.ItemExtProp;
            packingLabelSns.ItemExtPropName = packingLabelSn.ItemExtPropName;
            packingLabelSns.OnhandState = packingLabelSn.OnhandState;

            return packingLabelSns;
        }

        /// <summary>
        /// Splits an item label into new item labels named by the dictionary keys. Each new label
        /// points back to the source through OriginalLabel, and both its Qty and RemainQty are set
        /// to the paired value.
        /// </summary>
        public virtual void CreateItemLabelSplitData(ItemLabel labelEx, Dictionary<string, decimal> dicSplitData)
        {
            EntityList<ItemLabel> newlabels = new EntityList<ItemLabel>();

            dicSplitData.ToList().ForEach(p =>
            {
                ItemLabel itemLabel = new ItemLabel();
                itemLabel.AsnNo = labelEx.AsnNo;
                itemLabel.DeliveryDate = labelEx.DeliveryDate;
                itemLabel.FactoryId = labelEx.FactoryId;
                itemLabel.IsQualified = labelEx.IsQualified;
                itemLabel.ItemId = labelEx.ItemId;
                itemLabel.ItemSourceType = labelEx.ItemSourceType;
                itemLabel.ItemType = labelEx.ItemType;
                itemLabel.Label = p.Key;
                itemLabel.LabelStatus = labelEx.LabelStatus;
                itemLabel.Lot = labelEx.Lot;
                itemLabel.OriginalLabel = labelEx.Label;
                itemLabel.PnlHeight = labelEx.PnlHeight;
                itemLabel.PnlWidth = labelEx.PnlWidth;
                itemLabel.ProductBatch = labelEx.ProductBatch;
                itemLabel.ProductionDate = labelEx.ProductionDate;
                itemLabel.Qty = p.Value;
                itemLabel.RelationId = labelEx.RelationId;
                itemLabel.RemainQty = p.Value;
                itemLabel.SourceType = labelEx.SourceType;
                itemLabel.Specification = labelEx.Specification;
                itemLabel.StorageLocationId = labelEx.StorageLocationId;
                itemLabel.SupplierId = labelEx.SupplierId;
                itemLabel.UnitId = labelEx.UnitId;
                itemLabel.WarehouseId = labelEx.WarehouseId;
                itemLabel.Weight = labelEx.Weight;
                itemLabel.WorkOrderId = labelEx.WorkOrderId;
                itemLabel.BaseSn = labelEx.BaseSn;
                itemLabel.ItemExtProp = labelEx.ItemExtProp;
                itemLabel.IsSerialNumber = labelEx.IsSerialNumber;
                itemLabel.ItemExtPropName = labelEx.ItemExtPropName;
                itemLabel.NgQty = labelEx.NgQty;
                newlabels.Add(itemLabel);
                // Qty and RemainQty on the source drop by the same amount for each new label.
                // Example: 20/20 split into 5 and 8 leaves 7/7.
                labelEx.Qty -= p.Value;
                labelEx.RemainQty -= p.Value;
            });

            // The source with its reduced quantities is saved first, and then the new labels are
            // inserted in one batch.
            RepositoryFactory.Save(labelEx);
            if (newlabels == null) return;
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(newlabels, true);
        }



        /// <summary>
        /// PDA拆分条码（前端接口）
        /// </summary>
        /// <param name="labelNo">拆分的条码</param>
        /// <param name="qtys">拆分数量集</param>
        /// <param name="createSn">是否创建流水号</param>
        public virtual List<String> PackingLabelLabelSplit(string labelNo, List<decimal> qtys, bool createSn = false)
        {
            // Entry point for the PDA split. It calls the full split with assignment-state
            // splitting turned off and returns only the item-label numbers that the ref argument
            // collects. The BarCodeBase results are dropped.
            List<String> list = new List<String>();
            PackingLabelLabelSplitData2(labelNo, qtys, ref list, createSn);
            return list;
        }

        /// <summary>
        /// 条码拆分（测试用）
        /// </summary>
        /// <param name="labelNo">拆分的条码</param>
        /// <param name="qtys">拆分数量集</param>
        /// <param name="newItemLabelNoList">返回的条码集合（可做标签补打处理使用）</param>
        /// <param name="createSn">是否创建流水号</param>
        /// <param name="allowAssign">允许拆分分配状态的序列(原标签数量不能减至0)</param>
        public virtual List<BarCodeBase> PackingLabelLabelSplitData2(string labelNo, List<decimal> qtys, ref List<String> newItemLabelNoList, bool createSn = false, bool allowAssign = false)
        {
            // All reads, checks and writes below share this scope. An exception thrown before
            // sts.Complete() leaves the scope uncompleted.
            using (SingleTransactionScope sts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The label row is written before it is read. A write inside an open transaction
                // keeps the row locked until commit, so two splits of the same label run one after
                // the other.
                DB.Update<PackingLabelEx>().Set(p => p.UpdateDate, DateTime.Now).Where(p => p.No == labelNo).Execute();
                // Only labels that are not scrapped can be split. View properties are loaded
                // eagerly because the item code, name and unit name are copied into the returned
                // barcodes.
                var fromLabel = this.Query<PackingLabelEx>().Where(p => p.No == labelNo && !p.IsScrapped).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (fromLabel == null) throw new ValidationException("标签条码:{0}不存在或已作废".L10nFormat(labelNo));
                if (fromLabel.Lot.IsNullOrEmpty()) throw new ValidationException("标签条码:{0}物料批次号不能为空".L10nFormat(labelNo));

                //拆分的的物料批次对象是否存在子级数据
                var labelCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(labelNo);
                // A label that still has child packaging records cannot be split.
                if (labelCount > 0) throw new ValidationException("标签条码:{0}存在下级包装数据".L10nFormat(labelNo));
                // The requested quantities may add up to the whole label but not more. Example:
                // Qty 10 allows [4, 6], which scraps the source, and rejects [4, 7].
                if (fromLabel.Qty < qtys.Sum(p => p)) throw new ValidationException("拆分记录汇总数量:{0}大于被拆分条码数量:{1}".L10nFormat(qtys.Sum(p => p), fromLabel.Qty));
                //验证流水号状态逻辑：入库/出库状态下才能拆分标签
                if (fromLabel.IsSequence)
                {
                    // Without serial data, no state check applies. With allowAssign, an
                    // Assign-state serial is accepted only if the split leaves some quantity:
                    // serial Qty 10 allows a total of 9 but not 10. In all other cases the serial
                    // must be InStorage or OutStorage.
                    var labelSnBaseData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDataByLabelId(fromLabel.Id);
                    //没有序列也可以拆分
                    if (allowAssign && labelSnBaseData != null && labelSnBaseData.SNState == SNState.Assign && qtys.Sum() >= labelSnBaseData.Qty)
                        throw new ValidationException("标签条码:{0}的序列状态是分配,原标签数量不允许减少至0!".L10nFormat(labelNo));
                    if (labelSnBaseData != null && labelSnBaseData.SNState != SNState.OutStorage && labelSnBaseData.SNState != SNState.InStorage && !(allowAssign && labelSnBaseData.SNState == SNState.Assign))
                    {
                        throw new ValidationException("标签条码:{0}的序列状态必须是入库或者出库!".L10nFormat(labelNo));
                    }
                }
                // A label inside a higher package is checked through its topmost package against
                // the pile detail. A label with no parent package is rejected if it is itself
                // bound in the pile detail.
                if (fromLabel.PackageNo.IsNotEmpty())
                {
                    var hasHighLabelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(fromLabel.No);
                    AppRuntime.Service.Resolve<PileController>().ValidatePileDtlSns(new List<string>() { hasHighLabelBaseData.No });
                }
                else
                {
                    //组托后拆分的外箱在垛表中多了LPN
                    var pileDtlCount = AppRuntime.Service.Resolve<PileController>().GetPileDtlCountBySn(fromLabel.No);
                    if (pileDtlCount > 0) throw new ValidationException("条码在垛表中已绑定LPN".L10nFormat(fromLabel.No));
                }
                // 记录需要被拆分这头条码的数量

                var fromQty = fromLabel.Qty;
                // 插入子标签
                var rsts = CreatLabelSplitData2(fromLabel, qtys, createSn);


                // fromQty is the quantity from before the split, because CreatLabelSplitData2 has
                // already lowered fromLabel.Qty in memory. This virtual hook gets both values
                // along with the split quantities.
                SplitUpdateSetQty2(fromLabel, fromQty, qtys);
                // Fills the caller's ref list with the item-label numbers from the matching
                // item-label split, inside the same transaction.
                newItemLabelNoList = SplitItemLabel(labelNo, qtys);
                sts.Complete();
                return rsts;
            }
        }

        /// <summary>
        /// Does nothing here. It is a virtual hook called after the child labels are written, with
        /// the source's original quantity.
        /// </summary>
        public virtual void SplitUpdateSetQty2(PackingLabelEx fromLabel, decimal fromQty, List<decimal> qtys)
        {
        }

        /// <summary>
        /// Creates one child label for each entry in qtys, in order, and returns a barcode summary
        /// for each child. It then applies the same source-update, scrap and assignment-binding
        /// steps as CreatLabelSplitData. Unlike that method, it splits the shipping-order serials
        /// after the labels are written.
        /// </summary>
        public virtual List<BarCodeBase> CreatLabelSplitData2(PackingLabelEx labelEx, List<decimal> qtys, bool createSn)
        {
            var rsts = new List<BarCodeBase>(); //new 新的返回变量对象
            PackingLabelAssignController packingLabelAssginController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            PackingLabelExService packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<PackAssignData> submitPacks = new List<PackAssignData>();
            PackingLabelAssign assignLabel = packingLabelAssginController.GetPackingAssign(labelEx.No); //拆分掉（被拆包）标签的信息
            // A non-sequence label keeps a default LabelSnLocationData. That object is still read
            // later in the Assign check.
            LabelSnLocationData packingLabelSn = new LabelSnLocationData();
            //没有序列也可以拆分
            if (labelEx.IsSequence) packingLabelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(labelEx.Id);
            EntityList<PackingLabelEx> newlabels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> newlabelSns = new EntityList<PackingLabelSn>();
            var labelNo = labelEx.No;
            List<string> labelNoList = new List<string>();
            int maxNo = 0; //计算插入数据时，条码名称尾号添加1，（使用）

            // Without createSn, children are named source number + "_" + n. n continues from the
            // highest suffix already in use for this source number.
            if (!createSn)
            {
                List<string> listNos = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelNosByNo(labelNo);
                List<int> listInt = new List<int>();
                foreach (var item in listNos)
                {
                    // labelNo serves as the split pattern, so element 1 is whatever follows the
                    // first match. Example: "A100_3" with labelNo "A100" gives "_3".
                    string[] strArrays = Regex.Split(item, labelNo, RegexOptions.IgnoreCase);
                    var strRes = Regex.Split(strArrays[1], "_", RegexOptions.IgnoreCase);
                    // Only a single "_"-separated suffix counts. "_3" splits into ["", "3"] and
                    // counts; "_3_1" has three parts and is skipped, and so is the source number
                    // itself, whose remainder is empty.
                    if (strArrays.Length > 0 && strRes.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(strArrays[1]))
                        {
                            string str = strArrays[1];
                            int num;
                            // Non-numeric suffixes are ignored. Example: existing "A100_1" and
                            // "A100_3" give maxNo 3.
                            if (int.TryParse(str.Substring(str.IndexOf("_") + 1), out num))
                            {
                                listInt.Add(num);
                            }
                        }
                    }
                }
                // With no numbered children yet, maxNo is 0, so the first new child gets "_1".
                maxNo = listInt.Any() ? listInt.Max() : 0;
            }
            else
            {
                // With createSn, new numbers come from the package-rule detail that matches the
                // label's rule and package unit type. A missing detail stops the split.
                var itemPackageRuleDetail = this.Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == labelEx.ItemPackageRuleId && p.PackageUnit.PackageUnitType == labelEx.PackageUnitType).FirstOrDefault();
                if (itemPackageRuleDetail == null) throw new ValidationException("物料包装规则明细未维护!".L10N());
                // 组装标签条码集合
                labelNoList = GetLabelNos(itemPackageRuleDetail, qtys.Count());
            }
            // index walks labelNoList in step with qtys, so the n-th quantity gets the n-th
            // generated number.
            int index = 0;
            qtys.ForEach(p =>
            {
                if (createSn) { labelNo = labelNoList[index]; index++; }
                // In suffix mode the name uses maxNo + 1. With maxNo 3 and two quantities, the
                // children are "A100_4" and "A100_5". In createSn mode maxNo still increases but
                // is not used.
                PackingLabelEx labelEx1 = SetSplitLabel(labelEx, labelNo, maxNo, p, createSn);
                maxNo++;
                newlabels.Add(labelEx1);
                if (labelEx.IsSequence)
                {
                    newlabelSns.Add(CreateSn(labelEx, labelEx1, packingLabelSn));
                }
                // 返回拆分后生成的托条码
                var rst = new BarCodeBase()
                {
                    No = labelEx1.No,
                    ItemCode = labelEx.ItemCode,
                    ItemName = labelEx.ItemName,
                    Qty = labelEx1.Qty,
                    ItemUnitName = labelEx.ItemUnitName,
                };
                rsts.Add(rst);
                // 如果有拆包表绑定产生的数据也需要记录
                labelEx.Qty -= p; //被拆分条码把拆包的数量减掉（进行数量的修改）
                if (assignLabel != null)
                {
                    PackAssignData assignData = new PackAssignData()
                    {
                        PackageNo = labelEx1.No,
                        OrderNo = assignLabel.OrderNo,
                        EntityType = assignLabel.EntityType,
                        State = assignLabel.PackageState,
                        LastState = assignLabel.LastState
                    };
                    submitPacks.Add(assignData);
                }
            });
            //拆包表的绑定处理
            if (submitPacks.Any()) packingLabelAssginController.CreatePackingAssign(submitPacks, TransType.SplitCreated);
            // Children are inserted after the binding batch, and their serial rows follow. The
            // serial list is empty for non-sequence labels.
            packingLabelService.InsertPackingLabels(newlabels, OperateType.SplitCreated, labelEx.No);
            packingLabelSnService.InsertPackingLabelSns(newlabelSns);
            // Same rule as in CreatLabelSplitData: only a remainder of exactly zero scraps the
            // source and removes its assignment binding.
            if (labelEx.Qty == decimal.Zero)
            {
                labelEx.IsScrapped = true;
                packingLabelService.UpdatePackingLabels(new List<double> { labelEx.Id },
                    (e) =>
                    {
                        e.Set(p => p.IsScrapped, true);
                        e.Set(p => p.Qty, 0);
                        e.Set(p => p.RootId, 0);
                    }, OperateType.Scrapped);
                if (assignLabel != null) packingLabelAssginController.DeletePackingAssign(new List<PackingLabelAssign> { assignLabel }, TransType.SplitDeleted);
            }
            else
            {
                packingLabelService.UpdatePackingLabels(new List<double> { labelEx.Id },
                  (e) =>
                  {
                      e.Set(p => p.Qty, labelEx.Qty);
                  }, OperateType.SplitChanged);
            }
            //分配状态处理
            if (packingLabelSn.SNState == SNState.Assign)
            {
                // The map sends each new child number to its quantity. It is passed with the
                // source number so the shipping-order serials can be split the same way.
                Dictionary<string, decimal> dicSplitData = new Dictionary<string, decimal>();
                foreach (PackingLabelEx label in newlabels)
                {
                    dicSplitData.Add(label.No, label.Qty);
                }
                AppRuntime.Service.Resolve<IShippingOrder>().SplitShippingOrderSn(labelEx.No, dicSplitData);
            }
            return rsts;
        }

        /// <summary>
        /// Builds an unsaved child label from the source, with the given quantity. newSn decides
        /// whether labelNo is used as it is or gets a numeric suffix.
        /// </summary>
        private PackingLabelEx SetSplitLabel(PackingLabelEx labelEx, string labelNo, int maxNo, decimal qty, bool newSn)
        {
            PackingLabelEx newPacking = new PackingLabelEx();
            // labelNo is the source number in suffix mode, so splitting a child "A100_4" produces
            // "A100_4_1" and so on.
            newPacking.No = newSn ? labelNo : labelNo + "_" + (maxNo + 1).ToString();
            newPacking.GenerateId();
            // Same root rule as CreatLabelSplitData: a child of a root label is its own root, and
            // any other child inherits the source's root.
            newPacking.RootId = labelEx.RootId == labelEx.Id ? newPacking.Id : labelEx.RootId;
            newPacking.AsnCreateTime = labelEx.AsnCreateTime;
            newPacking.AsnNo = labelEx.AsnNo;
            newPacking.SourceLabelNo = labelEx.No;
            newPacking.CollectTime = labelEx.CollectTime;
            newPacking.CustomerId = labelEx.CustomerId; //客户ID
            newPacking.GenerateDate = DateTime.Now; //生成日期
            newPacking.InvalidDate = labelEx.InvalidDate; //失效日期
            newPacking.IsScrapped = false; //是否报废
            newPacking.IsSequence = labelEx.IsSequence; //是否流水号条码
            newPacking.ItemId = labelEx.ItemId;
            newPacking.ItemExtProp = labelEx.ItemExtProp;
            newPacking.ItemExtPropName = labelEx.ItemExtPropName;
            newPacking.ItemPackageRuleId = labelEx.ItemPackageRuleId; //包装规则ID
            newPacking.Lot = labelEx.Lot; //批次
            newPacking.OrderNo = labelEx.OrderNo; //生产订单号
            newPacking.PackageNo = labelEx.PackageNo; //上层包装条码
            newPacking.PackingTypeId = labelEx.PackingTypeId; //包装类型
            newPacking.ProductBatch = labelEx.ProductBatch;
            newPacking.ProductionDate = labelEx.ProductionDate;
            newPacking.LotAtt05 = labelEx.LotAtt05; //批次属性5
            newPacking.LotAtt06 = labelEx.LotAtt06; //批次属性6
            newPacking.LotAtt07 = labelEx.LotAtt07; //批次属性7
            newPacking.LotAtt08 = labelEx.LotAtt08; //批次属性8
            newPacking.LotAtt09 = labelEx.LotAtt09; //批次属性9
            newPacking.LotAtt10 = labelEx.LotAtt10; //批次属性10
            newPacking.LotAtt11 = labelEx.LotAtt11; //批次属性11
            newPacking.LotAtt12 = labelEx.LotAtt12; //批次属性12
            newPacking.Qty = qty; //数量
            newPacking.SourceData = labelEx.SourceData; //数据来源
            newPacking.SourceId = labelEx.SourceId; //数据来源ID
            // Every label made by this split gets the same fixed source-type text, whichever mode
            // created it.
            newPacking.SourceType = "PDA标签拆分"; //标签来源
            newPacking.SupplierId = labelEx.SupplierId; //供应商ID
            newPacking.EnterpriseId = labelEx.EnterpriseId;
            newPacking.WorkOrderId = labelEx.WorkOrderId; //工单ID
            newPacking.LabelStatus = labelEx.LabelStatus; //标签状态
            newPacking.IsCollect = labelEx.IsCollect;
            return newPacking;
        }
    }
}
