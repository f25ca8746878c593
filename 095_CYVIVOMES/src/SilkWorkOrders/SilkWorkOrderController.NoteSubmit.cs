/*
 * Submits a production note and moves it from New to ToBeProd. It first finds the note and its
 * work-order link from either id and rejects missing records, wrong state or incomplete data. It
 * then works out each value to write from the work order, its BOM, special-contract details,
 * quality inspection, configuration, lawn info and scheduling records. These lookups and checks
 * run before the transaction and throw ValidationException, so a failed check writes nothing.
 * Inside one "MES" transaction scope it may create a product batch craft from the standard craft
 * card, and writes all values in one update. Process-specific follow-up updates then run before
 * the scope is completed.
 */
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using NPOI.SS.Formula.Functions;
using NPOI.SS.Formula.PTG;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.DataAuth;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS;
using CYVIVO.Equipments;
using CYVIVO.EventMessages.QMS.ItemInspections;
using CYVIVO.LogData;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.WMS.INV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.MES.SilkWorkOrders.Enum;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        #region 提交生产通知单
        /// <summary>
        /// 提交生产通知单
        /// </summary>
        /// <param name="silkWOProdNoteId"></param>
        public virtual void SumbitProductionNote(
            double? silkWOProdNoteId, //生产通知单工单对应关系ID
            double? noteId)//生产通知单Id
        {
            //直丝/曲丝生产通知单
            SilkWOProdNote silkWOProdNote = null;
            //生产通知单
            ProductionNote productionNote = null;

            // These eager-load options are shared by both ProductionNote lookups so that Process
            // is loaded; the null check on productionNote.Process further down depends on it.
            CYVIVO.Domain.EagerLoadOptions opt = new Domain.EagerLoadOptions();
            opt.LoadWith(ProductionNote.ProcessProperty);
            opt.LoadWithViewProperty();

            // A null id makes the lifted comparison false, so the branch is skipped. When both ids
            // are positive, the noteId branch runs second and replaces both objects, so noteId
            // wins.
            if (silkWOProdNoteId > 0)
            {
                //直丝/曲丝生产通知单
                silkWOProdNote = this.Query<SilkWOProdNote>().Where(p => p.Id == silkWOProdNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                // Only the link is checked here; if its ProductionNoteId matches no note,
                // productionNote stays null and the later generic check rejects it.
                if (silkWOProdNote == null) throw new ValidationException("没有找到Id为[{0}]的工单与生产通知单对应关系".L10nFormat(silkWOProdNoteId));

                //生产通知单
                productionNote = this.Query<ProductionNote>().Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault(opt);
            }

            if (noteId > 0)
            {
                //生产通知单
                productionNote = this.Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault(opt);
                // In this branch the note is looked up first and the link is then found through
                // ProductionNoteId, the reverse of the branch above.
                if (productionNote == null) throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(noteId));

                // FirstOrDefault means only one link is used when several links point to the same
                // note.
                silkWOProdNote = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (silkWOProdNote == null) throw new ValidationException("没有找到Id为[{0}]的通知单与工单对应关系".L10nFormat(noteId));
            }


            // Reached when neither id is positive, so nothing was looked up.
            if (silkWOProdNote == null) throw new CYVIVO.Domain.Validation.ValidationException("没有找到工单与生产通知单对应关系".L10nFormat(silkWOProdNoteId));
            if (productionNote == null) throw new CYVIVO.Domain.Validation.ValidationException("没有找到生产通知单".L10nFormat());
            // Only New notes may be submitted; the main update below sets ToBeProd, so submitting
            // the same note again fails here.
            if (productionNote.State != ProdNoteState.New) throw new CYVIVO.Domain.Validation.ValidationException("生产通知单[{0}]不是[新建]状态".L10nFormat(productionNote.No));
            if (productionNote.Process == null) throw new CYVIVO.Domain.Validation.ValidationException("生产通知单[{0}]没有关联工序".L10nFormat(productionNote.No));

            //验证工序是否，曲丝、加捻生产通知单关联样品订单是否关联样品订单
            var priName = productionNote.PrimaryName;
            var ProcessId = productionNote.ProcessId;
            // Curve and Twisting notes must already carry a sample-order value, although the value
            // written back later is recomputed from the work order and product.
            if (productionNote.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Curve || productionNote.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Twisting)
            {
                if (!productionNote.IsSampleOrderNew.HasValue) throw new CYVIVO.Domain.Validation.ValidationException("生产通知单[{0}]曲丝、加捻工序样品订单不能为空".L10nFormat(productionNote.No));
            }
            if (productionNote.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Pattern)
            {
                // Exact decimal equality with no tolerance: area 2.5 with 4 chips needs Qty
                // exactly 10, and 10.01 is rejected.
                decimal qty = productionNote.Qty;
                decimal weightRange = productionNote.SinglePieceArea * (decimal)productionNote.ChipNumbers;
                if (qty != weightRange)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("图案草通知单[{0}]的数量】不等于【单片面积】X【片数】，请检查!".L10nFormat(productionNote.No));
                }
            }

            // Starts from the note's weave type. It changes only when the product's MrpPerson is
            // "B07" and any BOM item's MrpPerson starts with "B": the two checks below together
            // cover "B03" and every other value starting with "B", and both set SemiFinished.
            WeaveType? weaveType = productionNote.WeaveType;
            //德制
            if (silkWOProdNote.WorkOrder.Product.MrpPerson == "B07")
            {
                //如果对应的工单中包含 B03
                if (silkWOProdNote.WorkOrder.BomList.Any(p => p.Item.MrpPerson == "B03")) weaveType = WeaveType.SemiFinished;
                //如果对应的工单中包含 B0*---（非B03）
                if (silkWOProdNote.WorkOrder.BomList.Any(p => p.Item.MrpPerson != null && p.Item.MrpPerson != "B03" && p.Item.MrpPerson.StartsWith("B"))) weaveType = WeaveType.SemiFinished;
            }

            // Also assigned to the loaded note in memory, and written to the database in the main
            // update.
            YesNo isSaleOutGrass = GetIsSaleOutGrass(silkWOProdNote, productionNote);
            productionNote.IsSaleOutGrass = isSaleOutGrass;

            // These locals start from the note's current values, are adjusted by the steps below,
            // and are all persisted in the single update inside the transaction.
            double? allocateFactoryId = productionNote.AllocateFactoryId;
            // The default stays unless a lawn info's external name contains 混织.
            string weavingTypeNotMap = "单织".L10N();
            string BackItemFlag = productionNote.BackItemFlag;
            string remark = productionNote.Remark;
            // Used with Trim to strip commas from both ends whenever remark parts are joined, so
            // an empty part leaves no leading or trailing comma.
            char[] charValue = new char[1] { ',' };

            // For Twisting, follows a chain: this work order's twisting schedulings, their
            // associated plans, the plans' scheduling numbers, the grass silk schedulings with
            // those numbers, their order numbers, and the work orders with those numbers. Each
            // step stops quietly when it yields nothing.
            if (priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Twisting)
            {
                // ToList runs the query first; the Id projection and Distinct then run in memory.
                List<double> twistingScheIdList = this.Query<TwistingScheduling>().Where(p => p.WorkOrderId == silkWOProdNote.WorkOrderId).ToList().Select(p => p.Id).Distinct().ToList();
                if (twistingScheIdList.Count > 0)
                {
                    EntityList<AssociatedPlan> associatedPlanList = this.Query<AssociatedPlan>().Where(p => twistingScheIdList.Contains(p.AssociatedId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                    if (associatedPlanList.Count > 0)
                    {
                        List<string> schedulingNoList = associatedPlanList.Select(p => p.SchedulingNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                        if (schedulingNoList.Count > 0)
                        {
                            EntityList<GrasssilkScheduling> grasssilkSchedulingList = this.Query<GrasssilkScheduling>().Where(p => schedulingNoList.Contains(p.No)).ToList(null, null);
                            if (grasssilkSchedulingList.Count > 0)
                            {
                                List<string> lot = grasssilkSchedulingList.Select(p => p.OrderNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                                if (lot.Count > 0)
                                {
                                    EntityList<WorkOrder> workOrderList = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderListByNo(lot);
                                    if (workOrderList.Count > 0)
                                    {
                                        List<double> workOrderIdList = workOrderList.Select(p => p.Id).ToList();
                                        if (workOrderIdList.Count > 0)
                                        {
                                            // Only the first found work order's scheduling remarks
                                            // are appended. A null remark becomes a leading comma,
                                            // which the later trims remove.
                                            remark += "," + AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingRemarks(workOrderIdList[0]);
                                        }
                                        //订单草生产通知单分配工厂
                                        ProductionNote grassProductionNote = this.Query<ProductionNote>().Join<SilkWOProdNote>((x, y) => x.Id == y.ProductionNoteId && workOrderIdList.Contains(y.WorkOrderId)).FirstOrDefault();
                                        // The factory is inherited from the first note linked to
                                        // any of those work orders only when this note has none
                                        // (null or 0), so an existing allocation is kept.
                                        if (grassProductionNote != null && (allocateFactoryId == null || allocateFactoryId == 0))
                                        {
                                            allocateFactoryId = grassProductionNote.AllocateFactoryId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Independent of the scheduling chain above: any spin plate on this note with a
                // positive BackItemRate sets BackItemFlag to "HL".
                EntityList<ProductSpinPlate> productSpinPlateList = this.Query<ProductSpinPlate>().Where(p => p.ProductionNoteId == productionNote.Id).ToList();
                if (productSpinPlateList.Count > 0 && productSpinPlateList.Any(p => p.BackItemRate != null && p.BackItemRate > 0))
                {
                    BackItemFlag = "HL";
                }

            }

            //特殊合同
            SpclContractEnum hasSpclContract = productionNote.HasSpclContract;
            //特殊合同内容
            string specialContract = null;
            //生产通知单上的特殊合同ID
            string SpecialContractIds = productionNote.SpecialContract;

            //物料主计划员
            string mrpPerson = silkWOProdNote.WorkOrder?.Product?.MrpPerson;
            var curvature = silkWOProdNote.WorkOrder?.Product?.Curvature;
            // True only for an exact 直丝 curvature; a null product or any other value counts as
            // curved and selects 曲丝 details. The special-contract block below runs only when
            // mrpPerson starts with "B" (checked after ToUpper); otherwise specialContract stays
            // null and SpecialContractIds keeps the note's value.
            bool isZS = (curvature == @"直丝" ? true : false);

            //修改为：只管理B的内部领用订单
            if (!string.IsNullOrEmpty(mrpPerson) && mrpPerson.ToUpper().StartsWith("B"))
            {
                //获取工单ID对应的特殊合同配置
                List<CYVIVO.MES.SpecialContracts.SpecialContract> specialContracts = GetSpecialContracts(silkWOProdNote.WorkOrder.No);
                //存在特殊合同时
                if (specialContracts.Count > 0)
                {
                    //RD研发的客户要求都相同，所以默认取第一个
                    var rdFeedback = specialContracts.FirstOrDefault().RdFeedback;
                    //特殊合同ID
                    List<double> specialContractIds = specialContracts.Select(p => p.Id).Distinct().ToList();
                    //特殊合同配置
                    EntityList<CYVIVO.MES.SpecialContracts.SpecialContractDetail> specialContractList = this.Query<CYVIVO.MES.SpecialContracts.SpecialContractDetail>().Where(p => specialContractIds.Contains(p.SpContractId)).ToList();

                    //暂时存储特殊合同信息
                    List<string> specialStrList = new List<string>();
                    //特殊合同ID
                    List<string> SpecialContractList = new List<string>();
                    // Keyed by customer name, RD feedback and both requirement strings, so
                    // contracts that would produce identical text appear once and only the first
                    // one's ContractId is kept.
                    Dictionary<string, string> dicSpecialStr = new Dictionary<string, string>();
                    //特殊合同
                    foreach (SpecialContract item in specialContracts)
                    {
                        // Group One details with a non-empty YaoQiu, narrowed to the note's wire
                        // type or 其它.
                        List<CYVIVO.MES.SpecialContracts.SpecialContractDetail> QFList = new List<SpecialContractDetail>();
                        List<SpecialContractDetail> detailList = specialContractList.Where(p => p.SpContractId == item.Id && p.GroupType == GroupTypeEnum.One && p.YaoQiu != null && p.YaoQiu != "").ToList();
                        if(isZS) QFList = detailList.Where(p=>p.QuFeng== "直丝" || p.QuFeng == "其它").ToList();
                        else QFList = detailList.Where(p => p.QuFeng == "曲丝" || p.QuFeng =="其它").ToList();

                        //合同要素1
                        string qfAllString = "";
                        // Each detail becomes five dash-separated fields ending with a full-width
                        // semicolon; for example XuHao 1, QuFeng 直丝, XiangMu X, YaoQiu Y, Remark R
                        // gives "1-直丝-X-Y-R；".
                        foreach (SpecialContractDetail detail in QFList)
                        {
                            qfAllString += "{0}-{1}-{2}-{3}-{4}；".FormatArgs(detail.XuHao, detail.QuFeng, detail.XiangMu, detail.YaoQiu, detail.Remark);
                        }

                        List<SpecialContractDetail> QJList = new List<SpecialContractDetail>();
                        // Same selection as the Group One list, for Group Two details.
                        List<SpecialContractDetail> qjDetailList = specialContractList.Where(p => p.SpContractId == item.Id && p.GroupType == GroupTypeEnum.Two && p.YaoQiu != null && p.YaoQiu != "").ToList();
                        if (isZS) QJList = qjDetailList.Where(p => p.QuFeng == "直丝" || p.QuFeng == "其它").ToList();
                        else QJList = qjDetailList.Where(p => p.QuFeng == "曲丝" || p.QuFeng == "其它").ToList();

                        //合同要素2
                        string qjAllString = "";
                        foreach (SpecialContractDetail detail in QJList)
                        {
                            qjAllString += "{0}-{1}-{2}-{3}-{4}；".FormatArgs(detail.XuHao, detail.QuFeng, detail.XiangMu, detail.YaoQiu, detail.Remark);
                        }

                        //特殊合同不为空且（特殊合同要素1 or 特殊合同要素2不为空时效验）
                        if (hasSpclContract == SpclContractEnum.Has && (priName == ProcessNameEnum.Thrown || priName == ProcessNameEnum.Curve))
                        {
                            // For Thrown or Curve notes marked Has, every contract needs at least
                            // one detail in both groups. The check uses the lists before the
                            // QuFeng filter, so a detail of the other wire type still satisfies
                            // it.
                            if (detailList.Count == 0 || qjDetailList.Count == 0) throw new ValidationException("有特殊合同时，质量保证意见、技术工艺意见不能为空。".L10nFormat());
                        }

                        // A contract adds text only when at least one filtered group produced
                        // content.
                        if (qfAllString.IsNotEmpty() || qjAllString.IsNotEmpty())
                        {
                            //特殊合同转写优化
                            if (!dicSpecialStr.ContainsKey(item.CustomerName + rdFeedback + qfAllString + qjAllString))
                            {
                                // rdFeedback comes from the first contract and is repeated in the
                                // text for every contract.
                                string specialStr = "特殊合同评审【{0}】客户要求：研发意见【{1}】、质量保证意见【{2}】、技术工艺意见【{3}】".FormatArgs(item.CustomerName, rdFeedback, qfAllString, qjAllString);
                                specialStrList.Add(specialStr);
                                SpecialContractList.Add(item.ContractId);
                                dicSpecialStr.Add(item.CustomerName + rdFeedback + qfAllString + qjAllString, specialStr);
                            }
                        }
                    }
                    //特殊合同内容
                    specialContract = string.Join(",", specialStrList);
                    // SpecialContractIds is replaced by the ContractId values of the contracts
                    // that produced text, not the Ids used in the detail query; it is empty when
                    // none did.
                    SpecialContractIds = string.Join(",", SpecialContractList);
                }
                else
                {
                    // With no special-contract configuration for the work order, Thrown or Curve
                    // notes marked Has are rejected.
                    if (hasSpclContract == SpclContractEnum.Has && (priName == ProcessNameEnum.Thrown || priName == ProcessNameEnum.Curve)) 
                    {
                        throw new ValidationException("特殊合同为是，特殊合同内容不能为空。".L10nFormat());
                    }
                }
            }

            //获取品控意见
            string pinWeight = null, pinWidth = null, pinThickness = null, pinLength = null;
            // The inspection is found by note id through an event message. If none exists, all
            // four readings stay null and the main update clears those fields.
            ItemInspectionEvent eventMessage = new ItemInspectionEvent();
            eventMessage.ProductionNoteId = productionNote.Id;
            //根据生产通知单获取申请的检验单
            var itemInspection = AppRuntime.Service.Resolve<IItemInspection>().GetItemInspection(eventMessage);
            if (itemInspection != null)
            {
                //品控意见-空横宽
                pinWeight = itemInspection.WeightText;
                //品控意见-网宽
                pinWidth = itemInspection.MeshWidth;
                //品控意见-网厚
                pinThickness = itemInspection.MeshThickness;
                //品控意见-网长
                pinLength = itemInspection.MeshLength;
            }

            //备注添加“单打开松
            if (priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Thrown || priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Curve || priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Doubling)
            {
                // Thrown, Curve and Doubling notes append the work order's grass silk scheduling
                // remarks (work order id 0 when unknown), unless the remark already contains them.
                string grasssilkRemarks = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingRemarks(silkWOProdNote?.WorkOrderId ?? 0);
                if (remark == null || !remark.Contains(grasssilkRemarks)) remark += "," + grasssilkRemarks;
            }

            //备注，获取加工工厂
            if (allocateFactoryId != null && allocateFactoryId > 0)
            {
                //工厂
                var enterprise = this.Query<Enterprise>().Where(p => p.Id == allocateFactoryId).FirstOrDefault();
                // Appends ",调拨" plus the factory name; the trims stop a missing remark from
                // leaving a leading comma.
                if (enterprise != null)
                    remark = "{0},调拨{1}".FormatArgs(remark?.Trim(charValue), enterprise.Name?.Trim(charValue))?.Trim(charValue);
            }
            //备注，美加澳订单
            if (silkWOProdNote.WorkOrder != null && (silkWOProdNote.WorkOrder.IsMega || silkWOProdNote.WorkOrder.IsAustralia))
            {
                // Orders flagged IsMega or IsAustralia get the 美加澳订单 marker appended the same way.
                remark = "{0},{1}".FormatArgs(remark?.Trim(charValue), "美加澳订单".L10N().Trim(charValue))?.Trim(charValue);
            }

            //品控要求喷水
            bool isSprayWater = productionNote.IsSprayWater;
            //品控要求冷热风
            bool? iscoldWind = productionNote.IsColdWind;

            if (priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Curve)
            {
                // For Curve, cold wind is switched on when the note's MachineCode is in the
                // configured list.
                CYVIVO.MES.SilkWorkOrders.Configs.ColdWindMachineConfigValue coldWindValue = ConfigService.GetConfig(new ColdWindMachineConfig(), typeof(SilkWOProdNote));
                if (coldWindValue != null && coldWindValue.MachineCode != null && coldWindValue.MachineCode != "")
                {
                    // Full-width commas are normalised so either separator works. Entries are then
                    // compared exactly, without trimming spaces.
                    var machineCodes = coldWindValue.MachineCode.Replace("，", ",");
                    List<string> machineCodeList = machineCodes.Split(',').ToList();
                    if (machineCodeList.Contains(productionNote.MachineCode))
                    {
                        iscoldWind = true;
                    }
                }

                SilkNoteSprayWaterConfigValue sprayWater = ConfigService.GetConfig(new SilkNoteSprayWaterConfig(), typeof(SilkWOProdNote));
                // For Curve notes spray water always comes from configuration, replacing the
                // note's value.
                isSprayWater = sprayWater.IsSprayWater;
                // Only an explicit false is replaced, so null stays null. For example, cold wind
                // false with a product name without "10mm" and configured spray water true gives
                // cold wind true.
                if (iscoldWind == false && !silkWOProdNote.ProductName.Contains("10mm"))
                {
                    iscoldWind = sprayWater.IsSprayWater;
                }
            }

            YesNo isFlyer = YesNo.N;
            string CCCustShortName = productionNote.CustShortName ?? "";
            string arrangeMachine = silkWOProdNote.SpecificationModel ?? "";
            // Any '&' in the specification model counts as a double-row machine and, like the
            // three listed customer names, sets the flyer flag to Y.
            bool isArrangeMachine = false;
            if (!string.IsNullOrEmpty(arrangeMachine))
                isArrangeMachine = arrangeMachine.Count(c => c == '&') >= 1;
            //客户要求：指定客户或双排机&
            if (CCCustShortName.Contains("美国节日草坪".L10N()) || CCCustShortName.Contains("美国梦想草坪".L10N())
                || CCCustShortName.Contains("日本住友".L10N()) || isArrangeMachine)
            {
                isFlyer = YesNo.Y;
            }

            //是否样品订单
            YesNo IsSampleOrderNew = YesNo.N;
            // The sample flag starts from the product's IsSample (N when unknown). It is forced to
            // Y when the product code starts with "2" and the name contains 样品, except for Thrown.
            // This value replaces the note's value in the update.
            bool? isSampleWO = silkWOProdNote.WorkOrder?.Product?.IsSample;
            IsSampleOrderNew = (isSampleWO.HasValue && isSampleWO.Value) ? YesNo.Y : YesNo.N;
            if (silkWOProdNote.ProductCode.StartsWith("2") && silkWOProdNote.ProductName.Contains("样品".L10N()) && priName != ProcessNameEnum.Thrown)
                IsSampleOrderNew = YesNo.Y;

            //根据生产通知单工序ID获取标准工艺卡
            var StandardCraftCard = this.Query<CYVIVO.MES.StandardCraftCards.StandardCraftCard>().Where(p => p.ProcessId == productionNote.ProcessId).ToList().FirstOrDefault();

            #region 根据生产通知单id子表
            // The first lawn info whose ExternalName contains 混织 sets the weaving type to 混织 and
            // ends the loop; null items and null names are skipped.
            EntityList<LawnInfoViewModel> list = AppRuntime.Service.Resolve<ProductionNoteController>().GetLawnInfos(productionNote.Id);
            foreach (var item in list)
            {
                if (item != null)
                {
                    if ((item.ExternalName ?? "").Contains("混织".L10N()))
                    {
                        weavingTypeNotMap = "混织".L10N();
                        break;
                    }
                }
            }
            #endregion

            #region  获取工单草库存类型
            // Inventory type defaults to G with an empty remark.
            string invRemark = "";
            ZennotiaInvType? invType = ZennotiaInvType.G;
            //获取工单备料信息
            EntityList<SchedulingBase> schedulingBaseList = this.Query<SchedulingBase>().Where(p => p.WorkOrderId == silkWOProdNote.WorkOrderId && p.MesProcessId == ProcessId).ToList();
            // Scheduling bases are those of this work order and this note's process.
            if (schedulingBaseList != null)
            {
                //存在”申购“情形，按申购备注
                List<SchedulingBase> schedulingBaseListApply = schedulingBaseList.Where(p => p.OnhandType.Contains("申购")).ToList();
                // Any 申购 entry wins over 备库: the type becomes N and the distinct OnhandRemark
                // values are joined with ";".
                if (schedulingBaseListApply != null && schedulingBaseListApply.Count > 0)
                {
                    invType = ZennotiaInvType.N;
                    List<string> remarkList = schedulingBaseListApply.Select(p => p.OnhandRemark).Distinct().ToList();
                    invRemark = string.Join(";", remarkList);
                }
                else
                {
                    //存在”备库“情形，按备库备注
                    List<SchedulingBase> schedulingBaseListStock = schedulingBaseList.Where(p => p.OnhandType.Contains("备库")).ToList();
                    // Checked only when no 申购 entry exists: 备库 gives type M with its distinct
                    // remarks joined the same way.
                    if (schedulingBaseListStock != null && schedulingBaseListStock.Count > 0)
                    {
                        invType = ZennotiaInvType.M;
                        List<string> remarkList = schedulingBaseListStock.Select(p => p.OnhandRemark).Distinct().ToList();
                        invRemark = string.Join(";", remarkList);
                    }
                    else
                    {
                        invRemark = "";
                        invType = ZennotiaInvType.G;
                    }
                }
            }
            #endregion

            // All writes below share one transaction scope that is completed only at the end.
            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                // A batch craft is created only when the process does not require a standard craft
                // card and a card exists for the process. The card used is the first one found for
                // the ProcessId.
                if (productionNote.Process.NeedStCraftCard != YesNo.Y && StandardCraftCard != null)
                {
                    #region 创建产品工艺参数
                    var productBatchCraft = new ProductBatchCraft();

                    // The new craft starts at version 1, is current rather than history, needs no
                    // approval, and is marked New so that Save inserts it.
                    productBatchCraft.GenerateId();
                    productBatchCraft.CraftVersion = 1;
                    productBatchCraft.IsHistoryVer = false;
                    productBatchCraft.StCraftCardId = StandardCraftCard.Id;
                    productBatchCraft.StCraftCard = StandardCraftCard;
                    productBatchCraft.NeedApproval = YesNo.N;
                    productBatchCraft.ProductionNoteId = productionNote.Id;
                    productBatchCraft.ProductionNote = productionNote;
                    productBatchCraft.PersistenceStatus = PersistenceStatus.New;

                    // Each equipment parameter of the card is copied field by field into a new
                    // ProductBatchPara linked to the craft's generated Id, including limits,
                    // tolerance and spin plate.
                    foreach (var item in StandardCraftCard.CardEquipParaList)
                    {
                        ProductBatchPara productBatchPara = new ProductBatchPara();
                        productBatchPara.GenerateId();
                        productBatchPara.ProductBatchCraftId = productBatchCraft.Id;
                        productBatchPara.EquipAccountId = item.EquipAccountId;
                        productBatchPara.PararCode = item.PararCode;
                        productBatchPara.ParaName = item.ParaName;
                        productBatchPara.Color = item.Color;
                        productBatchPara.SpinPlateId = item.SpinPlateId;
                        productBatchPara.SpinPlate = item.SpinPlate;
                        productBatchPara.UnitId = item.UnitId;
                        productBatchPara.Unit = item.Unit;
                        productBatchPara.StandardValue = item.StandardValue;
                        productBatchPara.Tolerance = item.Tolerance;
                        productBatchPara.ParaRange = item.ParaRange;
                        productBatchPara.LimitUpper = item.LimitUpper;
                        productBatchPara.LimitMaxCompare = item.LimitMaxCompare;
                        productBatchPara.LimitLower = item.LimitLower;
                        productBatchPara.LimitLowCompare = item.LimitLowCompare;
                        productBatchPara.Remark = item.Remark;
                        productBatchCraft.ProductBatchParatList.Add(productBatchPara);
                    }

                    // Saves the craft together with its parameter list.
                    Domain.RepositoryFactory.Save(productBatchCraft);
                    #endregion
                }

                // The special-contract text goes first and the remark second; with no special
                // contract and remark "A", "{0},{1}" leaves ",A", which the trim turns into "A".
                var remarkstr = "{0},{1}".FormatArgs(specialContract?.Trim(charValue), remark?.Trim(charValue))?.Trim(charValue);

                // The deduplicated remark is what gets stored. IsWaterControl is Y only when it
                // contains 加强除水.
                remarkstr = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().RemoveDuplicateStr(remarkstr);

                //根据备注信息维护是否流水加强除水
                var IsWaterControl = remarkstr.Contains("加强除水".L10N()) ? YesNo.Y : YesNo.N;
                // One update moves the note to ToBeProd and writes every value derived above.
                DB.Update<ProductionNote>().Set(p => p.State, ProdNoteState.ToBeProd).Set(p => p.WeaveType, weaveType)
                   .Set(p => p.AllocateFactoryId, allocateFactoryId).Set(p => p.WeavingTypeNotMap, weavingTypeNotMap)
                   .Set(p => p.BackItemFlag, BackItemFlag).Set(p => p.SpecialContract, SpecialContractIds)
                   .Set(p => p.Remark, remarkstr).Set(p => p.WireDrawRemark, specialContract)
                   .Set(p => p.WeightRange, pinWeight).Set(p => p.MeshWidth, pinWidth)
                   .Set(p => p.MeshThickness, pinThickness).Set(p => p.MeshLength, pinLength)
                   .Set(p => p.IsSaleOutGrass, isSaleOutGrass).Set(p => p.IsSprayWater, isSprayWater)
                   .Set(p => p.IsColdWind, iscoldWind).Set(p => p.IsFlyer, isFlyer)
                   .Set(p => p.IsSampleOrderNew, IsSampleOrderNew).Set(p => p.InvRemark, invRemark)
                   .Set(p => p.InvType, invType).Set(p => p.IsWaterControl, IsWaterControl)
                   .Where(p => p.Id == productionNote.Id).Execute();

                // Flock notes without a machine get the WipResource coded "RZ1", if that resource
                // exists.
                if (priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Flock && productionNote.MachineId == null)
                {
                    WipResource wipResource = this.Query<WipResource>().Where(p => p.Code == "RZ1").FirstOrDefault();
                    if (wipResource != null)
                    {
                        DB.Update<ProductionNote>().Set(p => p.MachineId, wipResource.Id).Where(p => p.Id == productionNote.Id).Execute();
                    }
                }
                //加捻生产通知单更新流水
                if (priName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.Twisting)
                {
                    // Twisting notes copy ColorMasterBatch and ProductBatch from the note returned
                    // by GetGrasssilkInfo for the work order number.
                    CYVIVO.MES.ProductionNotes.ProductionNote pNote = this.GetGrasssilkInfo(silkWOProdNote.WorkOrder?.No);
                    DB.Update<ProductionNote>().Set(p => p.ColorMasterBatch, pNote.ColorMasterBatch).Set(p => p.ProductBatch, pNote.ProductBatch).Where(p => p.Id == productionNote.Id).Execute();
                }
                ProductionNoteData productionNoteData = null;
                // Work order data is fetched only for a positive WorkOrderId; otherwise it stays
                // null and the two steps below use the null case.
                if (silkWOProdNote.WorkOrderId > 0) productionNoteData = GetProductionNoteDatas(silkWOProdNote.WorkOrderId);

                //mkl订单更新合同号
                string ContractNo = productionNoteData?.ContractNo;
                // && binds tighter than ||, so ComputeIngotLen is skipped when the note is a
                // sample, is sale-out grass, or has an empty contract number outside Twisting. A
                // null ContractNo counts as empty.
                if (!(IsSampleOrderNew == YesNo.Y || isSaleOutGrass == YesNo.Y || ContractNo.IsNullOrEmpty()&& priName != ProcessNameEnum.Twisting))
                {
                    // Called through a resolved controller instance rather than directly on this,
                    // after the main update has run in the same transaction scope.
                    AppRuntime.Service.Resolve<SilkWorkOrderController>().ComputeIngotLen(productionNote.Id);
                }

                if (productionNoteData != null)
                {
                    // ContractNo and CustShortName are overwritten from the work order data.
                    DB.Update<ProductionNote>().Set(p => p.ContractNo, productionNoteData.ContractNo).Set(p => p.CustShortName, productionNoteData.CustShortName).Where(p => p.Id == productionNote.Id).Execute();
                }

                // Marks the scope complete; an exception thrown before this line skips it.
                tran.Complete();
            }
        }
        #endregion
    }
}
