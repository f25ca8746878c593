/*
 * Records prepared material against a production note, moves notes between producing, suspended
 * and closed states, and swaps the spin plate on a product while raising a matching fixture
 * demand. Close and suspend copy the current state into HelpState, and resume reads it back,
 * falling back to Producing when it is empty. Suspend commits its state change before reporting
 * energy data, and sends a WeChat webhook alert when that report throws. The spin-plate change
 * writes the plate and the fixture demand in one transaction, then, on a background task, may open
 * a repair bill and an andon alert.
 */
using System;
using System.Threading.Tasks;
using CYVIVO.Diagnostics;
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Interfases;
using CYVIVO.Core.QyWechat;
using CYVIVO.Equipments;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.Fixtures.Models;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.Domain;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Data.Transaction;
using AppRuntime = CYVIVO.Services.AppRuntime;
using CYVIVO.MES.ProductionNotes;
using System.Security.Principal;
using CYVIVO.EventMessages.EMS.Repairs;
using CYVIVO.Core.FixtureAccounts;
using CYVIVO.Data;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// Adds vm.Qty to the note's stocked quantity and sets its prepare state in one
        /// transaction, then issues a silk material bill for the same quantity.
        /// </summary>
        public virtual void PrepareItemProductNote(MES.SilkWorkOrders.ViewModels.PrepareItemProdNoteViewModel vm)
        {
            var originalProdNoteId = vm.ProdNoteId;
            var qty = vm.Qty;

            // Zero or negative quantities are rejected before any database write happens.
            if (qty <= 0)
                throw new Domain.Validation.ValidationException("待备料数量应该大于零".L10N());

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // Runs before the note is read, so an unknown id updates no rows; the null check
                // below then throws and the transaction is never completed.
                DB.Update<ProductionNote>().Where(p => p.Id == originalProdNoteId)
                    .Set(p => p.PreItemDate, DateTime.Now)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();

                var productionNote = Query<ProductionNote>().Where(p => p.Id == originalProdNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (productionNote == null)
                    throw new Domain.Validation.ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(originalProdNoteId));

                //领料状态
                PrepareItemState prepareItemState = PrepareItemState.Part;
                // productionNote.StockQty is still the value before this call, so the test is
                // whether old stock plus this batch reaches the planned Qty: Qty 100, StockQty 70,
                // qty 30 gives 100 <= 100 and Complete; qty 20 gives 90 and Part.
                if (productionNote.Qty <= productionNote.StockQty + qty)
                {
                    prepareItemState = PrepareItemState.Complete;
                }

                // The increment is computed from the stored column in the update itself, not from
                // the loaded StockQty.
                DB.Update<ProductionNote>().Where(p => p.Id == originalProdNoteId)
                    .Set(p => p.PreItemState, prepareItemState)
                    .Set(p => p.StockQty, p => p.StockQty + qty)
                    .Execute();

                // The note's link row supplies the work order, and the non-repealed appointment
                // batches are passed with vm.Qty to build the material bill.
                var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault();
                var newValue = Service.Resolve<LawnProdNoteController>().GetNoRepealProdAppointBatches(productionNote);
                Service.Resolve<MaterialBillController>().CreateSilkMaterialBill(productionNote, silkWOProdNote.WorkOrder, vm.Qty, newValue);

                // Commits only after the state change and the material bill have all succeeded;
                // any exception above leaves everything rolled back.
                tran.Complete();
            }
        }


        /// <summary>
        /// 关闭生产通知单
        /// </summary>
        /// <param name="id"></param>
        public virtual void CloseSilkProductionNote(double id)
        {
            // Closes a note from any state except Close, Suspend and Finish, remembering the prior
            // state so it can be resumed.
            var prodNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault();
            if (prodNote == null)
                throw new Domain.Validation.ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));

            if (prodNote.State == ProdNoteState.Close)
                throw new Domain.Validation.ValidationException("生产通知单[{0}]已是[{0}]状态，无法继续关闭".L10nFormat(prodNote.State.ToLabel()));

            // A suspended note must be resumed first, because closing it would overwrite HelpState
            // with Suspend and lose the producing state.
            if (prodNote.State == ProdNoteState.Suspend)
                throw new Domain.Validation.ValidationException("生产通知单[{0}]已是[{0}]状态，请先[恢复]后，再操作".L10nFormat(prodNote.State.ToLabel()));

            if (prodNote.State == ProdNoteState.Finish || prodNote.State == ProdNoteState.Close)
                throw new Domain.Validation.ValidationException("生产通知单[{0}]是[{0}]状态，无法关闭".L10nFormat(prodNote.State.ToLabel()));

            // HelpState holds the state before closing; ResumeSilkProductionNote restores it.
            var helpState = prodNote.State;
            DB.Update<ProductionNote>()
                .Set(p => p.State, ProdNoteState.Close)
                .Set(p => p.HelpState, helpState)
                .Where(p => p.Id == id)
                .Execute();

        }

        /// <summary>
        /// 暂停生产通知单
        /// </summary>
        /// <param name="id"></param>
        public virtual void SuspendSilkProductionNote(double id)
        {
            var prodNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault();
            if (prodNote == null)
                throw new Domain.Validation.ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));

            // Only Producing notes can be suspended, so HelpState written below is always
            // Producing.
            if (prodNote.State != ProdNoteState.Producing)
                throw new Domain.Validation.ValidationException("生产通知单[{0}]是[{1}]状态，只有[{2}]状态才能暂停".L10nFormat(prodNote.No, prodNote.State.ToLabel(), ProdNoteState.Producing.ToLabel()));

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                var helpState = prodNote.State;
                DB.Update<ProductionNote>()
                    .Set(p => p.State, ProdNoteState.Suspend)
                    .Set(p => p.HelpState, helpState)
                    .Where(p => p.Id == id)
                .Execute();

                // Runs in the same transaction as the state change, so a failure here also undoes
                // the suspension.
                Service.Resolve<ProductionNoteController>().UpdateOpenCompleteRecord(id);

                tran.Complete();
            }
            // Energy reporting runs after the commit: if it throws, the suspension stays in place
            // and an alert is sent instead of the error reaching the caller.
            try
            {
                GenerateECEMSData(prodNote, false);
            }
            catch (Exception)
            {
                WxECEMS();
            }
        }

        /// <summary>
        /// 企业微信预警
        /// </summary>
        public virtual void WxECEMS()
        {
            // With no config or an empty ECEMS URL the method returns without posting anything or
            // saving a message record.
            var webHook = CYVIVO.Common.Configs.ConfigService.GetConfig(new WebHookUrlConfig());
            if (webHook == null || webHook.ECEMSUrl.IsNullOrEmpty())
            {
                return;
            }

            string webHookUrl = webHook.ECEMSUrl;
            // The message record is built before sending so that both success and failure are
            // saved with their outcome.
            var weChatMsg = new WeChatMsg
            {
                EmpCode = "能源接口异常",
                EmpName = "能源接口异常",
                Message = "能源接口出现异常，请及时处理！",
                FailMsg = "",
                AndenNo = ""
            };

            // The posted body is a text-type message carrying one content string, serialized to
            // JSON below.
            var markdown =
                 new
                 {
                     msgtype = "text",
                     text = new
                     {
                         content = "能源接口出现异常，请及时处理！"
                     },
                 };

            try
            {
                string content = JsonConvert.SerializeObject(markdown);
                //开始推送
                var hasError = HttpHelper.Post<string>(webHookUrl, content);
                // An HTTP error result is turned into an exception so the catch block records it
                // as a failed send.
                if (hasError.HasError)
                {
                    throw new Domain.Validation.ValidationException("请求出错：{0}".L10nFormat(hasError.ErrorMessage));
                }
                weChatMsg.SendState = SendState.Sended;   //已发送
                weChatMsg.State = WeChatState.CloseAccountsSucceeded;  //是
                RepositoryFactory.Save(weChatMsg);
            }
            catch (Exception e)
            {
                // Any exception from serializing, posting or saving the success record lands here
                // and is stored with its message.
                weChatMsg.SendState = SendState.FailToSend;   //未发送
                weChatMsg.State = WeChatState.CloseAccountsFailed;  //否
                weChatMsg.FailMsg = "推送消息失败，详情：[" + e.Message + "]";
                RepositoryFactory.Save(weChatMsg);
            }

        }


        /// <summary>
        /// 恢复生产通知单
        /// </summary>
        /// <param name="id"></param>
        public virtual void ResumeSilkProductionNote(double id)
        {
            var prodNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault();
            if (prodNote == null)
                throw new Domain.Validation.ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));

            // Only closed or suspended notes can be resumed.
            if (prodNote.State != ProdNoteState.Close && prodNote.State != ProdNoteState.Suspend)
                throw new Domain.Validation.ValidationException("生产通知单[{0}]不是[关闭]或[暂停]状态，无法执行恢复操作".L10nFormat(prodNote.No));

            prodNote.State = prodNote.HelpState ?? ProdNoteState.Producing; //尝试从HelpState还原，否则强制修改为【生产中】
            // HelpState is cleared so that a later close or suspend writes a fresh value.
            prodNote.HelpState = null;

            RepositoryFactory.Save(prodNote);
        }

        /// <summary>
        /// 更换喷丝板
        /// </summary>
        /// <param name="productSpinPlate"></param>
        /// <param name="silkWOProdNote"></param>
        /// <param name="newFixtureEncode"></param>
        public virtual void ChangedProductSpinPlate(ProductSpinPlate productSpinPlate, SilkWOProdNote silkWOProdNote, FixtureEncode newFixtureEncode)
        {
            // Database time is used for ChangeDate and the notification timestamp, while
            // UpdateDate uses the local clock.
            DateTime now = RepositoryFactory.Find<ProductSpinPlate>().GetDbTime();
            string demandNo = "";
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // UpdateDate is written before the plate is re-read inside the transaction, so the
                // IsChanged check sees the stored row.
                DB.Update<ProductSpinPlate>()
                   .Where(p => p.Id == productSpinPlate.Id)
                   .Set(p => p.UpdateDate, DateTime.Now)
                   .Execute();

                var model = RF.GetById<ProductSpinPlate>(productSpinPlate.Id);
                // A plate already flagged as changed aborts the swap; the uncompleted transaction
                // rolls back the update above.
                if (model.IsChanged)
                {
                    throw new Domain.Validation.ValidationException("喷丝板[{0}]已变更，请检查。".L10nFormat(productSpinPlate.FixtureEncode.Code));
                }

                // The demand is created before the plate points to the new encode, inside the same
                // transaction scope.
                demandNo = CreateFixtureDemand(productSpinPlate, silkWOProdNote, newFixtureEncode);

                DB.Update<ProductSpinPlate>()
                 .Where(p => p.Id == productSpinPlate.Id)
                 .Set(p => p.FixtureEncodeId, newFixtureEncode.Id)
                 .Set(p => p.ChangeDate, now)
                 .Execute();
                tran.Complete();
            }
            // Loaded after the commit and used only for the machine name in the alert text.
            ProductionNote productNote = Service.Resolve<ProductionNoteController>().GetProductionNote(silkWOProdNote.ProductionNoteId);
            // The organisation is read on the calling thread before the background task starts.
            var orgIdInfo = AppRuntime.InvOrg;
            //通知企微
            Task.Run(() =>
            {
                // Any exception in this task is swallowed, so failures in the repair bill or andon
                // never reach the caller.
                try
                {

                    // A repair bill is opened only when the plate has a positive die-head parent
                    // id.
                    if (productSpinPlate.DieHeadParentId != null && productSpinPlate.DieHeadParentId > 0)
                    {
                        //创建EMS维修单
                        Service.Resolve<IEquipRepairBill>().CreateEquipRepairBill((double)productSpinPlate.DieHeadParentId, 0, silkWOProdNote.ProductionNoteId, "更换喷丝板".L10N());
                    }

                    // Arguments go in order old code, new code, machine, user, time, demand
                    // number; {5} appears fourth in the text, before the user.
                    var content = string.Format("更换前喷丝板：{0}\n更换后喷丝板：{1}\n机台号：{2}\n工治具需求单号：{5}\n报修人：{3}\n报修时间：{4}", productSpinPlate.FixtureEncodeCode,
                                                            newFixtureEncode.Code, productNote?.Machine.Name, AppRuntime.Identity.Name, now.ToString("yyyy-MM-dd HH:mm:ss"), demandNo);

                    // An andon alert is raised only when the new encode code differs from the old
                    // one.
                    if (productSpinPlate.FixtureEncodeCode != newFixtureEncode.Code)
                        Service.Resolve<IAndonManage>().SupGrassCreateAndon(silkWOProdNote.ProductionNoteId, typeof(SilkWOProdNote), null,
                                         content, "喷丝板更换孔数变更预警", orgIdInfo, string.Empty);
                }
                catch { }
            });
        }

        /// <summary>
        /// 创建工治具需求
        /// </summary>
        /// <param name="productSpinPlate"></param>
        /// <param name="silkWOProdNote"></param>
        /// <param name="newFixtureEncode"></param>
        public virtual string CreateFixtureDemand(ProductSpinPlate productSpinPlate, SilkWOProdNote silkWOProdNote, FixtureEncode newFixtureEncode)
        {
            // Builds one fixture demand for the new encode on the note's machine and returns its
            // generated number.
            var no = "";
            no = Service.Resolve<CommonController>().GetNo<FixtureDemand>("工治具需求清单单号".L10N());

            FixtureDemand fixtureDemand = new FixtureDemand
            {
                No = no,
                WorkOrderId = silkWOProdNote.WorkOrderId,
                DemandState = DemandState.New,
                ReceiveState = ReceiveState.CanNotReceive,
                Billsource = Fixtures.Enums.BillSource.工单自动生成,
                DemandTime = DateTime.Now,
                ProdNoteId = silkWOProdNote.ProductionNoteId,
                ProdNoteNo = silkWOProdNote.ProductionNote.No,
                ProcessId = silkWOProdNote.ProductionNote.ProcessId,
            };
            // MachineId.Value throws when the production note has no machine, and so does reading
            // the machine's WorkShopId on the next line.
            fixtureDemand.ResourceId = silkWOProdNote.ProductionNote.MachineId.Value;
            fixtureDemand.WorkShopId = silkWOProdNote.ProductionNote.Machine.WorkShopId.GetValueOrDefault();

            // A single detail asks for one unit of the new encode, tagged with the die head's code
            // and name.
            FixtureDemandDetail detail = new FixtureDemandDetail
            {
                FixtureEncodeId = newFixtureEncode.Id,
                FixtureModelId = newFixtureEncode.FixtureModelId,
                FixtureTypeId = newFixtureEncode.FixtureModel.FixtureTypeId,
                DemandQty = 1,
                UnloadQty = 0,
                SubEquipCode = productSpinPlate.DieHead.Code,
                SubEquipName = productSpinPlate.DieHead.Name,
            };

            fixtureDemand.DetailList.Add(detail);

            RepositoryFactory.Save(fixtureDemand);
            // The number is returned so ChangedProductSpinPlate can put it in the andon message.
            return no;
        }
    }
}
