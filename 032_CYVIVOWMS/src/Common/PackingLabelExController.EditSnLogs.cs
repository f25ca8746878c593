/*
 * Edits packing labels, serial numbers and item labels and writes their audit logs. SplitItemLabel
 * carves new item labels named after the source label out of its remaining quantity. EditSn loads
 * the selected serials and checks through ValidEditSns that they share one stock position and no
 * package assignment. SetFieldNewValue applies each change and collects text for the repair mark,
 * then EditSn saves serials and lot data in one transaction. CreateLogData builds every
 * PackingLabelLog snapshot for the log helpers, and the other methods query labels, serials and
 * item extension properties with view properties eagerly loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.WMS.Labels;
using CYVIVO.EventMessages;
using System.Security.Principal;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Common;
using CYVIVO.WMS.ViewModels;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController : DomainController, IPackingLabel
    {
        /// <summary>
        /// 拆分标签
        /// </summary>
        /// <param name="labelNo">标签No</param>
        /// <param name="qtys">拆分数量</param>
        public virtual List<string> SplitItemLabel(string labelNo, List<decimal> qtys)
        {
            // Collects the new labels in creation order; stays empty when labelNo matches no item
            // label.
            List<string> strArray = new List<string>();

            ItemLabel task = this.Query<ItemLabel>().Where(p => p.Label == labelNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (task != null)
            {
                // Suffix for the next derived label, e.g. labelNo "A" gives "A_1", "A_2".
                int i = 1;

                // Loads labels that match labelNo + "_%" so that later numbering continues after
                // earlier splits.
                List<string> derives = this.Query<ItemLabel>().Where(p => p.Label.Contains(labelNo + "_%")).ToList().Select(w => w.Label).ToList();

                int deriveCount = 0;
                derives.ForEach(w =>
                {
                    // Strips the source prefix so only the suffix remains; a suffix with no
                    // further underscore is a direct child, while "1_1" is a split of a split and
                    // is not counted.
                    w = w.Replace(labelNo + "_", "");
                    if (w.Split('_').Length == 1) //获取首个
                    {
                        deriveCount++;
                    }
                });

                // Example: existing A_1, A_2 and A_1_1 give suffixes "1", "2" and "1_1", so
                // deriveCount is 2 and numbering starts at A_3. With no children i stays 1.
                if (deriveCount > 0) i = deriveCount + 1;

                // Checked before anything is saved, so a rejected split leaves the source label
                // untouched. Example: RemainQty 10 with qtys [3, 4] passes, and [6, 5] throws.
                if (task.RemainQty < qtys.Sum())
                    throw new ValidationException("拆分汇总数量不能大于物料标签数量".L10N());
                foreach (var item in qtys)
                {
                    ItemLabel newItemLabel = new ItemLabel();
                    // Each new label copies the source, then gets its own id so it is stored as a
                    // separate row.
                    newItemLabel.Clone(task);
                    newItemLabel.GenerateId();
                    newItemLabel.Label = labelNo + "_" + i;
                    newItemLabel.OriginalLabel = labelNo;
                    // Property values are re-pointed at the new label and given fresh ids, so each
                    // split owns its own copies.
                    newItemLabel.PropertyValueList.ForEach(w =>
                    {
                        w.ItemLabelId = newItemLabel.Id;
                        w.GenerateId();
                    });
                    newItemLabel.Qty = item;
                    newItemLabel.RemainQty = item;
                    newItemLabel.CreateBy = AppRuntime.IdentityId;
                    newItemLabel.UpdateBy = AppRuntime.IdentityId;

                    // Both Qty and RemainQty of the source shrink by each split amount. In the 10
                    // / [3, 4] example the source ends at RemainQty 3 and its Qty drops by 7.
                    task.Qty -= item;
                    task.RemainQty -= item;

                    RepositoryFactory.Save(newItemLabel);
                    RepositoryFactory.Save(newItemLabel.PropertyValueList);
                    i++;
                    strArray.Add(newItemLabel.Label);
                }

                // The reduced source label is saved once, after every split has been saved.
                RepositoryFactory.Save(task);
            }

            return strArray;
        }

        /// <summary>
        /// 校验修改序列号
        /// </summary>
        /// <param name="labelSns"></param>
        private void ValidEditSns(EntityList<PackingLabelSn> labelSns)
        {
            // Resolved only to look up package assignments for the serials.
            var controller = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // All serials must fall in one group on these keys; an empty list yields zero groups
            // and passes.
            if (labelSns.GroupBy(p => new { p.StorageLocationId, p.ItemId, p.ItemExtPropName, p.Lot, p.Lpn, p.StorerCode, p.ProjectNo, p.TaskNo, p.OnhandState }).Count() > 1)
                throw new ValidationException("所有序列号的仓库、库位、物料、物料扩展属性、批次、LPN、货主、库存状态、项目、任务号必须一致".L10N());

            var sns = labelSns.Select(p => p.Sn).Distinct().ToList();
            //存在包装分配上架就报错
            EntityList<PackingLabelAssign> labelAssigns = controller.GetHigestLabelAssigns(sns);
            // Editing is refused if any serial's package appears in a package assignment, and the
            // message lists each package number once.
            if (labelAssigns.Any())
            {
                var pkgNos = labelAssigns.Select(p => p.PackageNo).Distinct().ToList();
                throw new ValidationException("序列号所在包装[{0}]在包装分配中存在，无法修改".FormatArgs(string.Join(",", pkgNos)));
            }
        }

        /// <summary>
        /// 设置修改字段值
        /// </summary>
        /// <param name="p"></param>
        /// <param name="lot"></param>
        /// <param name="model"></param>
        /// <param name="strList"></param>
        /// <param name="isCheckWholePkg"></param>
        /// <param name="isUpdateLabel"></param>
        private void SetFieldNewValue(PackingLabelSn p, Lot lot, EditSnViewModel model, List<string> strList, ref bool isCheckWholePkg, ref bool isUpdateLabel)
        {
            // Lot changes are written to the owning packing label, not to the serial itself.
            var pl = p.PackingLabel;
            // Each block below compares one field, adds an old/new note to strList and assigns the
            // new value. Unchanged fields add nothing.
            if (model.SNState != p.SNState)
            {
                strList.Add("原状态：{0}，新状态：{1}".L10nFormat(p.SNState.ToLabel(), model.SNState.ToLabel()));
                p.SNState = model.SNState;
            }
            if (model.WarehouseId != p.WarehouseId)
            {
                // The new warehouse name is read from the model's storage location, not from
                // WarehouseId.
                strList.Add("原仓库：{0}，新仓库：{1}".L10nFormat(p.WarehouseName, model.StorageLocation?.Warehouse?.Name));
                p.WarehouseId = model.WarehouseId;
                // Warehouse, storage location and LPN changes set isCheckWholePkg, so EditSn then
                // requires the whole package to be edited together.
                isCheckWholePkg = true;
            }
            if (model.StorageLocationId != p.StorageLocationId)
            {
                strList.Add("原库位：{0}，新库位：{1}".L10nFormat(p.StorageLocationCode, model.StorageLocation?.Code));
                p.StorageLocationId = model.StorageLocationId;
                isCheckWholePkg = true;
            }
            if (model.ProjectNo != p.ProjectNo)
            {
                // EditSn has already turned an empty value into "*", so a move from empty to "*"
                // is assigned but not logged as a change.
                if (model.ProjectNo != "*" || !string.IsNullOrEmpty(p.ProjectNo))
                    strList.Add("原项目号：{0}，新项目号：{1}".L10nFormat(p.ProjectNo, model.ProjectNo));
                p.ProjectNo = model.ProjectNo;
            }
            if (model.TaskNo != p.TaskNo)
            {
                if (model.TaskNo != "*" || !string.IsNullOrEmpty(p.TaskNo))
                    strList.Add("原任务号：{0}，新任务号：{1}".L10nFormat(p.TaskNo, model.TaskNo));
                p.TaskNo = model.TaskNo;
            }
            if (model.StorerCode != p.StorerCode)
            {
                if (model.StorerCode != "*" || !string.IsNullOrEmpty(p.StorerCode))
                    strList.Add("原货主：{0}，新货主：{1}".L10nFormat(p.StorerCode, model.StorerCode));
                p.StorerCode = model.StorerCode;
            }
            if (model.Lpn != p.Lpn)
            {
                if (model.Lpn != "*" || !string.IsNullOrEmpty(p.Lpn))
                    strList.Add("原LPN：{0}，新LPN：{1}".L10nFormat(p.Lpn, model.Lpn));
                p.Lpn = model.Lpn;
                isCheckWholePkg = true;
            }
            // Compares the resolved lot's code, not model.Lot, against the serial's lot. The note
            // still prints model.Lot as the new value.
            if (lot.Code != p.Lot)
            {
                strList.Add("原批次：{0}，新批次：{1}".L10nFormat(p.Lot, model.Lot));
                pl.Lot = lot.Code;
                pl.ProductionDate = lot.LotAtt01;
                pl.InvalidDate = lot.LotAtt02;
                pl.CollectTime = lot.LotAtt03;
                pl.ProductBatch = lot.LotAtt04;
                pl.LotAtt05 = lot.LotAtt05;
                pl.LotAtt06 = lot.LotAtt06;
                pl.LotAtt07 = lot.LotAtt07;
                pl.LotAtt08 = lot.LotAtt08;
                pl.LotAtt09 = lot.LotAtt09;
                pl.LotAtt10 = lot.LotAtt10;
                pl.LotAtt11 = lot.LotAtt11;
                pl.LotAtt12 = lot.LotAtt12;
                // The ref flags are only ever set to true here and EditSn does not reset them
                // between serials, so once set they stay set for the rest of the loop.
                isUpdateLabel = true;
            }
            if (model.OnhandState != p.OnhandState)
            {
                strList.Add("原库存状态：{0}，新库存状态：{1}".L10nFormat(p.OnhandState.ToLabel(), model.OnhandState.ToLabel()));
                p.OnhandState = model.OnhandState;
            }
        }
        /// <summary>
        /// Applies one edit model to all listed serials. It validates them, changes them in memory,
        /// enforces the whole-package rule and only then persists inside a transaction.
        /// </summary>
        public virtual void EditSn(List<double> snIds, EditSnViewModel model)
        {
            //校验编辑模型
            if (model == null) throw new ValidationException("传入参数有误".L10N());
            // Login name is stamped into each serial's repair mark.
            var loginName = AppRuntime.Identity.Name;
            var packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var strList = new List<string>();
            var labelSns = packingLabelSnService.GetPackingLabelSnListByIds(snIds);
            ValidEditSns(labelSns);
            #region ①校验批次，修改
            // Empty dimension values become "*", which SetFieldNewValue compares and stores as the
            // value.
            if (string.IsNullOrEmpty(model.ProjectNo)) model.ProjectNo = "*";
            if (string.IsNullOrEmpty(model.TaskNo)) model.TaskNo = "*";
            if (string.IsNullOrEmpty(model.StorerCode)) model.StorerCode = "*";
            if (string.IsNullOrEmpty(model.Lpn)) model.Lpn = "*";
            // Looks up the lot by code; its code and LotAtt fields feed both the in-memory label
            // and the later bulk update.
            var lot = AppRuntime.Service.Resolve<LotController>().GetLot(model.Lot);
            #endregion
            #region ② 手工编辑含数量，当多序列且多数量无法限制只能修改库位，行号；当所选序列号绑定是唯一标签时为整包装进行修改
            var modifLabelId = new List<double>();
            var isCheckWholePkg = false;
            var isUpdateLabel = false;
            foreach (var p in labelSns)
            {
                var pl = p.PackingLabel;
                // Cleared per serial so each repair mark lists only that serial's own changes.
                strList.Clear();
                SetFieldNewValue(p, lot, model, strList, ref isCheckWholePkg, ref isUpdateLabel);

                // Quantity can only be edited when exactly one serial is selected.
                if (snIds.Count == 1 && model.Qty != p.Qty)
                {
                    pl.Qty = model.Qty;
                    isUpdateLabel = true;
                }
                // Because isUpdateLabel stays true once set, this adds the label id of the serial
                // that set it and of every later serial. The list may repeat an id when serials
                // share a label.
                if (isUpdateLabel)
                    modifLabelId.Add(pl.Id);
                if (strList.Count > 0)
                {
                    // The newest entry is placed in front as "time(login)：changes||" and the text
                    // is cut to 2000 characters, so the oldest history is the part that is
                    // dropped.
                    p.RepairMark = "{0}({1})：{2}||".L10nFormat(System.DateTime.Now.ToString(), loginName, string.Join(";", strList)) + p.RepairMark;
                    if (p.RepairMark.Length > 2000)
                    {
                        p.RepairMark = p.RepairMark.Substring(0, 2000);
                    }

                }
            }
            // Runs after all serials are changed in memory but before any save, so an error here
            // leaves the database unchanged by this call.
            if (isCheckWholePkg)
            {
                var errorMsgs = packingLabelExController.CheckWholePackage(labelSns.Select(p => p.Sn).Distinct().ToList());
                if (errorMsgs.Any())
                {
                    throw new ValidationException("序列号[{0}]修改仓库、库位、LPN时，需整包装修改".FormatArgs(string.Join(",", errorMsgs)));
                }

            }
            #endregion
            // The serial saves and the label lot update commit together or not at all.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(labelSns);
                if (modifLabelId.Any())
                {
                    // Writes only the lot code and the lot attributes to the collected label ids,
                    // recorded as OperateType.Changed.
                    AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(modifLabelId, e =>
                    {
                        e.Set(p => p.Lot, lot.Code);
                        e.Set(p => p.ProductionDate, lot.LotAtt01);
                        e.Set(p => p.InvalidDate, lot.LotAtt02);
                        e.Set(p => p.CollectTime, lot.LotAtt03);
                        e.Set(p => p.ProductBatch, lot.LotAtt04);
                        e.Set(p => p.LotAtt05, lot.LotAtt05);
                        e.Set(p => p.LotAtt06, lot.LotAtt06);
                        e.Set(p => p.LotAtt07, lot.LotAtt07);
                        e.Set(p => p.LotAtt08, lot.LotAtt08);
                        e.Set(p => p.LotAtt09, lot.LotAtt09);
                        e.Set(p => p.LotAtt10, lot.LotAtt10);
                        e.Set(p => p.LotAtt11, lot.LotAtt11);
                        e.Set(p => p.LotAtt12, lot.LotAtt12);
                    }, OperateType.Changed);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// Builds a log and saves it at once unless isSave is false. The labelNo argument ends up
        /// in the log's ChangeDesc.
        /// </summary>
        public virtual PackingLabelLog CreatePackingLabelLogData(PackingLabelEx data, OperateType operateType, string labelNo = "", bool isSave = true)
        {
            var log = CreateLogData(data, operateType, labelNo);
            if (isSave)
                RepositoryFactory.Save(log);
            return log;
        }

        /// <summary>
        /// Loads the labels by id and writes one log per label in a single batch insert.
        /// </summary>
        public virtual void CreatePackingLabelLogDatas(List<double> ids, OperateType operateType)
        {
            var datas = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(ids);
            var logs = new EntityList<PackingLabelLog>();
            datas.ForEach(data =>
            {
                logs.Add(CreateLogData(data, operateType));
            });

            SavePackingLabelLogs(logs);

        }


        /// <summary>
        /// Same as the id overload, but selects labels by their numbers.
        /// </summary>
        public virtual void CreatePackingLabelLogDatas(List<string> nos, OperateType operateType)
        {
            var datas = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(nos);
            var logs = new EntityList<PackingLabelLog>();
            datas.ForEach(data =>
            {
                logs.Add(CreateLogData(data, operateType));
            });

            SavePackingLabelLogs(logs);
        }
        /// <summary>
        /// Logs labels the caller already holds, without another query.
        /// </summary>
        public virtual void CreatePackingLabelLogDatas(EntityList<PackingLabelEx> datas, OperateType operateType)
        {
            var logs = new EntityList<PackingLabelLog>();
            datas.ForEach(data =>
            {
                logs.Add(CreateLogData(data, operateType));
            });
            SavePackingLabelLogs(logs);
        }
        /// <summary>
        /// Logs the labels returned for the given parent numbers, with the second filter argument
        /// passed as null.
        /// </summary>
        public virtual void CreatePackingLabelLogDatasByParents(List<string> parNos, OperateType operateType)
        {
            var datas = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsByParentNos(parNos, null);
            var logs = new EntityList<PackingLabelLog>();
            datas.ForEach(data =>
            {
                logs.Add(CreateLogData(data, operateType));
            });

            SavePackingLabelLogs(logs);

        }

        /// <summary>
        /// Copies the label's identifying, status and quantity fields into a new log entity without
        /// saving it. Every other logging method builds its entries here.
        /// </summary>
        private PackingLabelLog CreateLogData(PackingLabelEx data, OperateType operateType, string changeDesc = "")
        {
            var log = new PackingLabelLog();
            log.PackingLabelId = data.Id;

            log.AsnNo = data.AsnNo;
            // The label's SourceData is stored as the log's line number.
            log.LineNo = data.SourceData;
            log.No = data.No;
            log.EnterpriseId = data.EnterpriseId;
            log.WorkOrderId = data.WorkOrderId;
            log.LabelStatus = data.LabelStatus;
            log.IsPrinted = data.IsPrinted;
            log.PrintTimes = data.PrintTimes;
            log.GenerateLotFlag = data.GenerateLotFlag;
            log.InitProjectNo = data.InitProjectNo;
            log.InitTaskNo = data.InitTaskNo;
            log.PackageNo = data.PackageNo;
            log.LotCode = data.Lot;

            log.ItemId = data.ItemId;
            log.ItemPackageRuleId = data.ItemPackageRuleId;
            log.OperateType = operateType;
            log.PackingLabelId = data.Id;
            log.PackingTypeId = data.PackingTypeId;
            log.Qty = data.Qty;
            // The log is marked scrapped when the operation is a scrap or the label is already
            // scrapped.
            log.IsScrapped = operateType == OperateType.Scrapped || data.IsScrapped;
            log.IsSequence = data.IsSequence;
            log.IsMixPacking = data.IsMixPacking;
            log.ChangeDesc = string.Empty;
            log.ItemExtPropName = data.ItemExtPropName;
            // The ChangeDesc assigned above is replaced here with the supplied text, which is
            // empty by default.
            log.ChangeDesc = changeDesc;
            log.OrderNo = data.OrderNo;

            return log;
        }
        /// <summary>
        /// Like CreatePackingLabelLogData but with no change description.
        /// </summary>
        public virtual PackingLabelLog CreatePackingLabelLog(PackingLabelEx data, OperateType operateType, bool isSave = true)
        {
            var log = CreateLogData(data, operateType);
            if (isSave)
                RepositoryFactory.Save(log);
            return log;
        }
        public virtual void SavePackingLabelLogs(EntityList<PackingLabelLog> labelLogs)
        {
            // The second argument to BatchInsertSave is passed as true.
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(labelLogs, true);
        }

        /// <summary>
        /// Returns a new empty dictionary whatever labels are passed in.
        /// </summary>
        public virtual Dictionary<double, List<decimal>> PcbGetSetQty(EntityList<PackingLabelEx> packingLabels)
        {
            var result = new Dictionary<double, List<decimal>>();
            return result;
        }

        public virtual EntityList<PackingLabelSn> GetOnhandInitLabelSns(List<string> snNos)
        {
            // Only serials whose packing label is not scrapped are returned; the others are left
            // out of opening-balance setup.
            var sns = this.Query<PackingLabelSn>()
                .Where(p => snNos.Contains(p.Sn) && !p.PackingLabel.IsScrapped)//已报废的不期初
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return sns;
        }

        public virtual void ValidateAsnNo(PackingLabelEx label, string asnNo)
        {
            // Plain string inequality: case-sensitive, and two null values count as a match.
            if (label.AsnNo != asnNo)
                throw new ValidationException("扫描标签不属于当前ASN单".L10N());
        }

        public virtual EntityList<PackingLabelSn> GetPackingLabelSnByPackOnhands(string packageNo, double itemId, PagingInfo pagingInfo)
        {
            // Wraps the single package number in a list to reuse the multi-number lookup with
            // paging.
            return AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelsByNos(new List<string> { packageNo }, itemId, pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 标签物料扩展属性
        /// </summary>
        /// <param name="packlabelId"></param>
        /// <param name="itemId"></param>
        /// <param name="definitionId"></param>
        /// <returns></returns>
        public virtual PackingLabelItemExtProp GetPackingLabelItemExtProp(double packlabelId, double itemId, double definitionId)
        {
            // An id of zero or less skips its Where call; the first match, or null, is returned.
            var query = this.Query<PackingLabelItemExtProp>();
            if (packlabelId > 0) query.Where(p => p.FId == packlabelId);
            if (itemId > 0) query.Where(p => p.ItemId == itemId);
            if (definitionId > 0) query.Where(p => p.DefinitionId == definitionId);
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取物料接收扩展属性 拆行的的扩展属性只有包装标签ID数据
        /// </summary>
        /// <param name="packingLabelId"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelItemExtProp> GetPackingLabelItemExtPropList(List<double> packingLabelId)
        {
            // SplitContains receives the id list and a callback that loads the extension
            // properties whose FId is in the ids it is given.
            return packingLabelId.SplitContains(labelIds =>
            {
                return this.Query<PackingLabelItemExtProp>().Where(p => labelIds.Contains(p.FId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual List<ItemExtPropData> GetLabelItemExtPropName(List<double> fids)
        {
            var packingLabelItemExtProps = GetPackingLabelItemExtPropList(fids);
            var datas = new List<ItemExtPropData>();
            // With no properties found, an empty list is returned without calling
            // SetItemExtProData.
            if (packingLabelItemExtProps.Count > 0)
                SetItemExtProData(packingLabelItemExtProps, datas);
            return datas;
        }

        public virtual EntityList<OtherItemExtProp> GetAsnDetailItemExtProp(double billId, double itemId, FunctionType? type = null)
        {
            // Bill and item ids of zero or less, or a null type, skip their Where call.
            IEntityQueryer<OtherItemExtProp> query = this.Query<OtherItemExtProp>();
            if (billId > 0) query.Where(p => p.FId == billId);
            if (itemId > 0) query.Where(p => p.ItemId == itemId);
            if (type.HasValue) query.Where(p => p.Type == type.Value);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

    }
}
