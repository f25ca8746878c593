/*
 * Serves the fitting workflows: it parses scanned fitting serials, registers scanned fittings
 * under a department, and records fitting replacements on equipment. A serial has three
 * hyphen-separated segments: item code, supplier code and sequence. GetFittingInfo validates one
 * serial, and CollectFitting then saves a batch of those results. For replacements,
 * GetChangeFittingInfo lists the current change bill of an equipment, GetOriginalFittingInfo and
 * GetNewFittingInfo check the fittings being removed and installed, and ConfirmChangeFitting
 * writes everything in one "EMS" transaction. That write creates or reuses a FittingChange bill,
 * adds a detail linking a new install record to the closed old record, and links the bill to its
 * repair or maintenance document.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Common.Catalogs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.ApiModels;
using CYVIVO.EMS.Fittings.ApiModels;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.EMS.Fittings
{
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// Validates a scanned serial and resolves its item and supplier without writing anything;
        /// the returned FittingInfo is what CollectFitting later accepts in its list.
        /// </summary>
        [ApiService("获取配件信息")]
        [return: ApiReturn("配件信息 FittingInfo")]
        public virtual FittingInfo GetFittingInfo([ApiParameter("配件序列号")]string fittingNo)
        {
            FittingController fittingController = Resolve<FittingController>();
            ItemController itemController = Resolve<ItemController>();
            SupplierController supplierController = Resolve<SupplierController>();

            fittingNo = fittingNo.Trim();
            if (fittingNo.IsNullOrEmpty())
            {
                throw new ValidationException("配件序列号不能为空".L10N());
            }

            // Rejects serials that are already registered, so one physical fitting cannot be
            // collected twice.
            if (fittingController.IsExistFittingManage(fittingNo))
            {
                throw new ValidationException("配件清单管理中已存在列号为[{0}]的配件".L10N().FormatArgs(fittingNo));
            }

            // For example, "A100-S01-0001" gives three parts and passes, while "A100-S01" or an
            // item code that itself contains a hyphen gives a different count and is rejected.
            var noLists = fittingNo.Split('-');
            if (noLists.Count() != 3)
            {
                throw new ValidationException("条码格式错误，正确格式[物料-供应商-流水]".L10N());
            }

            // Only the first two segments are looked up; the sequence segment is kept only as part
            // of the full serial in No.
            var item = itemController.GetItem(noLists[0]);
            if (item == null)
            {
                throw new ValidationException("不存在编码为[{0}]的物料".L10nFormat(noLists[0]));
            }

            var supplier = supplierController.GetSupplier(noLists[1]);
            if (supplier == null)
            {
                throw new ValidationException("不存在编码为[{0}]的供应商".L10nFormat(noLists[1]));
            }

            // Qty is fixed at 1 because each serial identifies exactly one fitting.
            FittingInfo fittingInfo = new FittingInfo
            {
                ItemId = item.Id,
                ItemCode = item.Code,
                No = fittingNo,
                Qty = 1,
                SupplierId = supplier.Id,
                Supplier = supplier.Code,
            };

            return fittingInfo;
        }


        /// <summary>
        /// Builds every FittingManage and its collection FittingRecord in memory first, then saves
        /// both lists together. A failing entry therefore throws before anything is written.
        /// </summary>
        [ApiService("配件采集")]
        public virtual void CollectFitting([ApiParameter("配件信息列表")]List<FittingInfo> fittingInfos, [ApiParameter("部门ID")]double departmentId)
        {
            if (fittingInfos.Count <= 0)
            {
                throw new ValidationException("配件信息为空，请扫描配件序列号".L10N());
            }

            var department = RF.GetById<Enterprise>(departmentId);
            if (department == null)
            {
                throw new ValidationException("部门不能为空".L10N());
            }

            var fittings = new EntityList<FittingManage>();
            var records = new EntityList<FittingRecord>();

            // The database clock is read once, so every record in the batch gets the same
            // ActionTime from the server rather than from the application host.
            var now = RepositoryFactory.Find<FittingManage>().GetDbTime();

            fittingInfos.ForEach(e =>
            {
                // The check reads stored fittings, so it compares each entry only against fittings
                // saved before this call.
                if(Resolve<FittingController>().IsExistFittingManage(e.No))
                {
                    throw new ValidationException("配件清单管理中已存在列号为[{0}]的配件".L10N().FormatArgs(e.No));
                }
                 
                var fitting = new FittingManage
                {
                    DepartmentId = departmentId,
                    BuySupplierId = e.SupplierId,
                    ItemId = e.ItemId,
                    FittingNo = e.No,
                    FittingState = FittingState.Normal
                };
                // The Id is generated before saving so the FittingRecord below can reference the
                // fitting while both are still unsaved.
                fitting.GenerateId();

                var record = new FittingRecord()
                {
                    FittingManageId = fitting.Id,
                    ActionStep = "刀体号采集",
                    ActionTime = now
                };
                record.GenerateId();

                fittings.Add(fitting);
                records.Add(record);
            });

            // Both saves share one scope; if either throws before Complete, neither the fittings
            // nor their records are kept.
            using (var single = DbAccesserFactory.TransactionScope("EMS"))
            {
                RepositoryFactory.Save(fittings);
                RepositoryFactory.Save(records);

                single.Complete();
            }
        }

        /// <summary>
        /// Returns equipment details plus the rows of the change bill in progress. Bill lookups go
        /// through the repair or maintenance document for types 3 and 2, and through the equipment
        /// for other types. When no bill is found, Details stays empty and FittingChangeId is left
        /// unset.
        /// </summary>
        [ApiService("获取更换配件信息")]
        [return: ApiReturn("配件更换信息 EquipFittingChangeInfo")]
        public virtual EquipFittingChangeInfo GetChangeFittingInfo([ApiParameter("设备编码")]string equipCode, [ApiParameter("类型，1-点检，2-保养，3-维修，4-更换")]int changeFrom, [ApiParameter("单据ID")]double billId)
        {
            equipCode = equipCode.Trim();
            if (equipCode.IsNullOrEmpty())
            {
                throw new ValidationException("设备编码不能为空".L10N());
            }

            var equip = Resolve<EquipController>().GetEquipAccount(p => p.Code == equipCode);
            if (equip == null)
            {
                throw new ValidationException("找不到该设备！请联系管理员处理！".L10N());
            }

            EquipFittingChangeInfo equipFittingChangeInfo = new EquipFittingChangeInfo
            {
                EquipInfo = new EquipInfo
                {
                    Id = equip.Id,
                    Code = equip.Code,
                    Name = equip.Name,
                    EquipType = equip.EquipModel?.EquipType?.TypeName,
                    WorkShop = equip.WorkShop?.Name,
                    Process = equip.Process?.Name,
                }
            };


            FittingChange fittingChange = null;
            if (changeFrom == 2)
            {
                fittingChange = GetById<MaintainPlan>(billId).FittingChange;
            }
            else if (changeFrom == 3)
            {
                fittingChange = GetById<Repair>(billId).FittingChange;
            }
            else
            {
                // For other types, such as 1 (inspection) or 4 (replacement), the first bill of
                // this equipment and type that is not yet submitted is used.
                fittingChange = Query<FittingChange>().Where(p => p.EquipAccountId == equip.Id && p.BillState != FittingChangeBillState.Submitted && p.ChangeFrom == (ChangeFrom)changeFrom).FirstOrDefault();
            }

            List<FittingChangeDetailInfo> details = new List<FittingChangeDetailInfo>();
            // The reason catalog is loaded once here and then searched for each detail, instead of
            // calling the catalog per row.
            EntityList<Common.Catalogs.Catalog> reasons = Resolve<CatalogController>().GetCatalogList("FITTING_CHANGE_REASON");
            if (fittingChange != null)
            {
                equipFittingChangeInfo.FittingChangeId = fittingChange.Id;
                string equipAccountCode = string.Empty;
                string equipUnitCode = string.Empty;
                string equipUnitName = string.Empty;
                // Rows are listed newest first. The three captured variables are overwritten on
                // every iteration, so each row gets only its own detail's values.
                fittingChange.DetailList.OrderByDescending(p => p.CreateDate).ForEach(e =>
                {
                    // A detail with a new item is an install, so equipment and unit come from the
                    // new record; otherwise it is a removal-only row and they come from the old
                    // record.
                    if (e.Item != null)
                    {
                        equipAccountCode = e.FittingChangeRecord?.EquipAccount?.Code + " " + e.FittingChangeRecord?.EquipAccount?.Name;
                        equipUnitCode = e.FittingChangeRecord?.Unit?.EquipUnit?.Code;
                        equipUnitName = e.FittingChangeRecord?.Unit?.EquipUnit?.Name;
                    }
                    else
                    {
                        equipAccountCode = e.OldFittingChangeRecord?.EquipAccount.Code + " " + e.OldFittingChangeRecord?.EquipAccount.Name;
                        equipUnitCode = e.OldFittingChangeRecord?.Unit?.EquipUnit?.Code;
                        equipUnitName = e.OldFittingChangeRecord?.Unit?.EquipUnit?.Name;
                    }

                    details.Add(new FittingChangeDetailInfo
                    {
                        DetailId = e.Id,
                        EquipAccountCode = equipAccountCode,
                        EquipUnitCode = equipUnitCode,
                        EquipUnitName = equipUnitName,
                        OriginalItemCode = e.OldFittingChangeRecord?.Item?.Code,
                        OriginalItemName = e.OldFittingChangeRecord?.Item?.Name,
                        OriginalSn = e.OldFittingChangeRecord?.FittingNo,
                        NewItemCode = e.Item?.Code,
                        NewItemName = e.Item?.Name,
                        NewSn = e.FittingNo,
                        Qty = e.Qty,
                        Reason = reasons.FirstOrDefault(p => p.Code == e.Reason)?.Name,
                        UseTime = e.UseTime
                    });

                });
                equipFittingChangeInfo.Details.AddRange(details);
            }

            return equipFittingChangeInfo;
        } 

        /// <summary>
        /// Checks the fitting about to be removed: it must exist, be in the Using state, have an
        /// install record not yet torn down, and sit on equipId. The returned FittingChangeRecordId
        /// is what ConfirmChangeFitting later passes to GetOldChangeRecord to close that record.
        /// </summary>
        [ApiService("获取原配件信息")]
        [return: ApiReturn("原配件信息 FittingRecordInfo")]
        public virtual FittingRecordInfo GetOriginalFittingInfo([ApiParameter("设备ID")]double equipId, [ApiParameter("配件编码")]string fittingNo)
        {
            fittingNo = fittingNo.Trim();
            if (fittingNo.IsNullOrEmpty())
            {
                throw new ValidationException("配件序列号不能为空".L10N());
            }

            var fitting = GetFittingManage(fittingNo);
            if (fitting == null)
            {
                throw new ValidationException("找不到该配件！请联系管理员处理！".L10N());
            }

            if (fitting.FittingState != FittingState.Using)
            {
                throw new ValidationException("配件[{0}]的状态为[{1}],不是使用中！".L10nFormat(fittingNo, fitting.FittingState.ToLabel()));
            }

            FittingChangeRecord record = GetUnTeardownFittingChangeRecord(fittingNo);
            if (record == null)
            {
                throw new ValidationException("找不到该配件按装记录".L10N());
            }

            // This stops a fitting installed on another equipment from being removed through this
            // one.
            if (record.EquipAccountId != equipId)
            {
                throw new ValidationException("配件[{0}]不属于这台设备".L10nFormat(fittingNo));
            }

            FittingRecordInfo fittingRecordInfo = new FittingRecordInfo
            {
                FittingChangeRecordId = record.Id,
                FittingId = fitting.Id,
                EquipAccountId = record.EquipAccountId,
                EquipAccountCode = record.EquipAccount.Code + " " + record.EquipAccount.Name,
                FittingNo = record.FittingNo,
                ItemCode = record.Item.Code,
                ItemName = record.Item.Name,
                Qty = 1,
            };
            // The install record's unit is optional; when present, it is loaded to return its code
            // and name alongside the id.
            if (record.UnitId.HasValue)
            {
                var equipAccountUnit = Resolve<EquipController>().GetEquipAccountUnitById(record.UnitId.Value);
                fittingRecordInfo.AccountUnitId = record.UnitId;
                fittingRecordInfo.AccountUnitCode = equipAccountUnit?.EquipUnit?.Code;
                fittingRecordInfo.AccountUnitName = equipAccountUnit?.EquipUnit?.Name;
            }
            return fittingRecordInfo;
        }

        /// <summary>
        /// Checks a fitting about to be installed. Only Normal (never installed) or Dismantled
        /// fittings qualify. No install record exists yet, so FittingChangeRecordId and the unit
        /// fields are left empty in the result.
        /// </summary>
        [ApiService("获取新配件信息")]
        [return: ApiReturn("新配件信息 FittingRecordInfo")]
        public virtual FittingRecordInfo GetNewFittingInfo([ApiParameter("设备ID")]double equpId, [ApiParameter("新配件编码")]string fittingNo)
        {
            fittingNo = fittingNo.Trim();
            if(fittingNo.IsNullOrEmpty())
            {
                throw new ValidationException("配件序列号不能为空".L10N());
            }

            var fitting = GetFittingManage(fittingNo);
            if (fitting == null)
            {
                throw new ValidationException("找不到该配件！请联系管理员处理！".L10N());
            }

            if (fitting.FittingState != FittingState.Dismantled && fitting.FittingState != FittingState.Normal)
            {
                throw new ValidationException("该配件状态为[{0}],不允许安装".L10nFormat(fitting.FittingState.ToLabel()));
            }

            if (fitting.Item == null)
            {
                throw new ValidationException("找不到对应的物料".L10N());
            }

            // Rejects a serial that IsExistFittingChangeDetail reports for a NotSubmitted bill, so
            // the same new fitting cannot be added twice to pending changes.
            if (IsExistFittingChangeDetail(fittingNo, FittingChangeBillState.NotSubmitted))
                throw new ValidationException("请勿重复扫描配件[{0}]".L10nFormat(fittingNo));

            FittingRecordInfo fittingRecordInfo = new FittingRecordInfo
            {
                FittingId = fitting.Id,
                FittingNo = fitting.FittingNo,
                ItemId = fitting.ItemId,
                ItemCode = fitting.Item.Code,
                ItemName = fitting.Item.Name,
                Qty = 1,
            };

            return fittingRecordInfo;
        }

        /// <summary>
        /// Performs one replacement step as a single transaction: find or create the change bill,
        /// build a detail, save a new install record, close the old one, and link the bill to its
        /// repair or maintenance document. The created detail is returned in the same row shape
        /// that GetChangeFittingInfo lists.
        /// </summary>
        [ApiService("确定更换配件")]
        [return: ApiReturn("配件更换明细 FittingChangeDetailInfo")]
        public virtual FittingChangeDetailInfo ConfirmChangeFitting([ApiParameter("配件更换信息")] FittingChangeInfo changeInfo)
        {
            double equipId = changeInfo.EquipId;
            int type = changeInfo.Type;
            double? billId = changeInfo.BillId;
            decimal useTime = changeInfo.UseTime;
            string reason = changeInfo.Reason;
            FittingRecordInfo newFitting = changeInfo.NewFitting;
            FittingRecordInfo orgFitting = changeInfo.OrgFitting;
            FittingChangeDetailInfo result = null;
            // Any failure, including the ones thrown inside the scope, leaves the scope without
            // Complete and is rethrown as a ValidationException carrying only the original
            // message.
            try
            {
                using (var single = DbAccesserFactory.TransactionScope("EMS"))
                {
                    var department = Resolve<EnterpriseController>().GetEmployeeDepartment(AppRuntime.IdentityId);

                    // Maintenance (2) and repair (3) bills are located through their document, so
                    // they cannot proceed without its id.
                    if ((type == 3 || type == 2) && !billId.HasValue)
                    {
                        throw new ValidationException("单据不能为空".L10N());
                    }

                    FittingChange fittingChange = null;
                    // An existing bill for the same document, or for the same equipment and type,
                    // is reused so several replacements collect under one bill.
                    fittingChange = GetFittingChange(equipId, type, billId);
                    if (fittingChange == null)
                    {
                        fittingChange = CreateFittingChange(equipId, type, department);
                    }

                    // useTime is copied into the detail here, before GetOldChangeRecord recomputes
                    // it further down.
                    var changeDetail = CreateChangeDetail(useTime, reason, newFitting);

                    //新建更换配件记录
                    var changeRecord = CreateChangeRecord(equipId, newFitting);

                    // When the client sent an original fitting record, that record is closed and
                    // saved; with no original, this is an install-only step and
                    // OldFittingChangeRecordId stays unset.
                    var oldChangeRecord = GetOldChangeRecord(ref useTime,orgFitting);
                    // The detail is linked to the bill and to the install record only after both
                    // have Ids, which CreateFittingChange and CreateChangeRecord generate.
                    changeDetail.FittingChangeId = fittingChange.Id;
                    changeDetail.FittingChangeRecordId = changeRecord.Id;
                    if (oldChangeRecord != null)
                    {
                        changeDetail.OldFittingChangeRecordId = oldChangeRecord.Id;
                    }

                    fittingChange.DetailList.Add(changeDetail);
                    RepositoryFactory.Save(fittingChange);

                    // Storing the bill id on the repair or maintenance document is what lets
                    // GetFittingChange and GetChangeFittingInfo find this bill again through that
                    // document.
                    if (type == 3)
                    {
                        var bill = GetById<Repair>(billId);
                        bill.FittingChangeId = fittingChange.Id;
                        RepositoryFactory.Save(bill);
                    }
                    if (type == 2)
                    {
                        var bill = GetById<MaintainPlan>(billId);
                        bill.FittingChangeId = fittingChange.Id;
                        RepositoryFactory.Save(bill);
                    }

                    // The result is built while still inside the scope, so a failure here also
                    // prevents Complete.
                    result = CreateChangeDetailInfo(reason, newFitting, changeDetail, changeRecord, oldChangeRecord);
                    single.Complete();
                }
                return result;
            }
            catch (Exception e)
            {
                throw new ValidationException(e.Message);
            }
        }

        /// <summary>
        /// Maps the saved entities into the response row. Unit code and name come from the client's
        /// newFitting rather than the install record, and the reason code is resolved to its
        /// catalog name, which is null when the code is not in FITTING_CHANGE_REASON.
        /// </summary>
        private FittingChangeDetailInfo CreateChangeDetailInfo(string reason, FittingRecordInfo newFitting, FittingChangeDetail newFittingChangeDetail, FittingChangeRecord newFittingChangeRecord, FittingChangeRecord oldFittingChangeRecord)
        {
            FittingChangeDetailInfo fittingChangeDetailInfo = new FittingChangeDetailInfo
            {
                DetailId = newFittingChangeDetail.Id,
                EquipAccountCode = newFittingChangeRecord.EquipAccount.Code + " " + newFittingChangeRecord.EquipAccount.Name,
                EquipUnitCode = newFitting.AccountUnitCode,
                EquipUnitName = newFitting.AccountUnitName,
                OriginalItemCode = oldFittingChangeRecord?.Item.Code,
                OriginalItemName = oldFittingChangeRecord?.Item.Name,
                OriginalSn = oldFittingChangeRecord?.FittingNo,
                NewItemCode = newFittingChangeRecord.Item?.Code,
                NewItemName = newFittingChangeRecord.Item?.Name,
                NewSn = newFittingChangeRecord.FittingNo,
                UseTime = newFittingChangeDetail.UseTime,
                Qty = newFittingChangeDetail.Qty,
                Reason = Resolve<CatalogController>().GetCatalog("FITTING_CHANGE_REASON", reason)?.Name,
            };
            return fittingChangeDetailInfo;
        }

        /// <summary>
        /// Marks the original install record as removed at the local current time and saves it at
        /// once within the caller's transaction. useTime is overwritten through ref with the
        /// whole-day part of InstallTime minus RemoveTime; TimeSpan.Days drops any partial day.
        /// </summary>
        private FittingChangeRecord GetOldChangeRecord(ref decimal useTime, FittingRecordInfo orgFitting)
        {
            FittingChangeRecord oldChangeRecord = null;
            if (orgFitting?.FittingChangeRecordId != null)
            {
                oldChangeRecord = GetById<FittingChangeRecord>(orgFitting.FittingChangeRecordId);
                oldChangeRecord.RemoveTime = DateTime.Now;
                useTime = (oldChangeRecord.InstallTime - oldChangeRecord.RemoveTime).Value.Days;
                RepositoryFactory.Save(oldChangeRecord);
            }
            return oldChangeRecord;
        }
          
        /// <summary>
        /// Creates the install record for the new fitting, stamped with the local current time. It
        /// is saved immediately so its generated Id can be stored on the change detail.
        /// </summary>
        private FittingChangeRecord CreateChangeRecord(double accountId, FittingRecordInfo newFitting)
        {
            var changeRecord = new FittingChangeRecord()
            {
                UnitId = newFitting.AccountUnitId,
                FittingNo = newFitting.FittingNo,
                InstallTime = DateTime.Now,
                ItemId = newFitting.ItemId,
                EquipAccountId = accountId,
            };
            changeRecord.GenerateId();
            RepositoryFactory.Save(changeRecord);

            return changeRecord;
        }

        /// <summary>
        /// Builds the change detail without saving it; it is persisted later together with its bill
        /// in ConfirmChangeFitting. The unit comes from the item master, so an unknown ItemId
        /// leaves UnitId null.
        /// </summary>
        private FittingChangeDetail CreateChangeDetail(decimal useTime, string reason, FittingRecordInfo newFitting)
        {
            var item = GetById<Items.Item>(newFitting.ItemId);
            var charngeDetail = new FittingChangeDetail()
            {
                ItemId = newFitting.ItemId,
                UnitId = item?.UnitId,
                FittingNo = newFitting.FittingNo,
                Qty = (decimal)newFitting.Qty,
                Reason = reason,
                UseTime = useTime,
                State = State.Enable
            };

            return charngeDetail;
        }

        /// <summary>
        /// Creates an unsaved change bill in the NotSubmitted state, numbered by GetFittingChangeNo
        /// and owned by the current user and their department. Workshop and process are copied only
        /// when the equipment has them. The bill is saved in ConfirmChangeFitting after its first
        /// detail is added.
        /// </summary>
        private FittingChange CreateFittingChange(double accountId, int type ,Enterprise department)
        {
            var equipAccount = GetById<EquipAccount>(accountId);

            var fittingChange = new FittingChange()
            {
                No = Resolve<FittingController>().GetFittingChangeNo(),
                ChangeFrom = (ChangeFrom)type,
                ApplyTime = DateTime.Now,
                ProposerId = AppRuntime.IdentityId,
                DepartmentId = department.Id,
                EquipAccountId = equipAccount.Id,
                BillState = FittingChangeBillState.NotSubmitted
            };

            if(equipAccount.WorkShopId.HasValue)
            {
                fittingChange.EquipUseDeptId = equipAccount.WorkShopId.Value;
            }
            if (equipAccount.ProcessId.HasValue)
            {
                fittingChange.ProcessId = equipAccount.ProcessId.Value;
            }
            fittingChange.GenerateId();

            return fittingChange;
        }

        /// <summary>
        /// Uses the same type-based lookup as GetChangeFittingInfo: for maintenance (2) and repair
        /// (3) it reads the bill through the document, and for other types it searches by equipment
        /// and change type. A null result tells ConfirmChangeFitting to create a new bill.
        /// </summary>
        private FittingChange GetFittingChange(double accountId, int type, double? billId)
        {
            FittingChange fittingChange;
            if (type == 2)
            {
                fittingChange = GetById<MaintainPlan>(billId).FittingChange;
            }
            else if (type == 3)
            {
                fittingChange = GetById<Repair>(billId).FittingChange;
            }
            else
            {
                fittingChange = GetFittingChangeByAccountId(accountId, (ChangeFrom)type);
            }
            return fittingChange;
        }
    }
}
