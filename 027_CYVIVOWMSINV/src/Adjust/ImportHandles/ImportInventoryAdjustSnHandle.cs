/*
 * Validates and stores serial-number rows for one inventory adjustment, either from an imported
 * sheet or from a list of view models. On the sheet path, PreBusinessDataHandle loads the existing
 * labels for every imported serial number, CreaetColumnValid registers VaildLineNo and VaildSn as
 * per-cell checks that append messages to the row instead of failing, and
 * ProcessBusinessDataHandle(DataRow[]) writes nothing if any row carries a message. The view-model
 * path loads the same data itself, runs a silent VaildSn overload and then writes. Both paths
 * share instance dictionaries keyed by line number and by serial number: the validators fill them
 * and the Create...Datas methods read them. The write step saves new labels, new serial state
 * records and adjustment serial lines in one transaction scope, then moves tracked serial numbers
 * to their adjusted state.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.INV.Adjust.ImportHandles
{
    /// <summary>
    /// 库存序列号导入。
    /// </summary>
    [Service(FallbackType = typeof(ImportInventoryAdjustSnHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportInventoryAdjustSnHandle : IDisposable, IBusinessImportExt
    {
        /// <summary>
        /// Id of the adjustment being imported. A value of 0 means it is not known yet, and
        /// VaildLineNo then fills it from the row's _ParentId column.
        /// </summary>
        double InventoryAdjustId;
        /// <summary>
        /// 导入的行号字典，减少数据库的访问。
        /// </summary>
        Dictionary<string, InventoryAdjustDetail> dicInvAdjustDetail;
        /// <summary>
        /// Maps a serial number to its existing label and is filled by the validators. A null value
        /// marks a serial number that has no label yet; the sheet path creates one for it later.
        /// Any key already here also makes a repeat of the same serial number in the import an
        /// error.
        /// </summary>
        Dictionary<string, PackingLabelEx> dicPackingLabel;
        /// <summary>
        /// Maps a serial number to its state record. It holds only tracked serial numbers that got
        /// through ValidSequenceSn. CreateInvSnDatas changes SNState on these objects and queues
        /// their ids for the bulk state update.
        /// </summary>
        Dictionary<string, LabelSnLocationData> dicPackingLabelSn;
        /// <summary>
        /// 行对应包装序规则的字典。
        /// </summary>
        Dictionary<string, ItemPackageRule> dicItemPackageRule;
        /// <summary>
        /// 行对应明细序包装规则的字典。
        /// </summary>
        Dictionary<string, ItemPackageRuleDetail> dicItemPackageRuleDetail;
        /// <summary>
        /// 列对应库位管理的字典。
        /// </summary>
        Dictionary<string,double> dicItem;

        /// <summary>
        /// 所有的序列号标签字典
        /// </summary>
        Dictionary<string, PackingLabelEx> allLabels;
        /// <summary>
        /// 所有的序列号字典
        /// </summary>
        Dictionary<string, LabelSnLocationData> allSns;

        /// <summary>
        /// 导入时存在下ent_code,ent_code下children要大于 0
        /// </summary>
        List<string> hasSonSns = new List<string>();

        /// <summary>
        /// 序列号规则数据
        /// </summary>
        List<LabelRuleData> LabelRules;

        /// <summary>
        /// Cache entry that pairs a packing rule and packing unit with its rule detail id and
        /// sequence flag, so each rule detail is fetched from PackageController once per import.
        /// </summary>
        public class LabelRuleData
        {
            /// <summary>
            /// 包装规则ID
            /// </summary>
            public double PackRuleId { get; set; }

            /// <summary>
            /// 包装单位ID
            /// </summary>
            public double PackingTypeId { get; set; }

            /// <summary>
            /// 包装规则明细ID
            /// </summary>
            public double PackRuleDtlId { get; set; }

            /// <summary>
            /// 是否跟踪序列号
            /// </summary>
            public bool IsSeq { get; set; }
        }

        /// <summary>
        /// ASN明细数据
        /// </summary>
        public class AsnDetailData
        {
            /// <summary>
            /// 库存调整单明细ID
            /// </summary>
            public double DetailId { get; set; }

            /// <summary>
            /// ASN明细
            /// </summary>
            public AsnDetail AsnDetail { get; set; }

            /// <summary>
            ///  是否库位管理
            /// </summary>
            public bool IsLocation { get; set; }
        }

        /// <summary>
        /// 库存序列导入数据
        /// </summary>
        public class InvSnImportData
        {
            /// <summary>
            /// 确认数量
            /// </summary>
            public string Qty { get; set; }
            /// <summary>
            /// 序列号
            /// </summary>
            public string Sn { get; set; }

            /// <summary>
            /// 行号
            /// </summary>
            public string LineNo { get; set; }
        }

        /// <summary>
        /// 定义导入的列说明
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Serial numbers from the sheet's second column, collected once by PreBusinessDataHandle.
        /// Their count sets how many label ids ProcessBusinessDataHandle(DataRow[]) reserves.
        /// </summary>
        private readonly List<string> importSns = new List<string>();
        /// <summary>
        /// 列名称
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "行号",
            "序列号",
            "确认数量"
        };

        /// <summary>
        /// 初始化序列号的导入的验证方法，等所有字段设置后调用。
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Keys are the ColumnNameList entries, so renaming a column header means changing it
            // here too. Line number and serial number each get a custom check; the
            // confirmed-quantity column has no custom check of its own. The method returns this,
            // so the caller keeps using the same configured instance.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(
                ColumnNameList[0],
                new ValidColumn(ImportDataType.Number, 
                                true, 
                                new Validation(VaildLineNo), 
                                true));//行号
            ColumnValidList.Add(
                ColumnNameList[1],
                new ValidColumn(ImportDataType.String, 
                                true, 
                                new Validation(VaildSn), 
                                true));//序列号
            ColumnValidList.Add(
                ColumnNameList[2],
                new ValidColumn(ImportDataType.Number, 
                                true, 
                                true));//确认数量
            return this;
        }

        /// <summary>
        /// Clears and drops the six lookup dictionaries. allLabels, allSns, LabelRules, hasSonSns
        /// and importSns are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (dicInvAdjustDetail != null)
            {
                dicInvAdjustDetail.Clear();
                dicInvAdjustDetail = null;
            }
            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }
            if (dicPackingLabelSn != null)
            {
                dicPackingLabelSn.Clear();
                dicPackingLabelSn = null;
            }
            if (dicItemPackageRule != null)
            {
                dicItemPackageRule.Clear();
                dicItemPackageRule = null;
            }
            if (dicItemPackageRuleDetail != null)
            {
                dicItemPackageRuleDetail.Clear();
                dicItemPackageRuleDetail = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
        }


        /// <summary>
        /// Per-cell check on the line-number column. It returns true on every path; a failure shows
        /// only as text appended to the row's message column. A line number is cached in
        /// dicInvAdjustDetail and dicItemPackageRuleDetail only after every check passes. A
        /// rejected line number is therefore looked up again on each row that uses it, while an
        /// accepted one costs a single set of queries for the whole import.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicInvAdjustDetail == null)
            {
                dicInvAdjustDetail = new Dictionary<string, InventoryAdjustDetail>();
            }
            if (dicItemPackageRuleDetail == null)
                dicItemPackageRuleDetail = new Dictionary<string, ItemPackageRuleDetail>();

            string lineNo = obj.ToString();
            // Only a row seen while the field is still 0 sets it. Later rows reuse that id
            // whatever their own _ParentId holds.
            if(InventoryAdjustId == 0)
                InventoryAdjustId = double.Parse(dr["_ParentId"].ToString());
            // A line number that was already accepted needs no further checks.
            if (dicInvAdjustDetail.ContainsKey(lineNo))
            {
                return true;
            }

            //库存调整单明细
            double id = InventoryAdjustId;
            InventoryAdjustDetail detail = this.Resolve<InventoryAdjustController>().GetInvAdjustDetailData(id, lineNo);
            if (detail == null)
            {
                messageTip = "行号对应明细不存在于系统;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // Only details in the Audit state can take serial numbers.
            if(detail.AdjustState != AdjustState.Audit)
            {
                messageTip = "明细行状态不是审批".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }


            //物料信息
            ItemStockData itemStockData = this.Resolve<ItemExtController>().GetItemStockData(detail.ItemId);
            // A null flag is treated the same as false.
            if (itemStockData.IsSerialNumber == null || itemStockData.IsSerialNumber == false)
            {
                messageTip = "明细行物料不是序列号管理物料".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //序列化的默认包装规则
            ItemPackageRule itemRule = this.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(detail.ItemId);
            if (itemRule == null)
            {
                messageTip = "明细行物料没有默认包装规则".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            EntityList<ItemPackageRuleDetail> itemRuleDetails = this.Resolve<PackageController>()
                .GetItemPackageRuleDetailsByRuleId(itemRule.Id, null, null,new EagerLoadOptions().LoadWithViewProperty());
            // The first rule detail marked as sequence is stored for this line. When
            // CreateInvSnDatas creates a label for an unknown serial number, it takes the packing
            // rule and packing unit from this detail.
            if (itemRuleDetails.Any(p => p.IsSequence))
            {
                dicInvAdjustDetail.Add(lineNo, detail);
                dicItemPackageRuleDetail.Add(lineNo, itemRuleDetails.FirstOrDefault(p => p.IsSequence));
            }
            else
            {
                messageTip = "明细行物料默认包装规则没有勾选“是否序列”的明细".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }

        /// <summary>
        /// 验证非跟踪序列号在序列号状态的状态和对应明细的物料、物料扩展属性、批次、库存状态、仓库、库位、LPN一致
        /// 调整可行性存此方法。
        /// 库存调整不存此方法。
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="snLabel"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual bool VaildSnOnhand(InventoryAdjustDetail dtl, LabelSnLocationData snLabel, string messageTip, DataRow dr)
        {
            // Hook for derived classes; the base version returns true for every input.
            return true;
        }

        /// <summary>
        /// 验证序列号对应的明细（跟踪序列号仓库、库位、LPN必须和明细）
        /// </summary>
        /// <param name="sn">序列号</param>
        /// <param name="invdetail">明细</param>
        /// <param name="labelData">序列号对应标签</param>
        /// <param name="qty">其对应标签的数量</param>
        private bool ValidSequenceSn(string sn, InventoryAdjustDetail invdetail, PackingLabelEx labelData, decimal qty,out string messageTip, DataRow dr)
        {
            // Checks a serial number with a tracked label against its state record and the
            // adjustment detail. It always returns true and reports failures through the row's
            // message column. allSns is loaded on first use from the state records of every
            // tracked label in allLabels, keyed by Sn, and reused for later rows; ToDictionary
            // throws if two records share a serial number. Failures found before the in-stock/out
            // branch return at once and leave the serial number out of both dictionaries. Failures
            // inside that branch only add a message, and the serial number is still recorded at
            // the end.
            messageTip = string.Empty;

            //序列号的标签
            List<string> lableNos = allLabels.Where(f => f.Value.IsSequence).Select(f => f.Key).ToList();
            //序列号是跟踪序列号
            if (allSns == null)
                allSns = this.Resolve<PackingLabelSnService>()
                    .GetLabelSnLocationDatas(lableNos).ToDictionary(p => p.Sn);
            //序列号不存在序列号状态表
            if (!allSns.ContainsKey(sn))
            {
                // A tracked label whose serial number has no state record in allSns lands here.
                messageTip = "标签在标签表存在，但序列号状态表不存在!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // Scrapping is read from the label, while the state checks that follow use the state
            // record.
            LabelSnLocationData label = allSns.FirstOrDefault(f => f.Key == sn).Value;
            if (labelData.IsScrapped)
            {
                messageTip = "序列号已报废!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //序列化状态表
            if (label.SNState != SNState.InStock && label.SNState != SNState.Out)
            {
                // Only serial numbers currently in stock or shipped out can be adjusted. Each of
                // these two states leads to its own branch below.
                messageTip = "序列号在序列号状态表的状态不为“入库、出库”之一!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            if (labelData.ItemId != invdetail.ItemId||
                labelData.ItemExtProp != invdetail.ItemExtProp ||
                labelData.Lot != invdetail.LotCode)
            {
                // Item, extended item property and lot code must all match the detail of the
                // imported line.
                messageTip = "序列号跟对应明细的物料、物料扩展属性、批次不一致!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
           
            if (label.SNState == SNState.InStock)
            {
                // For an in-stock serial number the confirmed quantity is the new quantity, so an
                // equal value would mean an adjustment of zero. For example, a label of 5 needs a
                // confirmed quantity of 3 or 7, which CreateInvSnDatas later turns into an
                // adjustment of -2 or +2.
                if(labelData.Qty == qty)
                {
                    messageTip = "序列号状态为入库，确认数量不能等于序列号本身数量!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                //仓库管理
                ItemStockData itemStockData = this.Resolve<ItemExtController>()
                    .GetItemStockData((double)labelData.ItemId);
                //非序列号管理
                if (itemStockData.SerialModel == SerialModel.NonSerial)
                {                 
                    // For items with SerialModel.NonSerial, the state record's warehouse, storage
                    // location and LPN must all equal the detail's. For
                    // SerialModel.WarehouseMessage only the warehouse is compared, and other
                    // models skip this step. The item data is fetched again for each in-stock
                    // serial number.
                    if (label.WarehouseId != invdetail.InvAdjustWarehouseId ||
                        label.StorageLocationId != invdetail.StorageLocationId ||
                        label.Lpn != invdetail.Lpn)
                    {
                        messageTip = "位置跟踪序列号，其对应的仓库、库位、LPN必须和明细对应的仓库、库位、LPN一致!".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
                //仓库管理
                else if (itemStockData.SerialModel == SerialModel.WarehouseMessage)
                {
                    if (label.WarehouseId != invdetail.InvAdjustWarehouseId)
                    {
                        messageTip = "收发验证序列号，其对应的仓库必须和明细对应的仓库一致!".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            else //label.SNState == SNState.Out
            {
                //序列号的状态为出库，确认数量要大于0
                if (qty <= 0)
                {
                    // For a shipped-out serial number, CreateInvSnDatas uses the confirmed
                    // quantity as the whole adjustment quantity, so it must be above zero.
                    messageTip = "序列号的状态为出库，确认数量必须大于0!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            // Add throws on a repeated key. VaildSn has already rejected a repeated serial number
            // before calling this method.
            dicPackingLabel.Add(sn, labelData);
            dicPackingLabelSn.Add(sn, label);
            return true;
        }

        /// <summary>
        /// 创建序列号验证的逻辑,----两个方法的公用的。
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="invdetail"></param>
        /// <param name="labelData"></param>
        /// <returns></returns>
        private bool ValidSequenceSn(string sn, InventoryAdjustDetail invdetail, PackingLabelEx labelData, decimal qty)
        {
            // Silent variant used by the view-model path. It returns true on every path and adds
            // no messages. A serial number is recorded in dicPackingLabel and dicPackingLabelSn
            // only when it passes the checks that come before the in-stock/out branch. Once it
            // gets that far, it is recorded whatever that branch finds.
            List<string> lableNos = allLabels.Where(f => f.Value.IsSequence).Select(f => f.Key).ToList();
            //序列号是跟踪序列号
            if (allSns == null)
                allSns = this.Resolve<PackingLabelSnService>()
                    .GetLabelSnLocationDatas(lableNos).ToDictionary(p => p.Sn);
            //序列号不存在序列号状态表
            if (!allSns.ContainsKey(sn))
            {
                return true;
            }

            LabelSnLocationData label = allSns.FirstOrDefault(f => f.Key == sn).Value;
            if (labelData.IsScrapped)
            {
                return true;
            }
            //序列化状态表
            if (label.SNState != SNState.InStock && label.SNState != SNState.Out)
            {
                //序列号在序列号状态表的状态不为“入库、出库”之一!
                return true;
            }

            if (labelData.ItemId != invdetail.ItemId ||
                labelData.ItemExtProp != invdetail.ItemExtProp ||
                labelData.Lot != invdetail.LotCode)
            {
                //序列号跟对应明细的物料、物料扩展属性、批次不一致!
                return true;
            }

            //序列化状态表
            if (label.SNState == SNState.InStock)
            {
                // An equal quantity returns here, before the serial number is recorded.
                if (labelData.Qty == qty)
                {
                    //序列号状态为入库，确认数量不能等于序列号本身数量!
                    return true;
                }

                //仓库管理
                ItemStockData itemStockData = this.Resolve<ItemExtController>()
                    .GetItemStockData((double)labelData.ItemId);
                //非序列号管理
                if (itemStockData.SerialModel == SerialModel.NonSerial)
                {
                    if (label.WarehouseId != invdetail.InvAdjustWarehouseId ||
                        label.StorageLocationId != invdetail.StorageLocationId ||
                        label.Lpn != invdetail.Lpn)
                    {
                        //位置跟踪序列号，其对应的仓库、库位、LPN必须和明细对应的仓库、库位、LPN一致!
                    }
                }
                //仓库管理
                else if (itemStockData.SerialModel == SerialModel.WarehouseMessage)
                {
                    if (label.WarehouseId != invdetail.InvAdjustWarehouseId)
                    {
                        //收发验证序列号，其对应的仓库必须和明细对应的仓库一致!
                    }
                }
            }
            else //label.SNState == SNState.Out
            {
                //序列号的状态为出库，确认数量要大于0
                if (qty <= 0)
                {
                    //序列号的状态为出库，确认数量必须大于0!
                }
            }
            dicPackingLabel.Add(sn, labelData);
            dicPackingLabelSn.Add(sn, label);
            return true;
        }

        /// <summary>
        /// 导入的序列号的检查。
        /// </summary>
        /// <returns></returns>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            // Per-cell check on the serial-number column. It reads the line number and confirmed
            // quantity from the same row by column position, always returns true, and reports
            // failures through the message column. It depends on PreBusinessDataHandle having
            // filled allLabels and hasSonSns, and on VaildLineNo having put this row's line number
            // into dicInvAdjustDetail.
            messageTip = string.Empty;
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            if (dicPackingLabelSn == null)
            {
                dicPackingLabelSn = new Dictionary<string, LabelSnLocationData>();
            }
            if (LabelRules == null)
                LabelRules = new List<LabelRuleData>();


            string sn = obj.ToString();
            string lineNo = dr[this.ColIndex(ColumnNameList[0])].ToString();
            // decimal.Parse throws if the cell is empty or not a number.
            decimal qty = decimal.Parse(dr[this.ColIndex(ColumnNameList[2])].ToString());

            // Zero is allowed. For an in-stock serial number with a label of 5, a confirmed
            // quantity of 0 later gives an adjustment of -5.
            if(qty < 0)
            {
                messageTip = "确认数量必须大于等于0".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            //是否存在相同的序列号
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = ",[{0}]已经存在，不能再导入;".L10nFormat( sn);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            //如果没有，认为是非跟踪序列号
            if (!allLabels.ContainsKey(sn))
            {
                // A serial number with no existing label is accepted without further checks. The
                // write step creates a label and a state record for it.
                dicPackingLabel.Add(sn, null);
                return true;
            }
            // The key is known to be present, so this returns the label itself.
            PackingLabelEx labelData = allLabels.FirstOrDefault(a => a.Key == sn).Value;

            //明细信息
            InventoryAdjustDetail detail = dicInvAdjustDetail.GetValue(lineNo);
            // A missing detail means VaildLineNo did not accept this line number.
            if (detail == null)
            {
                messageTip = "明细不存在行号[{0}]!".L10nFormat(lineNo); 
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // A false result from the overridable quantity hook ends the check for this row. No
            // message is added here, and the serial number is left out of dicPackingLabel.
            if (!VaildSnConfirmQty(labelData, qty, dr))
            {
                return true;
            }

            //是否跟踪序列号
            if (labelData.IsSequence)
            {
                //验证序列号对应的明细（跟踪序列号仓库、库位、LPN必须和明细）
                bool result = ValidSequenceSn(sn, detail, labelData, qty, out messageTip, dr);
                // ValidSequenceSn always returns true, so tracked serial numbers stop here.
                // Recording them in the dictionaries is left to ValidSequenceSn.
                if (result)
                {
                    return true;
                }
            }
            else
            {
                // The rest of the method handles labels that exist but are not tracked.
                if (labelData.IsScrapped)
                {
                    //非跟踪序列号报废，不允许导入
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号已报废!".L10N());
                    return true;
                }

                //序列号Ent_Code ，取查看是否有children, 不管是跟踪和非跟踪不能有children
                if (this.hasSonSns.Contains(sn))
                {
                    // hasSonSns is filled by PreBusinessDataHandle from
                    // GetLabelBaseDatasByParentNos for the imported serial numbers.
                    messageTip = "序列号不能有下级包装!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号不能有下级包装!".L10N());
                    return true;
                }
                // Looks up cached rule data by packing unit and packing rule; .Value throws if
                // either id on the label is null. On a miss, the rule detail is fetched once and
                // cached, so later serial numbers with the same pair reuse it.
                LabelRuleData labelRule = LabelRules.FirstOrDefault(f => f.PackingTypeId == labelData.PackingTypeId.Value &&
                                                                         f.PackRuleId == labelData.ItemPackageRuleId.Value);
                if (labelRule == null)
                {
                    ItemPackageRuleDetail ruleDetail = this.Resolve<PackageController>().GetItemPackageRuleDetailData
                                                          (labelData.ItemPackageRuleId.Value, labelData.PackingTypeId.Value);

                    labelRule = new LabelRuleData()
                    {
                        PackRuleId = labelData.ItemPackageRuleId.Value,
                        PackRuleDtlId = ruleDetail.Id,
                        PackingTypeId = labelData.PackingTypeId.Value,
                        IsSeq = ruleDetail.IsSequence
                    };
                    LabelRules.Add(labelRule);
                }
                // A label whose packing unit is not marked as sequence in its rule is rejected.
                // Item, extended property and lot are compared only when the unit is marked.
                if (!labelRule.IsSeq)
                {
                    messageTip = "序列号包装单位对应包装规则明细“是否序列”没有勾选!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    //非跟踪序列号对应的物料跟明细的物料、物料号扩展、批次、对应的明细不匹配
                    if (labelData.ItemId != detail.ItemId ||
                        labelData.ItemExtProp != detail.ItemExtProp ||
                        labelData.Lot != detail.LotCode)
                    {
                        messageTip = "序列号跟对应明细的物料、物料扩展属性、批次不一致!".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
                // The label is recorded even when a message was added above; that message alone is
                // enough to block the save.
                dicPackingLabel.Add(sn, labelData);
            }
            return true;
        }

        /// <summary>
        /// 验证序列号确认数量
        /// </summary>
        /// <param name="packingLabelEx">序列号标签</param>
        /// <param name="qty">确认数量</param>
        public virtual bool VaildSnConfirmQty(PackingLabelEx packingLabelEx, decimal qty, DataRow dr)
        {
            // Hook for derived classes; the base version accepts every quantity.
            return true;
        }

        /// <summary>
        /// 创建ItemStockAdjust对象。
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        private PackingLabelEx CeatePackingLabelEx(InventoryAdjustDetail detail, InventoryAdjustSn invSn,AsnDetail asnDetail,
                                                   ItemPackageRuleDetail ruleDetail, bool isLocation, decimal confirmQty, string sn)
        {
            //标签
            PackingLabelEx pl = new PackingLabelEx()
            {
                ItemId = detail.ItemId,
                //箱码
                AsnNo = asnDetail?.AsnNo,
                //何箱号行
                SourceData = asnDetail?.LineNo,
                //批次
                Lot = detail.Lot.Code,
                //生产日期
                ProductionDate = detail.Lot.LotAtt01,
                //失效日期
                InvalidDate = detail.Lot.LotAtt02, 
                //采集时间
                CollectTime= detail.Lot.LotAtt03,
                //生产批次
                ProductBatch = detail.Lot.LotAtt04,
                //拓展批次字段
                LotAtt05= detail.Lot.LotAtt05,
                //拓展批次字段
                LotAtt06 = detail.Lot.LotAtt06,
                //拓展批次字段
                LotAtt07 = detail.Lot.LotAtt07,
                //拓展批次字段
                   LotAtt08 = detail.Lot.LotAtt08,
                //拓展批次字段
                   LotAtt09 = detail.Lot.LotAtt09,
                //拓展批次字段
                   LotAtt10 = detail.Lot.LotAtt10,
                //拓展批次字段
                   LotAtt11 = detail.Lot.LotAtt11,
                //拓展批次字段
                   LotAtt12 = detail.Lot.LotAtt12,
                //采集日期
                GenerateDate = DateTime.Now,
                //是否序列号管理
                IsSequence = true,
                //物料扩展属性
                ItemExtProp = detail.ItemExtProp,
                //序列号
                No = sn,
                //包装规则
                ItemPackageRuleId = ruleDetail.ItemPackageRuleId,
                //包装单位
                PackingTypeId = ruleDetail.PackageUnitId,
                //单据编号
                OrderNo = detail.InvAdjustNo,
                //ASN创建时间
                AsnCreateTime = asnDetail?.CreateDate,
                //数量为ASN的接收数量，如果没有ASN为标签的数量
                Qty = confirmQty,
                //SourceId=明细Id
                SourceId = detail.Id,
                //来源类型
                SourceType = "库存调整序列号导入"
            };

            //序列号跟继承
            invSn.AdjustQty = confirmQty;
            // The label is built for a serial number that has no label yet. Lot attributes are
            // copied from the detail's lot, packing rule and unit come from the line's sequence
            // rule detail, and GenerateDate is set to the current local time. invSn.AdjustQty
            // receives the confirmed quantity, which is the whole adjustment for a new serial
            // number. These two assignments replace the ASN number and ASN line set in the
            // initializer with the adjustment number and line. After that, only AsnCreateTime
            // still comes from asnDetail.
            pl.AsnNo = detail.InvAdjustNo;
            pl.SourceData = detail.LineNo;
            return pl;
        }

        /// <summary>
        /// Inserts one label through PackingLabelExService with OperateType.消息导入. The method is
        /// virtual, so a derived class can replace how a single label is stored.
        /// </summary>
        public virtual void SavePackingLabelEx(PackingLabelEx packingLabelEx)
        {
            this.Resolve<PackingLabelExService>().InsertPackingLabels(new EntityList<PackingLabelEx>() { packingLabelEx }, OperateType.消息导入, null);
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Write step of the sheet path. Nothing is saved when there are no rows or when any
            // row has text in the message column, so one failed row blocks the whole import.
            if (drs.Count() == 0)
                return;
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;

            // Cells are read by position through ColIndex and Field<string>, so these three
            // columns must hold strings in ColumnNameList order.
            IEnumerable<(string LineNo, string Sn,string Qty,DataRow dr)> datas = drs.Select(g => (g.Field<string>(ColIndex("行号")), g.Field<string>(ColIndex("序列号")), g.Field<string>(ColIndex("确认数量")), g));

            #region 得到必要数据
            PackingLabelSnService labelSnService = this.Resolve<PackingLabelSnService>();
            //库存调整单Id
            double invAdjustId = InventoryAdjustId;
            // The id comes from the first row's ParentId column and replaces the value taken from
            // the field. If the text does not parse, TryParse leaves 0.
            string k = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double.TryParse(k, out invAdjustId);
            //调整单
            List<InventoryAdjustSn> invSns = this.Resolve<InventoryAdjustController>()
                .GetInventoryAdjustSns(invAdjustId, null).ToList();
            //最大行号
            int maxLineNo = invSns.Count > 0 ? invSns.Max(c => int.Parse(c.LineNo)) : 0;
            //库位Sn导入后修改的字典。
            Dictionary<SNState, List<double>> snStateDic = new Dictionary<SNState, List<double>>();
            //ASN明细数据
            List<AsnDetailData> asnDetailDatas = new List<AsnDetailData>();
            #endregion
            // The inserts and state updates run inside one transaction scope, which is completed
            // only after all of them have run.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                EntityList<InventoryAdjustSn> invsns = new EntityList<InventoryAdjustSn>();
                EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
                EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
                
                
                // Reserves one label id per serial number collected by PreBusinessDataHandle. The
                // loop takes the next id for every row, whether or not that row creates a label,
                // so the number of rows must not exceed importSns.Count or idList[index] throws.
                List<double> idList = this.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(importSns.Count);
                int index = 0;
                datas.ForEach(p => {
                    double labelId = idList[index];
                    InvSnImportData item = new InvSnImportData() { Qty = p.Qty, Sn = p.Sn, LineNo = p.LineNo };
                    //连接数据，并且检查
                    CreateInvSnDatas(item, ++maxLineNo, invAdjustId, labelId, labels, invsns, labelSns, asnDetailDatas, snStateDic);
                    // The index advances once per row, keeping row and reserved id in step.
                    index++;
                });
                //保存
                this.Resolve<CommonController>().BatchInsertSave(labels, true);
                //保存
                this.Resolve<CommonController>().BatchInsertSave(labelSns, true);
                //保存
                this.Resolve<CommonController>().BatchInsertSave(invsns, true);
                //处理序列号的状态
                if (snStateDic.Count > 0)
                {
                    // Labels, state records and adjustment lines are inserted first, in that
                    // order. Tracked serial numbers are then updated with one call per target
                    // state. For example, two in-stock records with ids 11 and 12 and one
                    // shipped-out record with id 20 give {Adjust: [11, 12], OutAdjust: [20]} and
                    // two updates.
                    snStateDic.ForEach(item=> 
                    {
                        labelSnService.UpdatePackingLabelSns(item.Value, query =>
                            query.Set(p => p.SNState, item.Key));
                    });
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 库存调整导入
        /// </summary>
        /// <param name="inventorySnViewModels"></param>
        /// <returns></returns>
        private bool VaildSn(List<InventorySnViewModel> inventorySnViewModels)
        {
            // Silent version of VaildSn for the view-model path. It skips a failing entry instead
            // of reporting it and always returns true. Its only effect is filling dicPackingLabel
            // and, through ValidSequenceSn, dicPackingLabelSn, which CreateInvAdjustInvSnDatas
            // reads. Unlike the sheet version, it does not call VaildSnConfirmQty. Its non-tracked
            // branch caches the rule data but does not record the label in dicPackingLabel.
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            if (dicPackingLabelSn == null)
            {
                dicPackingLabelSn = new Dictionary<string, LabelSnLocationData>();
            }
            if (LabelRules == null)
                LabelRules = new List<LabelRuleData>();

            foreach (var item in inventorySnViewModels)
            {
                string sn = item.Sn;
                string lineNo = item.LineNo;
                // decimal.Parse throws on an empty or non-numeric Qty. That ends the whole call
                // before the transaction starts, so nothing is saved.
                decimal qty= decimal.Parse(item.Qty);

                if (qty < 0)
                {
                    continue;
                }

                //是否存在相同的序列号
                if (dicPackingLabel.ContainsKey(sn))
                {
                    continue;
                }

                //如果没有，认为是非跟踪序列号
                if (!allLabels.ContainsKey(sn))
                {
                    // Unknown serial numbers are recorded with a null label.
                    dicPackingLabel.Add(sn, null);
                    continue;
                }
                PackingLabelEx labelData = allLabels.FirstOrDefault(a => a.Key == sn).Value;

                //明细信息
                InventoryAdjustDetail detail = dicInvAdjustDetail.GetValue(lineNo);
                if (detail == null)
                {
                    continue;
                }

                //是否跟踪序列号
                if (labelData.IsSequence)
                {
                    //验证序列号对应的明细（跟踪序列号仓库、库位、LPN必须和明细）
                    bool result = ValidSequenceSn(sn, detail, labelData, qty);
                }
                else
                {
                    if (labelData.IsScrapped)
                    {
                        //非跟踪序列号报废，不允许导入
                        continue;
                    }

                    //序列号Ent_Code ，取查看是否有children, 不管是跟踪和非跟踪不能有children
                    if (this.hasSonSns.Contains(sn))
                    {
                        //序列号不能有下级包装!
                        continue;
                    }
                    // Fetches and caches the rule data the same way VaildSn does; .Value throws if
                    // the label lacks a packing unit or rule id.
                    LabelRuleData labelRule = LabelRules.FirstOrDefault(f => f.PackingTypeId == labelData.PackingTypeId.Value &&
                                                                             f.PackRuleId == labelData.ItemPackageRuleId.Value);
                    if (labelRule == null)
                    {
                        ItemPackageRuleDetail ruleDetail = this.Resolve<PackageController>().GetItemPackageRuleDetailData
                                                              (labelData.ItemPackageRuleId.Value, labelData.PackingTypeId.Value);

                        labelRule = new LabelRuleData()
                        {
                            PackRuleId = labelData.ItemPackageRuleId.Value,
                            PackRuleDtlId = ruleDetail.Id,
                            PackingTypeId = labelData.PackingTypeId.Value,
                            IsSeq = ruleDetail.IsSequence
                        };
                        LabelRules.Add(labelRule);
                    }

                    //非跟踪序列号对应的物料跟明细的物料、物料号扩展、批次、对应的明细不匹配
                    if (labelData.ItemId != detail.ItemId ||
                        labelData.ItemExtProp != detail.ItemExtProp ||
                        labelData.Lot != detail.LotCode)
                    {
                        //序列号跟对应明细的物料、物料扩展属性、批次不一致!
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Write path for view models with an explicit adjustment id. The parameter hides the field
        /// of the same name, and importSns here is a local list, so neither field is used for these
        /// values. The allLabels and hasSonSns fields are overwritten for the given serial numbers.
        /// The method builds the line-number dictionaries from every detail of the adjustment,
        /// fills the serial dictionaries through the silent VaildSn, then creates and saves the
        /// rows in one transaction scope.
        /// </summary>
        public void ProcessBusinessDataHandle(List<InventorySnViewModel> inventorySnViewModels, double InventoryAdjustId)
        {
            var importSns = inventorySnViewModels.Select(TempN => TempN.Sn).ToList();
            // ToDictionary throws if two labels share the same No.
            allLabels = this.Resolve<PackingLabelExService>()
                    .GetPackingLabels(importSns).ToDictionary(p => p.No);

            hasSonSns = this.Resolve<PackingLabelExService>()
                .GetLabelBaseDatasByParentNos(importSns).Select(f => f.No).ToList();

            // Every detail of the adjustment is loaded, with no filter on its state.
            EntityList<InventoryAdjustDetail> details = DB.Query<InventoryAdjustDetail>().Where(w => w.InventoryAdjustId == InventoryAdjustId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var Iteams = details.Select(TempN=> TempN.ItemId).Distinct().ToList(); 
            dicItemPackageRuleDetail = new Dictionary<string, ItemPackageRuleDetail>();

            // A line gets an entry in dicItemPackageRuleDetail only when its item is
            // serial-managed and its default rule has a sequence detail, the same conditions
            // VaildLineNo applies. Other lines are skipped without any message, and Add throws if
            // two such details share a line number.
            foreach (var item in details)
            {
                //物料信息
                ItemStockData itemStockData = this.Resolve<ItemExtController>().GetItemStockData(item.ItemId);
                if (itemStockData.IsSerialNumber == null || itemStockData.IsSerialNumber == false)
                {
                    continue;
                }
                //序列化的默认包装规则
                ItemPackageRule itemRule = this.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(item.ItemId);
                if (itemRule == null)
                {
                    continue;
                }
                EntityList<ItemPackageRuleDetail> itemRuleDetails = this.Resolve<PackageController>()
                    .GetItemPackageRuleDetailsByRuleId(itemRule.Id, null, null, new EagerLoadOptions().LoadWithViewProperty());
                if (itemRuleDetails.Any(p => p.IsSequence))
                {
                    dicItemPackageRuleDetail.Add(item.LineNo, itemRuleDetails.FirstOrDefault(p => p.IsSequence));
                }
                else
                {
                    continue;
                }
            }

            // Unlike VaildLineNo, every detail is added whatever its state or item. ToDictionary
            // throws on a repeated line number.
            dicInvAdjustDetail = details.ToDictionary(TempN => TempN.LineNo, TempN => TempN);

            // The return value is always true and is not read. The call matters only for the
            // dictionaries it fills.
            VaildSn(inventorySnViewModels);
            // The full input list is processed, including entries that VaildSn skipped.
            List<InventorySnViewModel> result = inventorySnViewModels;


            #region 得到必要数据
            PackingLabelSnService labelSnService = this.Resolve<PackingLabelSnService>();
            //库存调整单Id
            double invAdjustId = InventoryAdjustId;

            List<InventoryAdjustSn> invSns = this.Resolve<InventoryAdjustController>()
                .GetInventoryAdjustSns(invAdjustId, null).ToList();
            //最大行号
            int maxLineNo = invSns.Count > 0 ? invSns.Max(c => int.Parse(c.LineNo)) : 0;
            //库位Sn导入后修改的字典。
            Dictionary<SNState, List<double>> snStateDic = new Dictionary<SNState, List<double>>();
            //ASN明细数据
            List<AsnDetailData> asnDetailDatas = new List<AsnDetailData>();
            #endregion
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                EntityList<InventoryAdjustSn> invsns = new EntityList<InventoryAdjustSn>();
                EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
                EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
                // One label id is reserved per view model, counted from the local importSns list.
                List<double> idList = this.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(importSns.Count);
                int index = 0;
                result.ForEach(p => {
                    double labelId = idList[index];
                    InvSnImportData item = new InvSnImportData() { Qty = p.Qty, Sn = p.Sn, LineNo = p.LineNo };
                    //连接数据，并且检查
                    CreateInvAdjustInvSnDatas(item, ++maxLineNo, invAdjustId, labelId, labels, invsns, labelSns, asnDetailDatas, snStateDic);
                    index++;
                });
                //批量保存
                this.Resolve<CommonController>().BatchInsertSave(labels, true);
                //批量保存
                this.Resolve<CommonController>().BatchInsertSave(labelSns, true);
                //批量保存
                this.Resolve<CommonController>().BatchInsertSave(invsns, true);
                //处理序列号的状态
                if (snStateDic.Count > 0)
                {
                    // One bulk state update per target state, as on the sheet path.
                    snStateDic.ForEach(item =>
                    {
                        labelSnService.UpdatePackingLabelSns(item.Value, query =>
                            query.Set(p => p.SNState, item.Key));
                    });
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 创建序列号数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="maxLineNo"></param>
        /// <param name="invAdjustId"></param>
        /// <param name="snId"></param>
        /// <param name="labels"></param>
        /// <param name="invsns"></param>
        /// <param name="labelSns"></param>
        /// <param name="asnDetailDatas"></param>
        private void CreateInvSnDatas(InvSnImportData data, int maxLineNo, double invAdjustId, double snId,EntityList<PackingLabelEx> labels,
            EntityList<InventoryAdjustSn> invsns,EntityList<PackingLabelSn> labelSns,List<AsnDetailData> asnDetailDatas,
            Dictionary<SNState, List<double>> snStateDic)
        {
            // Turns one accepted sheet row into an adjustment serial line. Depending on the serial
            // number, it also adds a new label and state record (no label yet), a new state record
            // (existing non-tracked label), or a queued state change (tracked label). It reads the
            // dictionaries filled by the validators and appends to the lists passed in; nothing is
            // saved here.
            decimal qty = decimal.Parse(data.Qty);
            InventoryAdjustDetail detail = dicInvAdjustDetail.GetValue(data.LineNo);
            if (detail == null)
                throw new Domain.Validation.ValidationException("字典没有行号[{0}]对应的明细".L10nFormat(data.LineNo));

            // VaildLineNo stores this together with the detail, so a line number found above also
            // has its rule detail here.
            ItemPackageRuleDetail ruleDetail = dicItemPackageRuleDetail.GetValue(data.LineNo);

            //序列号对应的ASN明细
            AsnDetail asnDetail = null;

            //得到对应的ASN的明细
            AsnDetailData asnDetailData = asnDetailDatas.FirstOrDefault(a => a.DetailId == detail.Id);
            // asnDetailDatas caches, per adjustment detail id, the location flag and the ASN
            // detail found by item, extended property and lot code, so each detail is looked up
            // once per call. isLocation is true only for a serial-managed item with
            // SerialModel.NonSerial. It decides whether new state records carry the detail's
            // storage location and LPN.
            if (asnDetailData == null)
            {
                bool isLocation = false;
                ItemStockData itemStockData = this.Resolve<ItemExtController>().GetItemStockData(detail.ItemId);
                if (itemStockData != null &&
                   itemStockData.IsSerialNumber == true &&
                   itemStockData.SerialModel == SerialModel.NonSerial)
                    isLocation = true;
                asnDetail = this.Resolve<AsnService>().GetAsnDetailForInvAdjustImport(
                    detail.ItemId, detail.ItemExtProp, detail.LotCode);
                asnDetailData = new AsnDetailData()
                {
                    DetailId = detail.Id,
                    AsnDetail = asnDetail,
                    IsLocation = isLocation
                };
                asnDetailDatas.Add(asnDetailData);
            }
            else
            {
                asnDetail = asnDetailData.AsnDetail;
            }

            //获取序列号标签
            PackingLabelEx packingLabel = dicPackingLabel.GetValue(data.Sn);
            dicPackingLabelSn.TryGetValue(data.Sn, out LabelSnLocationData snLabel);
            // Qty starts as the confirmed quantity and is replaced by the label quantity when a
            // label exists. ConfirmQty always keeps the imported value.
            InventoryAdjustSn invSn = new InventoryAdjustSn()
            {
                LineNo = detail.LineNo.ToString(),
                InventoryAdjustDetailId = detail.Id,
                InventoryAdjustId = invAdjustId,
                ItemId = detail.ItemId,
                No = data.Sn,
                //序列号的数量
                Qty = qty,
                PackageNo = packingLabel?.PackageNo,
                ConfirmQty =decimal.Parse(data.Qty),
            };
            //不存在序列号------非跟踪序列号
            if (packingLabel == null)
            {
                //尝试增加序列号标签。
                //默认为跟踪
                PackingLabelEx newPack = this.CeatePackingLabelEx(detail, invSn, asnDetail, ruleDetail, 
                    asnDetailData.IsLocation, qty, data.Sn);
                //序列号跟其ROOTId为自身的Id值
                newPack.Id = snId;
                // The new label is its own root and uses the id reserved by the caller. Id must be
                // set before AddPackingLabelSn runs so that the state record points at this label.
                newPack.RootId = newPack.Id;
                labels.Add(newPack);

                //新建序列号状态
                labelSns.Add(AddPackingLabelSn(data.Sn, detail, newPack, asnDetailData.IsLocation));
            }
            else
            {
                // From here on, Qty holds the label quantity, which is the base for the in-stock
                // AdjustQty.
                invSn.Qty = packingLabel.Qty;
                //跟踪序列号
                if (packingLabel.IsSequence)
                {
                    //在库
                    if (snLabel.SNState == SNState.InStock)
                    {
                        // In stock: the state becomes Adjust and AdjustQty is the difference; for
                        // example, a label of 5 confirmed at 3 gives -2. Because the state is
                        // changed first, the shipped-out check below no longer matches for the
                        // same serial number.
                        snLabel.SNState = SNState.Adjust;
                        invSn.OldState = SNState.InStock;
                        //明细--- 
                        invSn.AdjustQty = qty- packingLabel.Qty;
                    }
                    //出库
                    if (snLabel.SNState == SNState.Out)
                    {
                        //调整出库--50
                        snLabel.SNState = SNState.OutAdjust;
                        // Shipped out: the state becomes OutAdjust, and the full confirmed
                        // quantity is the adjustment.
                        invSn.OldState = SNState.Out;
                        invSn.AdjustQty = qty;
                    }

                    // The change on snLabel only touches the in-memory object. The database is
                    // updated later from these groups of ids, keyed by new state.
                    if (snStateDic.ContainsKey(snLabel.SNState))
                    {
                        snStateDic[snLabel.SNState].Add(snLabel.Id);
                    }
                    else
                    {
                         snStateDic.Add(snLabel.SNState,new List<double>() { snLabel.Id });
                    }
                }
                else
                {
                    //非跟踪序列号，创建序列号状态。
                    labelSns.Add(AddPackingLabelSn(data.Sn, detail, packingLabel, asnDetailData.IsLocation));
                    // A non-tracked label is kept and gets a new state record in Create state; the
                    // whole confirmed quantity is the adjustment.
                    invSn.AdjustQty = qty;
                }
            }
            // Each row that reaches this point adds one adjustment serial line.
            invsns.Add(invSn);
        }

        /// <summary>
        /// 创建序列号数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="maxLineNo"></param>
        /// <param name="invAdjustId"></param>
        /// <param name="snId"></param>
        /// <param name="labels"></param>
        /// <param name="invsns"></param>
        /// <param name="labelSns"></param>
        /// <param name="asnDetailDatas"></param>
        private void CreateInvAdjustInvSnDatas(InvSnImportData data, int maxLineNo, double invAdjustId,double snId, EntityList<PackingLabelEx> labels,
           EntityList<InventoryAdjustSn> invsns, EntityList<PackingLabelSn> labelSns, List<AsnDetailData> asnDetailDatas,
           Dictionary<SNState, List<double>> snStateDic)
        {
            // Counterpart of CreateInvSnDatas for the view-model path, with the same lookups and
            // state transitions. It differs in what it adds. A serial number without a label adds
            // nothing. A tracked one adds the adjustment serial line and queues its state change.
            // A non-tracked one adds only a new state record.
            decimal qty = decimal.Parse(data.Qty);
            InventoryAdjustDetail detail = dicInvAdjustDetail.GetValue(data.LineNo);
            if (detail == null)
                throw new Domain.Validation.ValidationException("字典没有行号[{0}]对应的明细".L10nFormat(data.LineNo));

            // On this path dicItemPackageRuleDetail is filled separately from dicInvAdjustDetail,
            // so a line can have a detail but no rule detail.
            ItemPackageRuleDetail ruleDetail = dicItemPackageRuleDetail.GetValue(data.LineNo);

            //序列号对应的ASN明细
            AsnDetail asnDetail = null;

            //得到对应的ASN的明细
            AsnDetailData asnDetailData = asnDetailDatas.FirstOrDefault(a => a.DetailId == detail.Id);
            // Same per-detail cache and location flag as in CreateInvSnDatas.
            if (asnDetailData == null)
            {
                bool isLocation = false;
                ItemStockData itemStockData = this.Resolve<ItemExtController>().GetItemStockData(detail.ItemId);
                if (itemStockData != null &&
                   itemStockData.IsSerialNumber == true &&
                   itemStockData.SerialModel == SerialModel.NonSerial)
                    isLocation = true;
                asnDetail = this.Resolve<AsnService>().GetAsnDetailForInvAdjustImport(
                    detail.ItemId, detail.ItemExtProp, detail.LotCode);
                asnDetailData = new AsnDetailData()
                {
                    DetailId = detail.Id,
                    AsnDetail = asnDetail,
                    IsLocation = isLocation
                };
                asnDetailDatas.Add(asnDetailData);
            }
            else
            {
                asnDetail = asnDetailData.AsnDetail;
            }

            //获取序列号标签
            PackingLabelEx packingLabel = dicPackingLabel.GetValue(data.Sn);
            dicPackingLabelSn.TryGetValue(data.Sn, out LabelSnLocationData snLabel);
            InventoryAdjustSn invSn = new InventoryAdjustSn()
            {
                LineNo = detail.LineNo.ToString(),
                InventoryAdjustDetailId = detail.Id,
                InventoryAdjustId = invAdjustId,
                ItemId = detail.ItemId,
                No = data.Sn,
                //序列号的数量
                Qty = qty,
                PackageNo = packingLabel?.PackageNo,
                ConfirmQty = decimal.Parse(data.Qty),
            };
            //不存在序列号------非跟踪序列号
            if (packingLabel == null)
            {
                // Nothing is created for this entry, and the label id reserved for it stays
                // unused.
                return;
            }
            else
            {
                invSn.Qty = packingLabel.Qty;
                //跟踪序列号
                if (packingLabel.IsSequence)
                {
                    //在库
                    if (snLabel.SNState == SNState.InStock)
                    {
                        // Same transition as on the sheet path: InStock becomes Adjust, with the
                        // difference as AdjustQty.
                        snLabel.SNState = SNState.Adjust;
                        invSn.OldState = SNState.InStock;
                        //明细--- 
                        invSn.AdjustQty = qty - packingLabel.Qty;
                    }
                    //出库
                    if (snLabel.SNState == SNState.Out)
                    {
                        //调整出库--50
                        snLabel.SNState = SNState.OutAdjust;
                        // Out becomes OutAdjust, with the full confirmed quantity as the
                        // adjustment.
                        invSn.OldState = SNState.Out;
                        invSn.AdjustQty = qty;
                    }

                    if (snStateDic.ContainsKey(snLabel.SNState))
                    {
                        snStateDic[snLabel.SNState].Add(snLabel.Id);
                    }
                    else
                    {
                        snStateDic.Add(snLabel.SNState, new List<double>() { snLabel.Id });
                    }
                    // Only this branch adds the adjustment serial line.
                    invsns.Add(invSn);
                }
                else
                {
                    //非跟踪序列号，创建序列号状态。
                    labelSns.Add(AddPackingLabelSn(data.Sn, detail, packingLabel, asnDetailData.IsLocation));
                    // The state record is queued for insert; invSn is not added to invsns in this
                    // branch.
                    invSn.AdjustQty = qty;
                }
            }

        }

        /// <summary>
        /// 增加序列号
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="detail"></param>
        /// <param name="packingLabel"></param>
        /// <param name="isLocation"></param>
        /// <returns></returns>
        private PackingLabelSn AddPackingLabelSn(string sn, InventoryAdjustDetail detail, PackingLabelEx packingLabel, bool isLocation)
        {
            // Builds a state record in Create state for a serial number on the given label. Empty
            // project, task and storer codes are stored as "*". Storage location and LPN are
            // copied from the detail only when isLocation is true; otherwise they are null and an
            // empty string. Warehouse and on-hand state always come from the detail.
            PackingLabelSn labelSn = new PackingLabelSn()
            {
                Sn = sn,
                ItemId = detail.ItemId,
                PackingLabelId = packingLabel.Id,
                ProjectNo = detail.ProjectNo.IsNotEmpty() ? detail.ProjectNo : "*",
                TaskNo = detail.TaskNo.IsNotEmpty() ? detail.TaskNo : "*",
                SNState = SNState.Create,
                StorerCode = detail.StorerCode.IsNotEmpty() ? detail.StorerCode : "*",
                WarehouseId = detail.InvAdjustWarehouseId,
                StorageLocationId = isLocation ? detail?.StorageLocationId : default(double?),
                Lpn = isLocation ? detail?.Lpn : string.Empty,
                OnhandState = detail.OnhandState
            };

            return labelSn;
        }

        /// <summary>
        /// 返回列索引。
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in ColumnNameList, which makes the DataRow indexer throw.
            // Cell positions therefore follow the list order 行号, 序列号, 确认数量.
            return ColumnNameList.IndexOf(columnName);
        }

        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends rather than replaces, so several failures on one row are joined into one
            // message. Any non-empty result stops ProcessBusinessDataHandle(DataRow[]) from
            // saving.
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// 预处理。
        /// </summary>
        /// <param name="dt"></param>
        public void PreBusinessDataHandle(DataTable dt)
        {
            // The loading runs only once per instance, while allLabels is still null. It collects
            // every row's serial number into importSns, then loads the existing labels for those
            // serial numbers keyed by No, plus the list used for the lower-level packaging check.
            // VaildSn and ProcessBusinessDataHandle(DataRow[]) read allLabels and importSns, so
            // this must run before them.
            if (allLabels == null)
            {
                //字典
                foreach (DataRow dr in dt.Rows)
                {
                    // Read by position, so the sheet must keep the serial number in its second
                    // column.
                    importSns.Add(dr[1].ToString());
                }

                allLabels = this.Resolve<PackingLabelExService>()
                    .GetPackingLabels(importSns).ToDictionary(p => p.No);

                hasSonSns = this.Resolve<PackingLabelExService>()
                    .GetLabelBaseDatasByParentNos(importSns).Select(f => f.No).ToList();
            }
        }
    }
}
