/*
 * Handles two jobs for fittings: replacing them on equipment and sending them out for repair. For
 * replacement, it submits pending change bills, marks the replaced fittings Dismantled with a log
 * entry, and deletes a change detail while restoring its old record. For repair, it checks a
 * barcode before hand-over, then writes a repair bill with per-item details and per-fitting
 * sequences. It also lists repair sequences still waiting to be received. Each write path builds
 * its entities in memory and validates them, so a throw happens before any save. It then saves
 * them together inside one "EMS" transaction scope.
 */
using CYVIVO.Api;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.ApiModels;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Fittings.ApiModels;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.EMS.Repairs;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.EMS.Fittings
{
    /// <summary>
    /// 配件控制器
    /// </summary>
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// 提交拆卸配件
        /// </summary>
        /// <param name="equipId"></param>
        [ApiService("提交拆卸配件")]
        public virtual void SubmitDismantleFitting([ApiParameter("设备ID")] double equipId)
        {
            //历史单据
            var query = Query<FittingChange>().Where(p => p.EquipAccountId == equipId && p.BillState == FittingChangeBillState.NotSubmitted);
            // Loads the equipment's unsubmitted change bills with their detail lists eagerly
            // included.
            var airChangeList = query.ToList(eos: new[] { FittingChange.DetailListProperty });
            // Wrapping the list in an array makes Any test only this list. A null or empty result
            // means nothing unsubmitted remains, for example on a second submit after the first
            // one succeeded.
            if (new[] { airChangeList }.Any(p => p == null || p.Count == 0))
            {
                throw new ValidationException("该设备更换已提交完成，请勿重复提交".L10N());
            }
            //变更单状态为已提交
            airChangeList.ForEach(p =>
            {
                // Bills need an explicit Modified status so the Save below writes the new bill
                // state.
                p.PersistenceStatus = PersistenceStatus.Modified;
                p.BillState = FittingChangeBillState.Submitted;
            });

            // The distinct bill ids feed both helper queries below, which fetch the replaced (old)
            // change records and the change details of these bills.
            var oldChangeIds = airChangeList.Select(p => p.Id).Distinct().ToList();
            var oldFittingChangeRecordList = GetOldFittingChangeRecords(oldChangeIds);
            var detailList = GetFittingChangeDetailList(oldChangeIds);
            // Details grouped by fitting number, so each fitting ledger row below can find the
            // details that replaced it.
            var dicChangeDetails = detailList.GroupBy(p => p.FittingNo).ToDictionary(p => p.Key, p => p.ToList());

            var oldFittingNos = oldFittingChangeRecordList.Select(p => p.FittingNo).Distinct().ToList();
            var logList = new EntityList<FittingRecord>();
            // Ledger rows whose numbers appear among the old change records; these are the
            // fittings taken off the equipment.
            var azz = Query<FittingManage>().Where(p => oldFittingNos.Contains(p.FittingNo)).ToList();
            azz.ForEach(e =>
            {
                // Every matched fitting becomes Dismantled, even when no log entry can be written
                // for it.
                e.FittingState = FittingState.Dismantled;
                if (dicChangeDetails.TryGetValue(e.FittingNo, out var details))
                {
                    // A log is written only when a detail exists for this number and carries an
                    // old change record. If several details share the number, only the first one's
                    // record supplies the unit and equipment.
                    var lastchangeRecord = details.FirstOrDefault()?.OldFittingChangeRecord;
                    if (lastchangeRecord != null)
                    {
                        var log = new FittingRecord
                        {
                            UnitId = lastchangeRecord.UnitId,
                            ActionStep = "配件更换",
                            ActionTime = DateTime.Now,
                            FittingManageId = e.Id,
                            EquipAccountId = lastchangeRecord.EquipAccountId,
                        };
                        logList.Add(log);
                    }
                }
            });

            // The bills, fittings and logs commit together. Complete must stay the last step, or
            // disposing the scope discards all three saves.
            using (var transactionScope = DbAccesserFactory.TransactionScope("EMS", isolationLevel: IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(airChangeList);
                RepositoryFactory.Save(azz);
                RepositoryFactory.Save(logList);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 获取配件更换原因
        /// </summary>
        /// <returns></returns>
        [ApiService("获取配件更换原因")]
        [return: ApiReturn("配件更换原因列表 List<BaseDataInfo>")]
        public virtual List<BaseDataInfo> GetReasons()
        {
            // Reads the catalog coded "FITTING_CHANGE_REASON" and maps each entry to a code/name
            // pair; an empty catalog yields an empty list.
            var catalogList = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("FITTING_CHANGE_REASON");
            var datas = new List<BaseDataInfo>();
            catalogList.ForEach(e =>
            {
                datas.Add(new BaseDataInfo
                {
                    Code = e.Code,
                    Name = e.Name,
                });
            });
            return datas;
        }

        /// <summary>
        /// 删除明细
        /// </summary>
        /// <param name="detailId"></param>
        [ApiService("删除明细")]
        public virtual void DeleteDetail(double detailId)
        {
            var detail = GetById<FittingChangeDetail>(detailId);
            // The detail is only marked here; nothing is written until the transaction below.
            detail.PersistenceStatus = PersistenceStatus.Deleted;
            // Blank placeholders keep both variables non-null when the detail has no linked
            // record. The status checks inside the transaction decide which of them is saved.
            var fittingChangeRecord = new FittingChangeRecord();
            var oldFittingChangeRecord = new FittingChangeRecord();
            if (detail.FittingChangeRecord != null)
            {
                fittingChangeRecord = detail.FittingChangeRecord;
                // The record created by this detail is removed along with it.
                fittingChangeRecord.PersistenceStatus = PersistenceStatus.Deleted;
            }
            if (detail.OldFittingChangeRecord != null)
            {
                oldFittingChangeRecord = detail.OldFittingChangeRecord;
                oldFittingChangeRecord.PersistenceStatus = PersistenceStatus.Modified;
                // Clearing RemoveTime on the replaced record reverses the removal that the deleted
                // detail stood for.
                oldFittingChangeRecord.RemoveTime = null;
            }
            using (var transactionScope = DbAccesserFactory.TransactionScope("EMS", isolationLevel: IsolationLevel.Unspecified))
            {
                // Linked records are saved before the detail, and all three saves share one
                // transaction.
                if (fittingChangeRecord.PersistenceStatus == PersistenceStatus.Deleted)
                {
                    RepositoryFactory.Save(fittingChangeRecord);
                }
                if (oldFittingChangeRecord.PersistenceStatus == PersistenceStatus.Modified)
                {
                    RepositoryFactory.Save(oldFittingChangeRecord);
                }
                RepositoryFactory.Save(detail);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 获取维修配件信息
        /// </summary>
        /// <param name="fittingNo">配件序列号</param>
        /// <param name="qty">数量</param>
        /// <param name="type">维修类型 0-修磨 1-补齿</param>
        /// <returns>配件信息 FittingRepairInfo</returns>
        [ApiService("获取待返修配件信息")]
        [return: ApiReturn("配件信息 FittingRepairInfo")]
        public virtual FittingRepairInfo GetRepairFittingInfo([ApiParameter("配件序列号")]string fittingNo, [ApiParameter("数量")] int qty, [ApiParameter("类型：0修磨，1补齿")] int type)
        {
            // Trim runs before the emptiness check, so a string of spaces is rejected below, while
            // a null argument fails at Trim itself.
            var code = fittingNo.Trim();

            if (code.IsNullOrEmpty()) throw new ValidationException("配件序列号不能为空".L10N());
            if (qty <= 0) throw new ValidationException("数量必须大于0".L10N());

            var fittingManage = AppRuntime.Service.Resolve<FittingController>().GetFittingManage(code);
            if (fittingManage == null) throw new ValidationException("配件台账管理中不存在列号为[{0}]的配件".L10nFormat(code));
            // Only Repairing blocks the hand-over; any other state passes and may get a
            // confirmation message further down.
            if (fittingManage.FittingState == FittingState.Repairing) throw new ValidationException("配件[{0}]状态为[维修中]，不允许返修交接".L10nFormat(code));

            // The barcode must have exactly three dash-separated parts. For example "A-B-C" gives
            // item code "A" and supplier code "B". An unknown number fails the ledger lookup above
            // before the format is checked.
            var items = code.Split('-');
            if (items.Count() != 3) throw new ValidationException("条码格式错误，正确格式[物料-供应商-流水]".L10N());
            // An unknown supplier code does not throw; Supplier is simply left null.
            var supplier = AppRuntime.Service.Resolve<SupplierController>().GetSupplier(items[1]);

            // Id is the ledger id, which SubmitFittingRepair later uses to load the fitting. type
            // is passed through unchecked and cast to FittingRepairType on submit.
            var data = new FittingRepairInfo
            {
                Id = fittingManage.Id,
                ItemCode = items[0],
                No = code,
                Qty = qty,
                Supplier = supplier?.Name,
                RepairType = type,
            };

            // A state other than Dismantled is returned as a question for the caller to confirm,
            // not raised as an error.
            if (fittingManage.FittingState != FittingState.Dismantled)
                data.Message = "当前配件状态为[{0}]，确定需要交接返修？".L10nFormat(fittingManage.FittingState.ToLabel());

            return data;
        }

        /// <summary>
        /// 配件外发维修提交
        /// </summary>
        /// <param name="infos">配件信息列表</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="operatorId">操作人ID</param>
        [ApiService("配件外发维修提交")]
        public virtual void SubmitFittingRepair([ApiParameter("配件信息列表")] List<FittingRepairInfo> infos, [ApiParameter("供应商ID")] double supplierId, [ApiParameter("操作人ID")] double operatorId)
        {
            if (infos == null || infos.Count == 0) throw new ValidationException("配件信息不能为空".L10N());
            if (RF.GetById<Supplier>(supplierId) == null) throw new ValidationException("供应商不能为空".L10N());

            // The operator's department becomes both the applying department and the using
            // department on each detail.
            var department = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(operatorId);

            // The bill is created already Finished, with its number taken from GetFittingRepairNo.
            var fittingRepair = new FittingRepair
            {
                No = AppRuntime.Service.Resolve<FittingController>().GetFittingRepairNo(),
                ApplyById = operatorId,
                ApplyDeptId = department.Id,
                SupplierId = supplierId,
                Use = "配件维修用",
                BillState = BillState.Finished,
            };
            // Generating the id up front lets details and sequences reference the bill before
            // anything is saved.
            fittingRepair.GenerateId();


            var fittingRepairDetail = new EntityList<FittingRepairDetail>();
            // One detail per item code, with Num summing the quantities. For example, two entries
            // for item X with qty 1 and 3 give one detail with Num 4.
            var groups = infos.GroupBy(p => p.ItemCode).ToList();
            var items = infos.Select(p => p.ItemCode).Distinct();
            var ids = infos.Select(p => p.Id).ToList();
            var fittingList = Query<FittingManage>().Where(p => ids.Contains(p.Id)).ToList();
            // Rechecked here because a fitting may have entered repair since GetRepairFittingInfo
            // was called.
            if (fittingList.Any(p => p.FittingState == FittingState.Repairing)) throw new ValidationException("存在维修中的配件，请检查再操作".L10N());
            var employee = GetById<Employee>(operatorId);
            if (employee == null) throw new ValidationException("未找到操作员".L10N());
            var itemList = Query<Item>().Where(p => items.Contains(p.Code)).ToList();
            var itemIds = itemList.Select(p => p.Id).Distinct().ToList();

            // The lookup is keyed by item code. A code that is missing or maps to null is treated
            // as not serial-numbered.
            var dicItemSns = AppRuntime.Service.Resolve<RepairController>().GetItemSerialNumbersByCode(itemIds);

            groups.ForEach(e =>
            {
                var item = itemList.FirstOrDefault(p => p.Code == e.Key);
                // An item code absent from the item table aborts the whole submit before anything
                // is saved.
                if (item == null) throw new ValidationException("未找到物料[{0}]".L10nFormat(e.Key));
                var detail = new FittingRepairDetail
                {
                    FittingRepairId = fittingRepair.Id,
                    UseById = operatorId,
                    ItemId = item.Id,
                    UseDeptId = department.Id,
                    UseByPhone = employee.Phone,
                    Num = e.Sum(p => p.Qty),
                    Unit = "PCS"
                };
                detail.GenerateId();
                if (dicItemSns.TryGetValue(e.Key, out var isSn))
                {
                    if (isSn.HasValue) detail.IsSerialNumber = isSn.Value;
                    else detail.IsSerialNumber = false;
                }
                else detail.IsSerialNumber = false;
                fittingRepairDetail.Add(detail);
            });

            var fittingRepairSeqs = new EntityList<FittingRepairSeq>();
            infos.ForEach(e =>
            {
                // Every submitted entry must match a loaded fitting. Its fitting is switched to
                // Repairing and tied to this supplier.
                var fittingOne = fittingList.FirstOrDefault(p => p.Id == e.Id);
                if (fittingOne == null) throw new ValidationException("未找到配件".L10N());
                fittingOne.FittingState = FittingState.Repairing;
                fittingOne.RepairSupplierId = supplierId;
                // One sequence per submitted entry, starting Unreceived, which is the state the
                // receive lookups below search for.
                var data = new FittingRepairSeq
                {
                    FittingRepairId = fittingRepair.Id,
                    FittingManageId = e.Id,
                    FittingRepairType = (FittingRepairType)e.RepairType,
                    Num = e.Qty,
                    DeliveryState = DeliveryState.Unreceived,
                    FittingRepairDetailId = fittingRepairDetail.FirstOrDefault(p => p.Item.Code == e.ItemCode)?.Id,
                };
                data.GenerateId();
                fittingRepairSeqs.Add(data);
            });

            var fittingActionLogList = new EntityList<FittingRecord>();
            // One hand-over log per loaded fitting, not per submitted entry.
            fittingList.ForEach(e =>
            {
                var singleFitting = new FittingRecord()
                {
                    FittingManageId = e.Id,
                    ActionStep = "配件交接",
                    ActionTime = DateTime.Now,
                };
                singleFitting.PersistenceStatus = PersistenceStatus.Added;
                fittingActionLogList.Add(singleFitting);
            });

            // Fitting states, bill, details, sequences and logs are written all or nothing.
            using (var transactionScope = DbAccesserFactory.TransactionScope("EMS", isolationLevel: IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(fittingList);
                RepositoryFactory.Save(fittingRepair);
                RepositoryFactory.Save(fittingRepairDetail);
                RepositoryFactory.Save(fittingRepairSeqs);
                RepositoryFactory.Save(fittingActionLogList);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 获取待接收配件信息
        /// </summary>
        /// <param name="query">配件维修接收查询</param>
        /// <returns>配件维修信息列表 List<FittingRepairInfo></returns>
        [return: ApiReturn("配件维修信息列表 List<FittingRepairInfo>")]
        [ApiService("获取待接收配件信息")]
        public virtual List<FittingRepairInfo> GetReceiveFittingInfo([ApiParameter("配件维修接收查询")] RepairReceiveQuery query)
        {
            // Barcode is trimmed before the check, so a blank barcode reports which field was
            // empty based on BarcodeType (0 means repair bill).
            var code = query.Barcode.Trim();
            if (code.IsNullOrEmpty()) throw new ValidationException("{0}不能为空".L10nFormat(query.BarcodeType == 0 ? "返修单" : "条码"));


            var repairSeqs = new EntityList<FittingRepairSeq>();

            // Type 0 searches by repair bill number and type 1 by fitting number; any other value
            // is rejected.
            switch (query.BarcodeType)
            {
                case 0://返修单号
                    repairSeqs.AddRange(this.GetRepairSeqsByRepairNo(code));
                    break;
                case 1://配件序列号
                    repairSeqs.AddRange(this.GetRepairSeqsByFittingNo(code));
                    break;
                default:
                    throw new ValidationException("查询类型有误，请检查".L10N());
            }

            var repairDatas = new List<FittingRepairInfo>();

            repairSeqs.ForEach(e =>
            {
                // Id here is the repair sequence id, not the ledger id used by
                // GetRepairFittingInfo. Supplier is the fitting's purchase supplier, and State
                // echoes query.Type.
                repairDatas.Add(new FittingRepairInfo
                {
                    Id = e.Id,
                    ItemCode = e.FittingItemCode,
                    No = e.FittingNo,
                    Qty = e.Num,
                    Supplier = e.FittingManage.BuySupplier?.Name,
                    State = query.Type,
                    RepairType = (int)e.FittingRepairType,
                });
            });

            return repairDatas;
        }

        /// <summary>
        /// Returns the bill's sequences that are still Unreceived. The Where is lazy, but AddRange
        /// enumerates it at once.
        /// </summary>
        private IEnumerable<FittingRepairSeq> GetRepairSeqsByRepairNo(string repairNo)
        {
            var model = AppRuntime.Service.Resolve<FittingController>().GetFittingRepair(repairNo);
            // An unknown bill number throws.
            if (model == null) throw new ValidationException("不存在返修单[{0}]".L10nFormat(repairNo));
            // Throws when the bill has sequences and all of them are received; a bill with no
            // sequences passes and yields an empty result.
            if (model.SeqList.Count > 0 && model.SeqList.All(p => p.DeliveryState != DeliveryState.Unreceived)) throw new ValidationException("返修单[{0}]的配件已全部接收完成".L10nFormat(repairNo));
            return model.SeqList.Where(p => p.DeliveryState == DeliveryState.Unreceived);
        }

        private EntityList<FittingRepairSeq> GetRepairSeqsByFittingNo(string fittingNo)
        {
            // Only sequences still Unreceived are fetched, so a fitting whose repairs were all
            // received is reported as not on any bill.
            var list = AppRuntime.Service.Resolve<FittingController>().GetFittingRepairSeqsByFittingNo(fittingNo, DeliveryState.Unreceived);
            if (list.Count <= 0) throw new ValidationException("[{0}]不存在返修单中".L10nFormat(fittingNo));
            return list;
        }
    }
}
