/*
 * Handles the spinneret plate and production-note lifecycle for silk work orders: binding a die
 * head to a spinneret plate, confirming the plate's installation, starting a production note and
 * finishing it. Each state-changing method reads and validates the current rows, then writes
 * inside an "MES" transaction scope. Complete is called only after the last write, so a validation
 * exception thrown inside the block leaves the scope uncompleted. Side effects such as repair
 * bills, andon alerts, ECEMS energy uploads, SCADA recipe posts and WeChat card notices run after
 * the scope. They either run on background tasks or sit inside try/catch blocks, so their failures
 * do not reach the caller or undo the committed state. Starting a note stamps ActualBeginDate with
 * database time. Finishing stamps ActualEndDate and reads the begin date back to set the time
 * window for the ECEMS upload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Enums;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using static CYVIVO.Domain.DB;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EventMessages.EMS.Repairs;
using CYVIVO.MES.ProductionNotes;
using System.Threading.Tasks;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Fixtures.Fixtures.Accounts;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.Logging;
using CYVIVO.MES.EnergyRecords;
using CYVIVO.MES.SilkWorkOrders;
using System.Transactions;
using CYVIVO.Core.FixtureAccounts;
using CYVIVO.Fixtures;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 表示 丝饼线 的 工单 控制器
    /// </summary>
    public partial class SilkWorkOrderController : DomainController
    {
        #region 指定模头
        /// <summary>
        ///  指定模头
        /// </summary>
        /// <param name="productSpinPlateId"></param>
        /// <param name="dieHeadId"></param>
        /// <param name="dieHeadPid"></param>
        public virtual void AppointDieHead(double productSpinPlateId, double dieHeadId, string dieHeadCode, string dieHeadName, double? dieHeadPid, double prodNoteId)
        {
            var equipAccountController = AppRuntime.Service.Resolve<EquipAccountController>();
            // The parent equipment id is needed before any write, because the same-parent check
            // below compares every plate against it and the repair bill is raised against it.
            if (!dieHeadPid.HasValue)
                throw new ValidationException("数据异常，选择的模头没有维护主设备，请检查。".L10N());

            // The unbinding of the die head from other plates and its binding to the chosen plate
            // share this scope, so an exception between them leaves neither in place.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                Update<ProductSpinPlate>()
                    .Where(p => p.Id == productSpinPlateId)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                // Loads every current plate (IsChanged false) of this production note with view
                // properties. The chosen plate must be among them, and the parent check below
                // needs the whole set.
                var spinPlates = this.Query<ProductSpinPlate>().Where(p => p.IsChanged == false && p.ProductionNoteId == prodNoteId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var spinPlate = spinPlates.FirstOrDefault(p => p.Id == productSpinPlateId);
                if (spinPlate == null)
                    throw new ValidationException("数据异常，请检查所选喷丝板数据是否被删除。".L10N());

                if (spinPlate.DieHeadId == dieHeadId)
                    throw new ValidationException("指定的模头和喷丝板当前绑定的模头一样，请勿重复操作。".L10N());

                if (spinPlate.SpinPlateState != SpinPlateState.ToBeInstalled)
                    throw new ValidationException("喷丝板[{0}]不是待安装状态，请检查。".L10nFormat(spinPlate.FixtureEncode.Code));

                // Only plates already bound to a die head take part in this check. Example: if
                // plate A sits under parent 10 and dieHeadPid is 11, the call fails; plates with
                // no parent are ignored.
                if (spinPlates.Any(p => p.DieHeadParentId.HasValue && p.DieHeadParentId != dieHeadPid))
                    throw new ValidationException("数据异常，本次选择的模头，与已经指定的模头不属于同一个主设备，请检查。".L10N());

                // A typed null, so that Set writes NULL into the nullable columns below.
                double? stateSpinDieHead = null;
                // Detaches this die head from every plate still waiting for installation, in any
                // production note. After the bind below, the die head is held by only one
                // to-be-installed plate.
                Update<ProductSpinPlate>()
                    .Where(p => p.DieHeadId == dieHeadId && p.SpinPlateState == SpinPlateState.ToBeInstalled)
                    .Set(p => p.DieHeadId, stateSpinDieHead)
                    .Execute();

                // This is the recipe-side counterpart of the unbinding above. It is limited to
                // this production note's batch recipes.
                Update<ProductBatchRecipe>()
                    .Set(p => p.ChildEquipId, stateSpinDieHead)
                    .Where(p => p.ChildEquipId == dieHeadId && p.ProductionNoteId == prodNoteId)
                    .Execute();

                Update<ProductSpinPlate>()
                    .Where(p => p.Id == productSpinPlateId)
                    .Set(p => p.DieHeadId, dieHeadId)
                    .Execute();

                // Rereads the plate after the bind to get its StandardRecipeId. Only a positive id
                // points the matching recipe lines at the new die head; a null or 0 id leaves them
                // cleared.
                var spinPlate2 = RF.GetById<ProductSpinPlate>(productSpinPlateId);
                if (spinPlate2.StandardRecipeId > 0)
                {
                    Update<ProductBatchRecipe>()
                        .Set(p => p.ChildEquipId, dieHeadId)
                        .Where(p => p.StandardRecipeId == spinPlate2.StandardRecipeId.Value && p.ProductSpinPlateId == productSpinPlateId)
                        .Execute();
                }

                scope.Complete();
            }

            // Loaded after the commit only to put the machine name into the andon title.
            var prodNoteController = AppRuntime.Service.Resolve<ProductionNoteController>();
            ProductionNote productNote = prodNoteController.GetProductionNote(prodNoteId);

            // InvOrg is read on the calling thread and captured, so the background task uses the
            // caller's value.
            var invOrg = AppRuntime.InvOrg;
            // Runs fire-and-forget after the commit. Any exception inside is discarded, so a
            // failed repair bill or andon never reaches the caller and never reverts the binding.
            Task.Run(() =>
            {
                try
                {
                    // dieHeadPid is known to be non-null at this point. A non-positive parent
                    // skips the repair bill, but the andon is still raised.
                    if (dieHeadPid > 0)
                    {
                        var repairBillService = AppRuntime.Service.Resolve<IEquipRepairBill>();
                        repairBillService.CreateEquipRepairBill(dieHeadPid.Value, dieHeadId, prodNoteId, "指定模头".L10N());
                    }

                    var repo = Domain.RepositoryFactory.Find<Repair>();
                    // The report time shown in the andon title comes from the database clock,
                    // formatted as yyyy-MM-dd HH:mm:ss.
                    DateTime time = repo.GetDbTime();
                    var title = string.Format("模头编码：{0}\n模头名称：{1}\n机台号：{2}\n报修人：{3}\n报修时间：{4}", dieHeadCode, dieHeadName, productNote?.Machine.Name, AppRuntime.Identity.Name, time.ToString("yyyy-MM-dd HH:mm:ss"));
                    var service = AppRuntime.Service;
                    var andonManage = service.Resolve<IAndonManage>();
                    andonManage.SupGrassCreateAndon(prodNoteId, typeof(SilkWOProdNote), null, title, "指定模头预警", invOrg, string.Empty);
                }
                catch { }
            });

        }
        #endregion

        #region 安装确认
        /// <summary>
        /// 安装确认
        /// </summary>
        public virtual void InstallConfirm(double productSpinPlateId, double prodNoteId, double fixtureAccountId)
        {
            var equipAccountController = AppRuntime.Service.Resolve<EquipAccountController>();
            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                Update<ProductSpinPlate>()
                    .Where(p => p.Id == productSpinPlateId)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                // Like AppointDieHead, only this note's plates that have not been changed are
                // considered, and the chosen plate must be among them.
                EntityList<ProductSpinPlate> spinPlates = this.Query<ProductSpinPlate>().Where(p => p.IsChanged == false && p.ProductionNoteId == prodNoteId).ToList(null, eagerLoad);

                var spinPlate = spinPlates.FirstOrDefault(p => p.Id == productSpinPlateId);
                if (spinPlate == null)
                    throw new ValidationException("数据异常，请检查所选喷丝板数据是否被删除。".L10N());

                if (spinPlate.SpinPlateState != SpinPlateState.ToBeInstalled)
                    throw new ValidationException("喷丝板[{0}]不是待安装状态，请检查。".L10nFormat(spinPlate.FixtureEncode.Code));

                // A plate can be installed only after AppointDieHead has bound a die head to it.
                if (!spinPlate.DieHeadId.HasValue)
                    throw new ValidationException("喷丝板[{0}]没有指定模头，请检查。".L10nFormat(spinPlate.FixtureEncode.Code));

                // Counts the distinct parent equipments among bound plates. Parents {10, 10, 11}
                // give 2 and fail; zero or one passes.
                if (spinPlates.Where(p => p.DieHeadParentId.HasValue).Select(p => p.DieHeadParentId.Value).Distinct().Count() > 1)
                    throw new ValidationException("数据异常，已指定的模头不属于同一个主设备，请检查。".L10N());

                // Once Installed, the plate is rejected by AppointDieHead. It is also no longer
                // touched by that method's unbinding step, which only matches ToBeInstalled
                // plates.
                Update<ProductSpinPlate>()
                    .Where(p => p.Id == productSpinPlateId)
                    .Set(p => p.SpinPlateState, SpinPlateState.Installed)
                    .Execute();

                // The fixture account given by the caller is marked in use as it stands; it is not
                // checked against the plate.
                Update<FixtureAccount>()
                    .Where(p => p.Id == fixtureAccountId)
                    .Set(p => p.AccountState, FixtureAccountState.Using)
                    .Set(p => p.UseState, UseState.InUse)
                    .Execute();

                scope.Complete();
            }
        }
        #endregion

        #region 开工
        /// <summary>
        /// 开工
        /// </summary>
        /// <param name="prodNoteId"></param>
        /// <param name="workOrderId"></param>
        public virtual void StartSilkProductionNote(double prodNoteId, double workOrderId)
        {
            // Loaded with view properties because Process, No and State are read later, including
            // after the transaction.
            var productionNote = this.Query<ProductionNote>()
                .Where(p => p.Id == prodNoteId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(prodNoteId));

            // Only Sended or Suspend notes can start, so resuming a suspended note follows the
            // same path.
            if (productionNote.State != ProdNoteState.Sended && productionNote.State != ProdNoteState.Suspend)
                throw new ValidationException("生产通知单[{0}]是[{1}]状态，不能开工。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            var repo = Domain.RepositoryFactory.Find<SilkWOProdNote>();
            // Database time is taken once before the transaction. It serves both as
            // ActualBeginDate and as the ECEMS timestamp.
            DateTime time = repo.GetDbTime();

            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                // Moving to Producing also clears HelpState, using a typed null.
                ProdNoteState? unknown = null;
                Update<ProductionNote>()
                    .Set(p => p.State, ProdNoteState.Producing)
                    .Set(p => p.HelpState, unknown)
                    .Where(p => p.Id == prodNoteId)
                    .Execute();
                Update<SilkWOProdNote>()
                    .Set(p => p.ActualBeginDate, time)
                    .Where(p => p.ProductionNoteId == prodNoteId)
                    .Execute();
                // The task report call sits inside the scope, so if it throws, the state change is
                // not completed. It reads ProcessId.Value, which requires the note to have a
                // process.
                var taskReport = AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.Inspection.ITaskReport>();
                taskReport.StartWork(workOrderId, productionNote.ProcessId.Value);
                scope.Complete();
            }

            #region 与 ECEMS 交互
            // 上传ECEMS数据
            try
            {
                // 传入开始时间
                var beginTime = time.ToString("yyyy-MM-dd HH:mm:ss");
                // 传入结束时间
                var endTime = beginTime;
                // At start the ECEMS window has zero length, with begin equal to end. If the
                // upload throws, WxECEMS runs instead and the note stays Producing.
                GenerateECEMSData(productionNote, true, beginTime, endTime);
            }
            catch (Exception)
            {
                WxECEMS();
            }

            var primaryName = productionNote.Process.PrimaryName;
            // Only sample orders on the SpinningG1, SpinG10 or DrafttexturizingprocessG26
            // processes push recipes to SCADA.
            if (productionNote?.IsSampleOrderNew == YesNo.Yes
                && (primaryName == ProcessNameEnum.SpinningG1
                    || primaryName == ProcessNameEnum.SpinG10
                    || primaryName == ProcessNameEnum.DrafttexturizingprocessG26))
            {
                try
                {
                    EntityList<ScadaDataCollect> scadaDataCollect = AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().GetScadaDataCollectByMachine(productionNote?.MachineId);
                    // Table names are deduplicated, so each SCADA table of the machine receives
                    // one post even if several collection rows share it.
                    List<string> scadaTableNames = scadaDataCollect.Select(p => p.ScadaTableName).Distinct().ToList();
                    foreach (var item in scadaTableNames)
                    {
                        // Each post carries an empty detail list.
                        AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().PostLastestProductBatchRecipes(item, new List<ProductBatchRecipeDetail>());
                    }
                }
                catch (Exception ex)
                {
                    // SCADA errors are only logged, so starting the note never fails because of
                    // them.
                    LogManager.Logger.Error("调用Scada接口传最新配方数据失败。" + ex.GetExceptionMessage(), ex);
                }
            }
            #endregion

        }
        #endregion

        #region 完工
        /// <summary>
        /// 完工
        /// </summary>
        /// <param name="id"></param>
        public virtual void FinishSilkProductionNote(double id)
        {
            // Starts as an empty list and is replaced by whatever GenerateECEMSData returns.
            EntityList<EnergyRecord> energyOverRecords = new EntityList<EnergyRecord>();

            var productionNote = this.Query<ProductionNote>()
                .Where(p => p.Id == id)
                .ToList()
                .FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));

            // Only a Producing note can be finished.
            if (productionNote.State != ProdNoteState.Producing)
                throw new ValidationException("生产通知单[{0}]是[{1}]状态，不能完工。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            SilkWOProdNote silkWOProdNote = null;
            var isFinishCable = false;
            SilkWOProdNote jH20SilkWOProdNote = null;
            #region 导丝判断
            // For the two guide processes, this decides whether finishing this note completes all
            // guide machines of the work order.
            if (productionNote.Process.PrimaryName == ProcessNameEnum.ManufacturingGuideProcess
                || productionNote.Process.PrimaryName == ProcessNameEnum.GuideFurnaceProcess)
            {
                // 检查所有的导丝机台是否已经完工
                silkWOProdNote = this.Query<SilkWOProdNote>()
                    .Where(p => p.ProductionNoteId == id)
                    .FirstOrDefault();

                if (silkWOProdNote != null)
                {
                    // Loads every silk note of the same work order, with view properties so that
                    // ProductionNote.State can be read.
                    EntityList<SilkWOProdNote> silkWOProdNotes = this.Query<SilkWOProdNote>()
                        .Where(p => p.WorkOrderId == silkWOProdNote.WorkOrderId)
                        .ToList(null,
                        new EagerLoadOptions().LoadWithViewProperty()
                        );

                    // Counts the other machines, excluding J20, H20 and this note, that are not
                    // yet Finish. Example: with machines A, B and J20, finishing A while B is
                    // still Producing gives 1; finishing B after A is done gives 0.
                    var count = silkWOProdNotes
                        .Where(p => p.MachineNo != "J20"
                        && p.MachineNo != "H20"
                        && p.ProductionNote.State != ProdNoteState.Finish
                        && p.ProductionNoteId != id
                        ).Count();

                    // Takes the first note on machine J20 or H20. It is finished together with
                    // this note when the count above is 0.
                    jH20SilkWOProdNote = silkWOProdNotes
                        .Where(p => p.MachineNo == "J20" || p.MachineNo == "H20").FirstOrDefault();
                    if (count == 0) isFinishCable = true;
                }
            }


            #endregion

            var repo = Domain.RepositoryFactory.Find<SilkWOProdNote>();
            // time becomes ActualEndDate and the ECEMS end. sendDate keeps this value unless a
            // begin date is found.
            DateTime time = repo.GetDbTime();
            DateTime sendDate = time;
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                ProdNoteState? unknown = null;
                Update<ProductionNote>()
                    .Set(p => p.State, ProdNoteState.Finish)
                    .Set(p => p.HelpState, unknown)
                    .Where(p => p.Id == id)
                    .Execute();

                // The J20/H20 note is closed in the same transaction as the current one.
                if (isFinishCable && jH20SilkWOProdNote != null)
                {
                    Update<ProductionNote>()
                        .Set(p => p.State, ProdNoteState.Finish)
                        .Set(p => p.HelpState, unknown)
                        .Where(p => p.Id == jH20SilkWOProdNote.ProductionNoteId)
                        .Execute();
                }

                // For the SpinningG1 and SpinG10 processes, every spinneret plate of this note is
                // set to Released.
                if (productionNote.Process.PrimaryName == ProcessNameEnum.SpinningG1
                    || productionNote.Process.PrimaryName == ProcessNameEnum.SpinG10
                    )
                {
                    var spinPlateIds = this.Query<ProductSpinPlate>()
                        .Where(p => p.ProductionNoteId == productionNote.Id)
                        .Select(p => p.Id)
                        .ToList()
                        .Select(p => p.Id)
                        .ToList();

                    // The id list goes to SplitDataExecute with 1000 as the chunk size, and each
                    // chunk is applied through one Contains-based update.
                    spinPlateIds.SplitDataExecute(ids =>
                    {
                        Update<ProductSpinPlate>()
                            .Where(p => ids.Contains(p.Id))
                            .Set(p => p.SpinPlateState, SpinPlateState.Released)
                            .Execute();
                    }, 1000);
                }


                Update<SilkWOProdNote>()
                    .Set(p => p.ActualEndDate, time)
                    .Where(p => p.ProductionNoteId == id)
                    .Execute();

                // 获取生产开始时间
                silkWOProdNote = this.Query<SilkWOProdNote>()
                .Where(p => p.ProductionNoteId == id)
                .ToList(null,
                new EagerLoadOptions().LoadWithViewProperty()
                ).FirstOrDefault();

                // If no begin date was recorded, the window falls back to begin equal to end.
                if (silkWOProdNote != null && silkWOProdNote.ActualBeginDate != null) sendDate = (DateTime)silkWOProdNote.ActualBeginDate;

                scope.Complete();
            }

            #region 与 ECEMS 交互
            // 上传ECEMS数据
            try
            {
                // Example window: started at 08:00:00 and finished at 16:30:00, giving begin
                // "…08:00:00" and end "…16:30:00".
                var beginTime = sendDate.ToString("yyyy-MM-dd HH:mm:ss");
                // 传入结束时间
                var endTime = time.ToString("yyyy-MM-dd HH:mm:ss");

                // The returned energy records drive the notification below. An empty result sends
                // nothing.
                energyOverRecords = GenerateECEMSData(productionNote, false, beginTime, endTime);

                EnergyOverRecordsSendWx(silkWOProdNote, energyOverRecords);

            }
            catch (Exception)
            {
                // An ECEMS or notification failure triggers WxECEMS. The note stays Finish because
                // the scope has already completed.
                WxECEMS();
            }

            #endregion


        }

        /// <summary>
        /// Builds and sends a WeChat card for the machine of the given note, on a background task,
        /// so the caller does not wait for the recipient lookup or the send.
        /// </summary>
        private void EnergyOverRecordsSendWx(SilkWOProdNote silkWOProdNote, EntityList<EnergyRecord> energyOverRecords)
        {
            // Nothing is sent without a note or without at least one energy record.
            if (silkWOProdNote == null || energyOverRecords == null || energyOverRecords.Count == 0) return;


            #region 异常通知
            var invOrg = AppRuntime.InvOrg;
            Task.Run(() =>
            {
                // This default text becomes the log part of the final message.
                string messageContent = "表码不足";
                #region 设备能源数据
                var equipAccountController = AppRuntime.Service.Resolve<EquipAccountController>();

                var departmentBasicInfoManager = DepartmentBasicInfoManager.Instance; //  基础资料管理
                var barcode = "";

                // Takes the machine's first equipment account whose UseState is Use. Its
                // department code selects the recipients, and its Code fills the machine number.
                var erps = equipAccountController.GetEquipsByMachine(silkWOProdNote.ProductionNote.MachineId)
                       .Where(p => p.UseState == AccountUseState.Use).FirstOrDefault();
                // Uses the use department of the machine's in-use equipment account.
                var erp = erps;
                if (erp != null)
                {
                    var department = departmentBasicInfoManager.GetDepartments().FirstOrDefault(p => p.Id == erp.UseDepartmentId);
                    if (department != null)
                    {
                        barcode = department.Code;
                    }
                }

                // The two default recipients apply only when no department code is found.
                // Otherwise the department's notify list replaces them entirely.
                List<string> wechartNotifies = new List<string>();
                wechartNotifies.Add("user0001");
                wechartNotifies.Add("user0002");
                if (!string.IsNullOrEmpty(barcode))
                {
                    wechartNotifies = departmentBasicInfoManager.GetWechartNotifies(barcode);

                }
                // If no in-use equipment account exists, erp?.Code leaves the machine number empty
                // in the message.
                messageContent = string.Format("机台号：{0}，\n生产通知单：{1}，\n日志:{2}", erp?.Code, silkWOProdNote.ProductionNote.No, messageContent);
                var sendData = AppRuntime.Service.Resolve<ISendData>();
                sendData.SendWeCharCards("维护能源计量表码(报修通知)", messageContent, wechartNotifies);
                #endregion
            });
            #endregion
        }
        #endregion

    }
}
