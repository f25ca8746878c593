/*
 * Manages the box and serial barcode records (AsnSn) of ASN receipts. Most methods pass straight
 * through to `_asnSnDao`. `ValidateNewAsnSn` checks new package numbers and serials against
 * packing labels and existing ASN records before they are saved. `DeleteAsnSns` first unwinds the
 * related packing-label data, then deletes the AsnSn rows and recalculates the detail quantities;
 * `DeleteAsnSnData` runs that whole chain inside one WMS transaction. `GroudingUpdateAsnSn` marks
 * serials as grouping-confirmed in batches of 1000, and `GetIsMixPackAsnSn` decides whether the
 * detail lines' labels are mixed-packed.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using static System.StringExtension;
using CYVIVO.EventMessages;
using CYVIVO.QMS;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using DateTime = System.DateTime;
using Enumerable = System.Linq.Enumerable;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN服务
    /// </summary>
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 通过ASN单号获取栈板上的箱条码
        /// </summary>
        public virtual List<AsnSnData> GetLabelSnBaseDatasByAsnId(double asnId)
        {
            // The single ID is wrapped in a one-item list, so this overload runs the same DAO
            // query as the list overload below.
            return _asnSnDao.GetLabelSnBaseDatasByAsnId(new List<double>() { asnId });
        }

        /// <summary>
        /// 通过ASN单号获取栈板上的箱条码
        /// </summary>
        public virtual List<AsnSnData> GetLabelSnBaseDatasByAsnId(List<double> asnIds)
        {
            return _asnSnDao.GetLabelSnBaseDatasByAsnId(asnIds);
        }

        /// <summary>
        /// `GetIsMixPackAsnSn` calls this to load its labels when the caller does not pass any.
        /// </summary>
        public virtual List<LabelCollectData> GetLabelBaseDataExtsByDtlIds(List<double> dtlIds)
        {
            return _asnSnDao.GetLabelBaseDataExtsByDtlIds(dtlIds);
        }

        /// <summary>
        /// 通过ASN头ID获取所有装箱行的数量和数量
        /// </summary>
        public virtual IList<AsnSnItemData> GetAsnSnItemDatas(double asnId)
        {
            return _asnSnDao.GetAsnSnItemDatas(asnId);
        }

        /// <summary>
        /// 通过包装码获取ASN箱信息以及箱条码下的栈板条条码和栈板条码下组托状态
        /// </summary>
        public virtual IList<AsnSnGroudingData> GetAsnSnGroudingDatas(List<string> noList)
        {
            return _asnSnDao.GetAsnSnGroudingDatas(noList);
        }

        /// <summary>
        /// 通过包装码获取ASN箱信息以及箱条码下的栈板条条码和栈板条码下组托状态，未完成外自生码
        /// </summary>
        public virtual IList<AsnSnGroudingData> GetAsnSnGroudingDatasNoFinish(List<string> noList)
        {
            return _asnSnDao.GetAsnSnGroudingDatasNoFinish(noList);
        }

        /// <summary>
        /// 通过ASN单ID获取收货箱条码
        /// </summary>
        /// <param name="asnId">ASN单ID</param>
        /// <param name="orderInfos"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnByAsnId(double asnId, IList<OrderInfo> orderInfos = null,
            EagerLoadOptions elo = null)
        {
            return _asnSnDao.GetAsnSn(asnId, orderInfos, elo);
        }

        /// <summary>
        /// 根据ASN ID获取ASN箱条码列表
        /// </summary>
        /// <param name="asnIds">ASN ID集合 ASN头ID</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnByAsnIdList(List<double> asnIds)
        {
            return _asnSnDao.GetAsnSnByAsnIdList(asnIds);
        }

        /// <summary>
        /// 导入获取收获中存在箱条码
        /// </summary>
        public virtual List<string> ImportGetAsnSns()
        {
            // `ToList` copies the DAO result into a new `List<string>`, so the caller gets the
            // concrete list type.
            return _asnSnDao.ImportGetAsnSns().ToList();
        }

        /// <summary>
        /// 获取指定包装号列表包含的所有ASN箱记录
        /// </summary>
        /// <param name="noList"></param>
        public virtual EntityList<AsnSn> GetAsnSn(List<string> noList)
        {
            return _asnSnDao.GetAsnSn(noList);
        }

        /// <summary>
        /// 通过条码获取指定ASN箱条码列表
        /// </summary>
        /// <param name="noList">表示条码列表 无论是箱条码 还是 栈板条码</param>
        public virtual EntityList<AsnSn> GetAsnSnByNO(List<string> noList)
        {
            return _asnSnDao.GetAsnSnByNO(noList);
        }

        /// <summary>
        /// 通过ASN行ID获取ASN箱条码
        /// </summary>
        public virtual EntityList<AsnSn> GetAsnSn(List<double> asnDetailId)
        {
            return _asnSnDao.GetAsnSn(asnDetailId);
        }

        public virtual EntityList<AsnSn> GetAsnSn(double asnDetailId)
        {
            // Wraps the single detail ID in a list and reuses the list-based DAO query.
            return _asnSnDao.GetAsnSn(new List<double>() { asnDetailId });
        }

        /// <summary>
        /// 通过ASN ID获取 ASN箱条码
        /// </summary>
        public virtual EntityList<AsnSn> GetAsnSnById(double asnId)
        {
            return _asnSnDao.GetAsnSnById(asnId);
        }

        /// <summary>
        /// 通过ASN行ID,并按照组托条件获取ASN箱条码
        /// </summary>
        public virtual EntityList<AsnSn> GetAsnSn(double asnDtlId, bool groudingConfirm, EagerLoadOptions elo)
        {
            return _asnSnDao.GetAsnSn(asnDtlId, groudingConfirm, elo);
        }

        /// <summary>
        /// 通过ASN ID获取分页的ASN箱条码列表
        /// </summary>
        public virtual EntityList<AsnSn> GetAsnSnForPage(double asnId, PagingInfo pagingInfo)
        {
            // Paging is handled by the DAO overload of `GetAsnSn` that takes a `PagingInfo`; the
            // service adds no filtering of its own.
            return _asnSnDao.GetAsnSn(asnId,pagingInfo);
        }

        /// <summary>
        /// 通过ID列表获取ASN箱条码列表
        /// </summary>
        /// <param name="idList">ID列表</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<double> idList)
        {
            return _asnSnDao.GetAsnSnList(idList);
        }

        public virtual EntityList<AsnSn> GetAsnSnByLpn(double dtlId, string lpn)
        {
            return _asnSnDao.GetAsnSnByLpn(dtlId, lpn);
        }
        public virtual EntityList<AsnSn> GetAsnSnsByReelId(string reelId)
        {
            return _asnSnDao.GetAsnSnsByReelId(reelId);
        }

        /// <summary>
        /// 通过ASN行ID更新检验信息
        /// </summary>
        /// <param name="asnDtlId">ASN行ID</param>
        /// <param name="result">检验信息</param>
        public virtual void UpdateAsnInspectionResult(double asnDtlId, AsnSnInspectionResult result)
        {
            _asnSnDao.UpdateAsnInspectionResult(asnDtlId, result);
        }

        /// <summary>
        /// 通过 ASN行ID 更新组托确认库位
        /// </summary>
        public virtual void UpdateGroudingConfirmLoc(double asnDtlId, double locId)
        {
            _asnSnDao.UpdateGroudingConfirmLoc(asnDtlId, locId);
        }

        /// <summary>
        /// 通过PICK的IQC样本抽样信息更新ASN箱条码检验状态信息
        /// </summary>
        public virtual void UpdateAsnInspectionResultFromPick(double asnDtlId, List<string> sns)
        {
            _asnSnDao.UpdateAsnInspectionResultFromPick(asnDtlId, sns);
        }

        /// <summary>
        /// 通过前端组托(增加扫描组托确认条码)界面确认后，更新ASN箱条码信息
        /// </summary>
        public virtual void UpdateGroudingConfirm(List<string> sns)
        {
            _asnSnDao.UpdateGroudingConfirm(sns);
        }

        /// <summary>
        /// 校验上下级箱条码是否已经存在
        /// </summary>
        public virtual void ValidateNewAsnSn(List<AsnSn> notCollectSNList)
        {
            // `snList` gathers every package number and every serial so the check at the end can
            // catch a code that is used twice across both groups.
            var snList = new List<string>();
            var pars = notCollectSNList.Where(p => !p.PackageNo.IsNullOrEmpty()).Distinct((per, curr) => per.LineNo == curr.LineNo && per.PackageNo == curr.PackageNo).Select(p => p.PackageNo).ToList();
            snList.AddRange(pars);
            //校验ASN箱条码、序列号信息是否已经存在
            if (pars.Count > 0)
            {
                // Any packing label found for these package numbers means the upper-level code is
                // already registered, and the whole batch is rejected with the found numbers
                // listed.
                var labels = Resolve<PackingLabelExService>().GetLabelBaseDatas(pars, false);
                if (labels.Count > 0)
                    throw new ValidationException("上级条码：{0}已经存在于系统".L10nFormat(String.Join(",", labels.Select(p => p.No).ToList())));

                //同一批ASN行存在扫描，箱条码
                var asnPackageNoList = Resolve<AsnService>().GetAsnSnGroudingDatas(pars);
                // A new record conflicts with existing ASN data when the same package number
                // already belongs to a different line, or when its package number is already
                // stored as some record's serial.
                var asnAcns = notCollectSNList.Where(p => asnPackageNoList.Any(q => (q.LineNo != p.LineNo && q.PackageNo == p.PackageNo) || p.PackageNo == q.Sn)).ToList();
                if (asnAcns.Count > 0)
                    throw new ValidationException("上级条码：{0}已经存在于系统".L10nFormat(String.Join(",", asnAcns.Select(p => p.PackageNo).ToList())));
            }
            //校验ASN箱条码、序列号信息是否已经存在
            var scans = notCollectSNList.Select(p => p.SN).ToList();
            snList.AddRange(scans);
            if (scans.Count > 0)
            {
                // 检测该标签是否被系统扫描过
                var count = Resolve<PackingLabelExService>().CheckLabelExists(scans);
                if (count > 0)
                    throw new ValidationException("序列号已经存在于系统".L10N());

                //同一批ASN行存在扫描，箱条码
                var asnScanSNList = Resolve<AsnService>().GetAsnSnGroudingDatas(scans);
                // Existing ASN records clash when their serial equals a new serial, or equals one
                // of the new package numbers.
                var asnsnList = asnScanSNList.Where(p => notCollectSNList.Any(q => q.SN == p.Sn || p.Sn == q.PackageNo)).ToList();
                if (asnsnList.Count > 0)
                    throw new ValidationException("序列：{0}已经存在于系统".L10nFormat(String.Join(",", asnsnList.Select(p => p.Sn).ToList())));
            }
            // Looks for codes that occur more than once across package numbers and serials
            // together. For example, a serial equal to a package number, or a serial scanned
            // twice, appears with a count of 2 and is reported.
            var result = snList.GroupBy(p => p).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
            if (result.Count > 0)
                throw new ValidationException("上级条码与序列号不能重复，请重新检查！重复编码为：{0}".L10nFormat(String.Join(",", result)));
        }

        /// <summary>
        /// 删除标签数据
        /// </summary>
        /// <param name="asnDtls"></param>
        /// <param name="asnDiskList"></param>
        /// <param name="deleteAsnSnList"></param>
        public virtual void DeleteAsnSns(EntityList<AsnDetail> asnDtls, EntityList<AsnDisk> asnDiskList, EntityList<AsnSn> deleteAsnSnList)
        {
            // An empty delete list returns at once, before the receipt-state checks run.
            if (!deleteAsnSnList.Any())
                return;
            // A single received disk blocks the whole deletion; the message lists every received
            // LPN.
            if (asnDiskList.Any(p => p.IsReceive))
                throw new ValidationException("LPN:{0}已收货,不能删除序列号".L10nFormat(String.Join(",", asnDiskList.Where(p => p.IsReceive).Select(p => p.Lpn).ToList())));
            // Details that are not encoding-disk may only lose serials while in the New or Audit
            // state.
            if (asnDtls.Any(f => !f.IsEncodingDisk && f.AsnState != AsnState.New && f.AsnState != AsnState.Audit))
                throw new ValidationException("ASN明细已收货，不能删除序列号".L10N());
            var packingLabelService = Resolve<PackingLabelExService>();
            var packingLabelSnService = Resolve<PackingLabelSnService>();
            var deleteSnList = deleteAsnSnList.Select(p => p.SN).ToList();
            // These are the label serial rows for the serials being deleted. Their `SNState`
            // decides below whether the label data is removed or restored.
            var pakingLabelSnList = Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(deleteSnList);
            // The label tree is keyed by label number so each serial can find its label.
            // `ToDictionary` throws if the tree returns the same number twice.
            var packingLabelDict = packingLabelService.GetPackingLabelDatasTree(deleteSnList).ToDictionary(p => p.No);
            // 处理标签数据和树形关系时，再处理箱条码和asn关系数据
            if (pakingLabelSnList.Count > 0)
            {
                var  parNos = new List<string>();
                var deleteLabelIds = new List<double>();
                var deleteLabelSnIds = new List<double>();
                var updateLabelSnIds = new List<double>();
                var unBindParentNos = new List<string>();
                pakingLabelSnList.ForEach(p =>
                {
                    // A collected serial has its label serial row deleted. If it also has a label
                    // in the tree, that label is deleted and its parent package is queued for
                    // unbinding.
                    if (p.SNState == SNState.Collected)
                    {
                        LabelCollectData labels;
                        // `TryGetValue` leaves `labels` null when the serial has no label in the
                        // tree; then only the label serial row is deleted.
                        packingLabelDict.TryGetValue(p.Sn, out labels);
                        if (labels != null)
                        {
                            unBindParentNos.Add(labels.PackageNo);
                            parNos.Add(labels.PackageNo);
                            deleteLabelIds.Add(labels.Id);
                        }
                        deleteLabelSnIds.Add(p.Id);
                    }
                    if (p.SNState == SNState.Hided)
                    {
                        // This changes only the in-memory object. The stored state is changed by
                        // the `UpdatePackingLabelSnState` call after the loop, using the IDs
                        // collected here.
                        p.SNState = SNState.Collectable;
                        // 多次同步，WMS是唯一性，单子会被删除，标签还在
                        updateLabelSnIds.Add(p.Id);
                    }
                });
                // Parent links are unbound first, passing every label in the tree. After that, the
                // label rows and label serial rows are deleted and the hidden serials are set back
                // to Collectable.
                packingLabelService.UnBindingPackingLabels(unBindParentNos, packingLabelDict.Values.ToList());
                packingLabelService.DeletePackingLabels(deleteLabelIds);
                packingLabelSnService.DeletePackingLabelSns(deleteLabelSnIds);
                packingLabelSnService.UpdatePackingLabelSnState(updateLabelSnIds, SNState.Collectable);
            }

            // The AsnSn rows are deleted even when no label serial data was found for them.
            _asnSnDao.DeleteAsnSn(deleteAsnSnList.Select(f => f.Id).ToList());
            // Actual quantities are recalculated for the passed details after their serial rows
            // are gone.
            _asnDetailDao.UpdateAsnDetailActualQty(asnDtls);
         }

        public virtual void DeleteAsnSnData(List<double> snIdList)
        {
            if (!snIdList.Any())
                return;
            // The lookups and the deletion share one WMS transaction. `Complete` is reached only
            // when no exception was thrown, so a validation failure in `DeleteAsnSns` leaves the
            // data unchanged.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            { 
                var asnSnList = Resolve<AsnService>().GetAsnSnList(snIdList);
                // Only non-empty LPNs and the distinct detail IDs are used to load the disk and
                // detail records that `DeleteAsnSns` needs for its state checks.
                var lpns = asnSnList.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
                var asnDtlIdList = asnSnList.Select(p => p.AsnDetailId).Distinct().ToList();
                var asnDiskList = Resolve<AsnService>().GetAsnDiskByAsnDtlIdLpns(asnDtlIdList, lpns);
                var asnDtls = Resolve<AsnService>().GetAsnDetailList(asnDtlIdList);
                Resolve<AsnService>().DeleteAsnSns(asnDtls, asnDiskList, asnSnList);
                tran.Complete();
            }
        }

        /// <summary>
        /// 更新ASN箱条码
        /// </summary>
        /// <param name="sns"></param>
        /// <param name="asnDetail"></param>
        public virtual void GroudingUpdateAsnSn(List<string> sns, AsnDetail asnDetail, double? diskLocId=null)
        {
            // Serials are de-duplicated, then updated in chunks of at most 1000 (`splitNumber`),
            // each chunk as its own UPDATE statement.
            sns = sns.Distinct().ToList();
            sns.SplitDataExecute(nos =>
            {
                // A new updater is built for each chunk, and every chunk sets `GroudingConfirm` to
                // true.
                IEntityUpdate<AsnSn> updater = DB.Update<AsnSn>().Set(p => p.GroudingConfirm, true);
                //更新任务号
                var task = Resolve<TaskController>().GetTaskManagement(asnDetail.AsnNo, asnDetail.Id, asnDetail.AsnOrderType);
                if (task != null)
                    updater.Set(p => p.TaskNo, task.No);
                // The location is chosen in this order: an explicit `diskLocId`, otherwise the
                // detail's `GroudingStorageLocationId`. When neither is set, the stored location
                // is left as it is.
                if (diskLocId != null)
                {
                    updater.Set(p => p.GroudingStorageLocationId, diskLocId.Value);
                }else if (asnDetail.GroudingStorageLocationId.HasValue)
                {
                    updater.Set(p => p.GroudingStorageLocationId, asnDetail.GroudingStorageLocationId);
                }
            
                // The filter is on SN only, not on the detail ID, so every AsnSn row carrying one
                // of these serials is updated.
                updater.Where(p => nos.Contains(p.SN)).Execute();
            }, splitNumber: 1000); //传1000条SN进去分批处理 
        }

        /// <summary>
        /// 更新ASN箱条码
        /// </summary>
        /// <param name="sns"></param>
        /// <param name="asnDetail"></param>
        public virtual void GroudingUpdateAsnSn(List<string> sns, AsnDetail asnDetail, TaskManagement task, double? diskLocId = null)
        {
            // Same batching as the overload above, but the caller supplies the task instead of it
            // being looked up per chunk. A null task leaves `TaskNo` untouched.
            sns = sns.Distinct().ToList();
            sns.SplitDataExecute(nos =>
            {
                IEntityUpdate<AsnSn> updater = DB.Update<AsnSn>().Set(p => p.GroudingConfirm, true);
                //更新任务号
                if (task != null)
                    updater.Set(p => p.TaskNo, task.No);
                if (diskLocId != null)
                {
                    updater.Set(p => p.GroudingStorageLocationId, diskLocId.Value);
                }
                else if (asnDetail.GroudingStorageLocationId.HasValue)
                {
                    updater.Set(p => p.GroudingStorageLocationId, asnDetail.GroudingStorageLocationId);
                }

                updater.Where(p => nos.Contains(p.SN)).Execute();
            }, splitNumber: 1000); //传1000条SN进去分批处理 
        }

        /// <summary>
        /// 根据ASN行ID获取ASN混合收货标记
        /// </summary>
        /// <param name="asnDetailIdList">ASN行ID集合</param> 
        public virtual bool GetIsMixPackAsnSn(List<double> asnDetailIdList, EntityList<AsnSn> asnAllSns = null, List<LabelCollectData> labels = null)
        {
            // Labels are loaded by detail IDs only when the caller did not supply them.
            if (labels == null)
            {
                labels = GetLabelBaseDataExtsByDtlIds(asnDetailIdList);
            }
            // When some labels have a parent package, the highest label of each parent is checked,
            // together with the labels that have no parent. For example, a child of P1 plus a
            // mixed label without a parent gives true, and a mixed highest label for P1 also gives
            // true.
            if (labels.Any(p => p.PackageNo.IsNotEmpty()))
            {
                bool isMixPacking = false;
                var pars = labels.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
                var highestlabels = Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(pars);
                if (highestlabels.Any(p => p.IsMixPacking))
                {
                    isMixPacking = true;
                }
                var snList = labels.Where(p => p.PackageNo.IsNullOrEmpty()).ToList();
                if (snList.Any(p => p.IsMixPacking)) 
                    isMixPacking = true;
                return isMixPacking;
            }
            else
            {
                // No label has a parent, so the result is true only if one of the labels itself is
                // mixed; an empty label list gives false.
                if (labels.Any(p => p.IsMixPacking)) return true;
                return false;
            }
        }

        public virtual void ValidIsMixPackAsnSn(List<double> asnDetailIdList, string errMsg)
        {
            var isMix = GetIsMixPackAsnSn(asnDetailIdList);
            // Throws with the caller's own message whenever the detail lines are found to be
            // mixed-packed.
            if (isMix) throw new ValidationException(errMsg);
        }

    }
}
