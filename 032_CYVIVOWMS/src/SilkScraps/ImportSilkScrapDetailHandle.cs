/*
 * Imports rows of scrap-detail data for one silk scrap order. Each row gives an item code, a
 * serial label, a lot, a scrap quantity, and optionally a scrap item, a cost center and a remark.
 * CreaetColumnValid registers the per-column rules. The item and label validators then run row by
 * row: they cache each found item and each accepted label in two dictionaries and append any error
 * text to the row's message column. ProcessBusinessDataHandle reads those same dictionaries, so it
 * must run on the same instance after validation; for an error-free group it deletes the order's
 * existing details and, in one transaction, saves a detail and a label link per row, deriving cost
 * center, scrap item and receiving warehouse.
 */
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// Registered with a transient lifestyle, so each resolve yields a new instance with empty
    /// caches.
    /// </summary>
    [Service(FallbackType = typeof(ImportSilkScrapDetailHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportSilkScrapDetailHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 表头列名
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "物料编码", "条码", "物料批次号", "报废数量", "废丝料号", "指定成本中心", "备注" };

        /// <summary>
        /// 表头验证规则
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建表列，及行验证规则
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Rebuilt on every call and keyed by the header names in ColumnNameList. The order of
            // that list also drives ColIndex and the direct dr[2] and dr[3] reads in VaildSn, so
            // reordering it changes which cell each of them reads.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Only the item code and label columns attach a custom validator; the other five
            // columns are checked only by the type and flags passed here.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildItem, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, VaildSn, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.String, true, true));
            // The scrap quantity column is declared Decimal; VaildSn also parses this cell with
            // decimal.Parse to compare it with the label quantity.
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.Decimal, true, true));
            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add(ColumnNameList[5], new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add(ColumnNameList[6], new ValidColumn(ImportDataType.String, false, true));
            // Returns this so the caller can keep working with the same importer after the rules
            // are built.
            return this;
        }

        /// <summary>
        /// Items keyed by item code, filled by VaildItem across every row this instance validates.
        /// ProcessBusinessDataHandle takes item ids from it and indexes it by each row's code, and
        /// that indexer throws for a code that is not present.
        /// </summary>
        Dictionary<string, Item> dicItem;
        /// <summary>
        /// Labels that passed every check in VaildSn, keyed by label text; a key found here marks
        /// the label as already claimed by an earlier row.
        /// </summary>
        Dictionary<string, PackingLabelSn> dicPackingLabelSn;

        /// <summary>
        /// Empties and releases both caches; each is null-checked first because a cache stays null
        /// when its validator never ran.
        /// </summary>
        public void Dispose()
        {
            if (dicPackingLabelSn != null)
            {
                dicPackingLabelSn.Clear();
                dicPackingLabelSn = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
        }

        /// <summary>
        /// Queries ItemController once per distinct code and caches hits, so a repeated code is
        /// answered from the cache. It returns true in every case, so failures show only as text
        /// appended to the row's message column, and messageTip holds the last message set.
        /// </summary>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicItem == null) dicItem = new Dictionary<string, CYVIVO.Items.Item>();
            messageTip = string.Empty;
            // An empty code takes the "cannot be empty" branch. A code that is not found is never
            // cached, but its row then carries a message, so its group is skipped before the cache
            // is indexed.
            String strData = obj.ToString();

            if (!strData.IsNullOrEmpty())
            {
                if (!dicItem.ContainsKey(strData))
                {
                    var item = AppRuntime.Service.Resolve<ItemController>().GetItem(strData);
                    if (item != null)
                    {
                        dicItem.Add(strData, item);
                    }
                    else
                    {
                        messageTip = "物料编码:[{0}]不存在物料表中,请维护物料基础资料!".L10nFormat(strData);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            else
            {
                messageTip = "物料编码不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }

        /// <summary>
        /// Accepts a label only if it exists, is InStorage and not scrapped, holds exactly the
        /// row's scrap quantity (cell 3) and carries the row's lot (cell 2). Only an accepted label
        /// is cached. Like VaildItem, it returns true in every case and reports through the message
        /// column.
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            if (dicPackingLabelSn == null) dicPackingLabelSn = new Dictionary<string, PackingLabelSn>();

            messageTip = string.Empty;
            String strData = obj.ToString();
            if (!strData.IsNullOrEmpty())
            {
                // A label already cached was taken by an earlier row, so a second row with the same
                // label is reported as a duplicate.
                if (dicPackingLabelSn.ContainsKey(strData))
                {
                    messageTip = "序列号标签:[{0}]重复!".L10nFormat(strData);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    var entity = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSn(strData, new EagerLoadOptions().LoadWithViewProperty());
                    if (entity != null)
                    {
                        // The checks run in order and only the first failing one is reported; for
                        // example, a scrapped label whose quantity also differs gets only the
                        // state message.
                        if (entity.SNState != SNState.InStorage || entity.IsScrapped)
                        {
                            messageTip = "序列号标签:[{0}]不是[入库]状态!".L10nFormat(strData);
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        else if (entity.Qty != decimal.Parse(dr[3].ToString()))
                        {
                            // Example: a label quantity of 25 against a cell of "20" fails here,
                            // while "25.0" parses to a decimal equal to 25 and passes.
                            messageTip = "序列号标签:[{0}]数量[{1}]不等于报废数[{2}]!".L10nFormat(strData, entity.Qty, dr[3].ToString());
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        else if (entity.Lot != dr[2].ToString())
                        {
                            // The lot comparison is an exact, case-sensitive string match with no
                            // trimming.
                            messageTip = "序列号标签:[{0}]物料批次号[{1}]不等于[{2}]!".L10nFormat(strData, entity.Lot, dr[2].ToString());
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        else
                        {
                            // The cached entity, loaded with view properties, later supplies the
                            // warehouse, storage location, color batch, volume number and packing
                            // label for the saved detail.
                            dicPackingLabelSn.Add(strData, entity);
                        }
                    }
                    else
                    {
                        messageTip = "序列号标签:[{0}]不存在!".L10nFormat(strData);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            else
            {
                messageTip = "序列号标签不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }

            return true;
        }

        /// <summary>
        /// Saves one group of rows as the details of the scrap order named by the first row's
        /// parent id. A message on any row discards the whole group before any database work.
        /// Failures inside the row loop are written to a row's message and block the commit. Any
        /// other failure is rethrown as a ValidationException carrying only its message.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0) return;

            //如果一行数据有错误就把整组数据丢弃
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;

            // Projects each row by header position through ColIndex, reading every field as a
            // string, including the quantity, which is converted later. The projection is lazy and
            // runs as the loop below enumerates it.
            var group = drs.Select(g => new
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                Sn = g.Field<string>(ColIndex("条码")),
                LotCode = g.Field<string>(ColIndex("物料批次号")),
                ScrapQty = g.Field<string>(ColIndex("报废数量")),
                ScrapItem = g.Field<string>(ColIndex("废丝料号")),
                CostCenter = g.Field<string>(ColIndex("指定成本中心")),
                Remark = g.Field<string>(ColIndex("备注"))
            });

            // Only the first row's parent id is read, so every row in the group is saved under
            // that one order.
            var silkScrapId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double SilkScrapId = 0;
            // A parent id that does not parse leaves SilkScrapId at 0, and that value then goes
            // into the delete, the order lookup and every saved record.
            double.TryParse(silkScrapId, out SilkScrapId);
            try
            {
                var silkScrapController = AppRuntime.Service.Resolve<SilkScrapController>();
                var packageController = AppRuntime.Service.Resolve<PackageController>();
                var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();

                #region 查找物料包装规则
                // Built from every cached item, not only this group's, because the cache spans all
                // rows this instance validated.
                var itemIdList = dicItem.Select(p => p.Value.Id).Distinct().ToList();
                var itemPackageRules = packageController.GetDefaultItemPackageRuleByItemId(itemIdList);

                var itemPackageRuleIdList = itemPackageRules.Select(q => q.Id).Distinct().ToList();
                var itemPackageRuleDetails = packageController.GetMasterUnitItemPackageRuleDetails(itemPackageRuleIdList);
                #endregion

                #region 查找废丝对应废丝料号规则
                // All scrap item rules are loaded once per group and matched in memory by
                // GetScrapItemId for each row.
                var scrapItemRuleList = AppRuntime.Service.Resolve<SilkScrapController>().GetAllScrapItemRule();
                #endregion
                // The delete and all inserts share this scope on the WMS connection, so the old
                // details disappear only if the new set is committed.
                using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    // The order header is loaded for its order type, which switches cost center,
                    // scrap item and receiving warehouse handling for LawnScrap orders.
                    var silkScrap = RF.GetById<SilkScrap>(SilkScrapId);

                    //删除Detail表的数据
                    silkScrapController.DeleteSilkScrapDetailBySilkScrapId(SilkScrapId);
                    // The next detail line number starts at 1 and rises only after a row saves, so
                    // saved details get consecutive LineNo values.
                    int i = 1;
                    // Set by any row failure. The loop still continues so that every row's error
                    // is collected, but the transaction is not completed.
                    bool hasRowError = false;
                    foreach (var gr in group)
                    {
                        try
                        {
                            #region 仓库处理核实 废丝和废品的仓库一样
                            // The receiving warehouse code is fixed and is fetched again for every
                            // row; if it is missing, every row fails with the same message.
                            var warehouseEntity = warehouseController.GetWarehouseByCode("Z110");
                            if (warehouseEntity == null)
                            {
                                throw new CYVIVO.Domain.Validation.ValidationException("查找不到仓库Z110".L10N());
                            }
                            #endregion

                            #region 成本中心处理核实
                            var costCenterId = default(double?);

                            // Both indexers throw when the key is absent; any such exception is
                            // caught below and recorded as a row error.
                            var sn = dicPackingLabelSn[gr.Sn];

                            var item = dicItem[gr.ItemCode];
                            // The cost center depends on the running inventory organization and on
                            // the item's MRP controller and group code. The first matching branch
                            // wins, and no match leaves costCenterId null. Example: org 1610,
                            // MrpPerson B01, group S000007 fails the B04 test and the
                            // S000003/S000006 test, then takes the third branch, code 1600G01018.
                            if (AppRuntime.InvOrg == 1610)
                            {
                                //1、料号属于MRP 控制者B04则对应的废丝成本中心编码为 1600G02002	
                                //2、料号属于MRP 控制者B01，且料号的物料组编码为 S000003或 S000006，则对应的废丝成本中心编码为 1600G01006	
                                //3、料号属于MRP 控制者B01，且料号的物料组编码为 S000007或 S000008 ，则对应的废丝成本中心编码为 1600G01018	
                                //4、料号属于MRP 控制者B02、B05、B06、B07 且料号的物料组编码为 S000003或 S000006，则对应的废丝成本中心编码为 1600G02001	
                                //5、料号属于MRP 控制者B02、B05、B06、B07 且料号的物料组编码为 S000007或 S000008，则对应的废丝成本中心编码为 1600G01017	
                                if (item.MrpPerson == "B04")
                                {
                                    // When GeCostCenterFromCode returns null, ?.Id leaves the id
                                    // null instead of failing the row.
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1600G02002")?.Id;
                                }
                                else if (item.MrpPerson == "B01" && (item.ItemGroup.Code == "S000003" || item.ItemGroup.Code == "S000006"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1600G01006")?.Id;
                                }
                                else if (item.MrpPerson == "B01" && (item.ItemGroup.Code == "S000007" || item.ItemGroup.Code == "S000008"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1600G01018")?.Id;
                                }
                                else if ((item.MrpPerson == "B02" || item.MrpPerson == "B05" || item.MrpPerson == "B06" || item.MrpPerson == "B07") && (item.ItemGroup.Code == "S000003" || item.ItemGroup.Code == "S000006"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1600G02001")?.Id;
                                }
                                else if ((item.MrpPerson == "B02" || item.MrpPerson == "B05" || item.MrpPerson == "B06" || item.MrpPerson == "B07") && (item.ItemGroup.Code == "S000007" || item.ItemGroup.Code == "S000008"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1600G01017")?.Id;
                                }
                            }
                            else if (AppRuntime.InvOrg == 1010)//筒厂
                            {
                                // The same five conditions as above, mapped to this organization's
                                // own codes; any other organization gets no derived cost center.
                                if (item.MrpPerson == "B04")
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1000S02013")?.Id;
                                }
                                else if (item.MrpPerson == "B01" && (item.ItemGroup.Code == "S000003" || item.ItemGroup.Code == "S000006"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1000S01012")?.Id;
                                }
                                else if (item.MrpPerson == "B01" && (item.ItemGroup.Code == "S000007" || item.ItemGroup.Code == "S000008"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1000S01026")?.Id;
                                }
                                else if ((item.MrpPerson == "B02" || item.MrpPerson == "B05" || item.MrpPerson == "B06" || item.MrpPerson == "B07") && (item.ItemGroup.Code == "S000003" || item.ItemGroup.Code == "S000006"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1000S02012")?.Id;
                                }
                                else if ((item.MrpPerson == "B02" || item.MrpPerson == "B05" || item.MrpPerson == "B06" || item.MrpPerson == "B07") && (item.ItemGroup.Code == "S000007" || item.ItemGroup.Code == "S000008"))
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode("1000S01025")?.Id;
                                }
                            }
                            // For LawnScrap orders, a cost center given in the row replaces the
                            // derived one, and an unknown code sets it to null; a blank cell keeps
                            // the derived value.
                            if (silkScrap.SilkScrapOrderType == SilkScrapOrderType.LawnScrap)
                            {
                                if (!gr.CostCenter.IsNullOrEmpty())
                                {
                                    costCenterId = AppRuntime.Service.Resolve<CostCenterController>().GeCostCenterFromCode(gr.CostCenter)?.Id;
                                }
                            }
                            #endregion

                            //创建废丝单明细表
                            var silkScrapDetail = new SilkScrapDetail();
                            // The id is generated before saving because the label link below
                            // stores silkScrapDetail.Id.
                            silkScrapDetail.GenerateId();
                            silkScrapDetail.SilkScrapId = SilkScrapId;
                            silkScrapDetail.LineNo = i;
                            silkScrapDetail.SilkScrapOrderState = SilkScrapOrderState.Create;
                            silkScrapDetail.ItemId = dicItem[gr.ItemCode].Id;
                            silkScrapDetail.ColorMasterBatch = sn.ColorMasterBatch;
                            silkScrapDetail.ColorMasterBatchAddedValue = sn.ColorAddedValue;
                            silkScrapDetail.LotCode = gr.LotCode;
                            // Convert.ToDecimal parses the string with the current culture; a zero
                            // or negative quantity fails the row.
                            silkScrapDetail.ScrapQty = Convert.ToDecimal(gr.ScrapQty);
                            if (silkScrapDetail.ScrapQty <= decimal.Zero)
                            {
                                throw new CYVIVO.Domain.Validation.ValidationException("数量不能小于0".L10N());
                            }
                            #region 自动带出废丝料号
                            // The rule match comes first. A LawnScrap row with its own scrap item
                            // code overrides it, and a code that is not found sets the id to null.
                            silkScrapDetail.ScrapItemId = GetScrapItemId(item, scrapItemRuleList);
                            if (silkScrap.SilkScrapOrderType == SilkScrapOrderType.LawnScrap)
                            {
                                if (!gr.ScrapItem.IsNullOrEmpty())
                                {
                                    silkScrapDetail.ScrapItemId = AppRuntime.Service.Resolve<ItemController>().GetItem(gr.ScrapItem)?.Id;
                                }
                            }
                            #endregion
                            // Source warehouse and storage location come from the label. The
                            // receiving warehouse is the fixed one fetched above, except for
                            // LawnScrap orders, which receive into the source warehouse.
                            silkScrapDetail.WarehouseId = sn.WarehouseId;
                            silkScrapDetail.StorageLocationId = sn.StorageLocationId;
                            silkScrapDetail.RecWarehouseId = warehouseEntity.Id;
                            if (silkScrap.SilkScrapOrderType == SilkScrapOrderType.LawnScrap)
                            {
                                silkScrapDetail.RecWarehouseId = silkScrapDetail.WarehouseId;
                            }
                            silkScrapDetail.CostCenterId = costCenterId;
                            silkScrapDetail.Remark = gr.Remark;
                            silkScrapDetail.VolumeNoSortie = sn.VolumeNoSortie;
                            // Saved inside the transaction scope, so it is rolled back if any row
                            // fails.
                            RepositoryFactory.Save(silkScrapDetail);

                            #region 保存废丝标签关系

                            // Links the new detail to the label and to its packing label, both
                            // taken from the entity cached by VaildSn.
                            var silkScrapLabel = new SilkScrapLabel();
                            silkScrapLabel.SilkScrapId = SilkScrapId;
                            silkScrapLabel.SilkScrapDetailId = silkScrapDetail.Id;
                            silkScrapLabel.PackingLabelId = sn.PackingLabel.Id;
                            silkScrapLabel.PackingLabelSnId = sn.Id;
                            RepositoryFactory.Save(silkScrapLabel);
                            #endregion

                            // Advanced only on success, so a failed row does not use up a line
                            // number.
                            i++;
                        }
                        catch (Exception ex)
                        {
                            // Outside direct database mode the service error is wrapped, so the
                            // inner message is shown, or its own when it has no inner exception.
                            string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                            AppendErrorMsg(drs[i - 1], ImportDataHandle.MessageColumnName, msg);
                            hasRowError = true;
                        }
                    }
                    // Completes only when every row saved; otherwise nothing is committed and the
                    // failed rows carry their messages.
                    if (!hasRowError) transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure outside the row loop, including one raised while completing or
                // disposing the transaction, so that only the message is passed on.
                throw new CYVIVO.Domain.Validation.ValidationException(ex.Message);
            }
        }

        /// <summary>
        /// Returns the ItemId of the first rule, in list order, whose four conditions all match the
        /// item, or null when none does. Each condition is a '|'-separated list in which any one
        /// entry may match, and an empty condition matches every item.
        /// </summary>
        private double? GetScrapItemId(Item item, EntityList<ScrapItemRule> scrapItemRuleList)
        {
            foreach (var r in scrapItemRuleList)
            {
                bool isMatchMrpPerson = false, isMatchSpecificationModel = false, isMatchColor = false, isMatchItemGroup = false;
                if (r.MrpPerson.IsNotEmpty())
                {
                    // Splitting on '|' drops empty entries, so "B01||B02" acts as B01 or B02. MRP
                    // entries are compared exactly, with no '%' handling.
                    var slice = r.MrpPerson.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in slice)
                    {
                        if (item.MrpPerson == s)
                        {
                            isMatchMrpPerson = true;
                            break;
                        }
                    }
                }
                else
                {
                    isMatchMrpPerson = true;
                }

                if (r.SpecificationModel.IsNotEmpty())
                {
                    var slice = r.SpecificationModel.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in slice)
                    {
                        // An entry containing '%' has every '%' removed and becomes a substring
                        // test: "AB%" and "%AB%" both match a model containing "AB", and a lone
                        // "%" reduces to an empty string and matches any model. Other entries must
                        // equal the model exactly.
                        if (s.IndexOf("%") > -1)
                        {
                            if (item.SpecificationModel.Contains(s.Replace("%", "")))
                            {
                                isMatchSpecificationModel = true;
                                break;
                            }
                        }
                        else
                        {
                            if (item.SpecificationModel == s)
                            {
                                isMatchSpecificationModel = true;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    isMatchSpecificationModel = true;
                }

                // Colors use the same exact-or-'%'-substring matching as the model.
                if (r.Color.IsNotEmpty())
                {
                    var slice = r.Color.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in slice)
                    {
                        if (s.IndexOf("%") > -1)
                        {
                            if (item.Color.Contains(s.Replace("%", "")))
                            {
                                isMatchColor = true;
                                break;
                            }
                        }
                        else
                        {
                            if (item.Color == s)
                            {
                                isMatchColor = true;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    isMatchColor = true;
                }

                // Group entries are matched against item.ExternalCode, with the same
                // exact-or-'%'-substring rules.
                if (r.ItemGroup.IsNotEmpty())
                {
                    var slice = r.ItemGroup.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in slice)
                    {
                        if (s.IndexOf("%") > -1)
                        {
                            if (item.ExternalCode.Contains(s.Replace("%", "")))
                            {
                                isMatchItemGroup = true;
                                break;
                            }
                        }
                        else
                        {
                            if (item.ExternalCode == s)
                            {
                                isMatchItemGroup = true;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    isMatchItemGroup = true;
                }

                // All four must hold. Once one rule matches, later rules are never checked, so
                // list order decides between overlapping rules.
                if (isMatchMrpPerson && isMatchSpecificationModel && isMatchColor && isMatchItemGroup)
                {
                    return r.ItemId;
                }
            }
            // default for double? is null, meaning no rule matched.
            return default;
        }

        /// <summary>
        /// 返回列名所在坐标
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Position of the header in ColumnNameList, or -1 if absent, which makes Field<string>
            // throw in the projection.
            return ColumnNameList.IndexOf(columnName);
        }

        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends to whatever the cell already holds with no separator, so several messages on
            // one row run together. A DBNull or empty cell yields just the new message.
            row[columnName] += errorMsg;
        }
    }
}
