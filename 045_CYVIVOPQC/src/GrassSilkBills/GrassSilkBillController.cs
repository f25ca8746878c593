/*
 * Runs grass-silk inspection bills through their life: numbering and creating them, saving
 * results, submitting, marking them qualified in bulk, and cancelling them on a timer. Submitting
 * validates each bill and marks it finished. It can then raise a quality-exception record, move
 * failed KDK heat-treatment stock to the return-inspection state, and copy the result onto the
 * item label. The exception-selection methods move labelled stock between onhand states through
 * inventory adjustments, write NG onto item and packing labels, and create allocation or virtual
 * shipping orders; andon messages go out afterwards on a background task. Numbering, inventory,
 * warehouse and quality-exception work is done by other controllers resolved from
 * AppRuntime.Service, and several updates commit in separate transaction scopes on the PQC,
 * package and QMS connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Core.Labels;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.QMS;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packings;
using CYVIVO.PQC.TuftReturnBills;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions;
using CYVIVO.QMS.QualityExceptions.GrassSilks;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Receipt;
using CYVIVO.WorkFlow.Base;
using Process = CYVIVO.Tech.Processs.Process;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using SNState = CYVIVO.WMS.Common.SNState;
using LesBusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
namespace CYVIVO.PQC.GrassSilkBills
{
    public partial class GrassSilkBillController : DomainController, IGrassSilkInsp
    {
        /// <summary>
        /// 获取单号
        /// </summary>
        public virtual string GetNo()
    {
        string no = null;
        // The numbering config is looked up for the GrassSilkBill type, so all bills share one
        // rule; if there is no config, or it has no barcode rule, the else branch throws instead
        // of returning a null number.
        var configValue = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(GrassSilkBill));
        if (configValue?.BacodeRule != null)
        {
            // GenerateSegment can yield several values; only the first is kept, and FirstOrDefault
            // gives null if the sequence is empty.
            no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.BacodeRule.Id).FirstOrDefault();
        }
        else
        {
            throw new CYVIVO.Domain.Validation.ValidationException("单号生成规则,请检查规则配置".L10N());
        }

        return no;

    }

    public virtual GrassSilkBill CreateGrassSilkBill(GrassSilkBill bill)
    {
        // The checks run one at a time in this order, so the caller sees only the first missing
        // field, and nothing is numbered or saved until every check passes.
        if (bill.Label.IsNullOrEmpty())
        {
            throw new ValidationException("标签不能为空".L10N());
        }

        if (bill.Sorties.IsNullOrEmpty())
        {
            throw new ValidationException("架次不能为空".L10N());
        }

        if (bill.ColorMaster.IsNullOrEmpty())
        {
            throw new ValidationException("色母号不能为空".L10N());
        }

        if (bill.BatchNo.IsNullOrEmpty())
        {
            throw new ValidationException("批次号不能为空".L10N());
        }

        if (bill.ColorMasterAddVal.IsNullOrEmpty())
        {
            throw new ValidationException("色母附加值不能为空".L10N());
        }

        if (bill.ProductionNoteId.IsNullOrEmpty())
        {
            throw new ValidationException("生产通知单不能为空".L10N());
        }

        if (bill.ItemId.IsNullOrEmpty())
        {
            throw new ValidationException("物料不能为空".L10N());
        }

        if (bill.Model.IsNullOrEmpty())
        {
            throw new ValidationException("草丝型号不能为空".L10N());
        }

        if (bill.WipResourceId.IsNullOrEmpty())
        {
            throw new ValidationException("机台不能为空".L10N());
        }

        if (bill.WorkGroupId.IsNullOrEmpty())
        {
            throw new ValidationException("班组不能为空".L10N());
        }

        if (bill.ProcessId.IsNullOrEmpty())
        {
            throw new ValidationException("当前工序不能为空".L10N());
        }

        if (bill.Qty.IsNullOrEmpty())
        {
            throw new ValidationException("数量不能为空".L10N());
        }

        if (bill.UnitId.IsNullOrEmpty())
        {
            throw new ValidationException("单位不能为空".L10N());
        }

        if (bill.VolumesQty.IsNullOrEmpty())
        {
            throw new ValidationException("卷/团数不能为空".L10N());
        }

        // BusinessType is boxed to object so the same IsNullOrEmpty extension used for the other
        // fields can be applied to the enum value.
        if (((object)bill.BusinessType).IsNullOrEmpty())
        {
            throw new ValidationException("业务类型不能为空".L10N());
        }

        // Numbering happens after validation, so a bill that fails a field check never takes a
        // number from the rule.
        bill.No = this.GetNo();
        bill.InspectionStatus = InspectionStatus.New;
        // The id is generated and the entity is marked New before the repository save, so the save
        // below works on a new record with a known id.
        bill.GenerateId();
        bill.PersistenceStatus = PersistenceStatus.New;
        // The work order comes from the production note; if GetSilkWOProdNote returns null,
        // WorkOrderId stays null and creation still succeeds.
        if (bill.ProductionNoteId != null && bill.ProductionNoteId > 0)
        {
            var silkWorkOrder = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            var productionNote = silkWorkOrder.GetSilkWOProdNote(bill.ProductionNoteId.Value);
            bill.WorkOrderId = productionNote?.WorkOrderId;
        }

        RepositoryFactory.Save(bill);
        return bill;
    }

    public virtual EntityList<GrassSilkBill> SaveData(EntityList<GrassSilkBill> bills)
    {
        // Bills that are already Finished keep their status; any other bill moves to InInspection,
        // so saving a submitted bill does not reopen it.
        bills.ForEach(p =>
        {
            if (p.InspectionStatus != InspectionStatus.Finished)
            {
                p.InspectionStatus = InspectionStatus.InInspection;
            }
        });
        // The repository is called only when at least one bill reports a persistence status other
        // than Unchanged.
        if (bills.Any(p => p.PersistenceStatus != PersistenceStatus.Unchanged))
        {
            RepositoryFactory.Save(bills);
        }

        return bills;
    }

    public virtual EntityList<GrassSilkBill> SumbitData(EntityList<GrassSilkBill> bills)
    {
        // Ids are deduplicated before querying, so the count check further down also fails if the
        // same bill is passed twice.
        var ids = bills.Select(p => p.Id).Distinct().ToList();
        // Complete is reached only after every bill has been checked and processed, so an
        // exception from any bill leaves the whole scope uncompleted.
        using var transactionScope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName);
        // SplitContains hands the lambda a subset of the ids as splitIds and gathers the lambda
        // results into one list.
        var listbills = ids.SplitContains(splitIds =>
        {
            // The UpdateDate write goes to the selected rows inside this transaction before they
            // are read back, so the status read below happens after this transaction has already
            // written to them.
            DB.Update<GrassSilkBill>()
                .Where(p => splitIds.Contains(p.Id))
                .Set(p => p.UpdateDate, DateTime.Now)
                .Execute();
            return Query<GrassSilkBill>()
                .Where(p => splitIds.Contains(p.Id))
                .Select(p => new { NO = p.No, INSPECTION_STATUS = p.InspectionStatus })
                .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
        });
        // The stored status decides whether a bill is already finished, not the status on the
        // incoming objects; for example, if bills numbered 5 and 7 are passed and 7 is stored as
        // Finished, the message names 7.
        var existInsps = listbills.Where(p => p.InspectionStatus == InspectionStatus.Finished).Select(p => p.No).ToList();
        if (existInsps.Count > 0)
        {
            throw new CYVIVO.Domain.Validation.ValidationException(
                "单据[{0}]是[已检验]状态，不允许提交。".L10nFormat(string.Join(",", existInsps)));
        }

        // The counts differ when some selected bill no longer exists or appears twice in the
        // input; either way nothing is submitted.
        if (listbills.Count != bills.Count)
        {
            throw new CYVIVO.Domain.Validation.ValidationException(
                "数据异常:选择的单据存在数据缺失，请刷新页面重试。".L10N());
        }
        // The order matters: CheckSubmitData must pass before the bill is marked Finished, and
        // SumbitId must be set before CreateExceptionBill, because ToExceptionInfo copies it as
        // the processing user.
        bills.ForEach(bill =>
                {
                    CheckSubmitData(bill);
                    bill.InspectionStatus = InspectionStatus.Finished;
                    bill.SumbitId = AppRuntime.IdentityId;
                    bill.SumbitDate = System.DateTime.Now;
                    RepositoryFactory.Save(bill);
                    CreateExceptionBill(bill);
                    KdkHeatTreatAdjustFail(bill);
                    UpdateItemLabel(bill);
                }
            );
        transactionScope.Complete();
        return bills;
    }

    private void CheckSubmitData(GrassSilkBill bill)
    {
        // A judgement and a batch number are required for every submission, whatever the process.
        if (bill.InspectionResult.IsNullOrEmpty())
                throw new ValidationException("判定不能为空".L10N());

            if (bill.BatchNo.IsNullOrEmpty()) throw new ValidationException("批次号不能为空".L10N());
            // An unqualified judgement also needs a defect description and both the joined and the
            // plain defect code fields.
            if (bill.InspectionResult == ZENNOTIAInspectionResult.Unqualified)
            {
                if (bill.DefectDescription.IsNullOrEmpty())
                    throw new ValidationException("判定不合格时，缺陷描述不能为空".L10N());
                if (bill.JoinDefectCodes.IsNullOrEmpty() || bill.DefectCodes.IsNullOrEmpty())
                    throw new ValidationException("判定不合格时，缺陷代码不能为空".L10N());
            }

            // For curling, spinning, KDK heat-treatment and ring-spinning bills a production usage
            // plan is required whatever the judgement.
            if ((bill.Process.PrimaryName == ProcessNameEnum.CURLING
                || bill.Process.PrimaryName == ProcessNameEnum.SPINNING
                || bill.Process.PrimaryName == ProcessNameEnum.KDK_HEAT_TREATMENT
                || bill.Process.PrimaryName == ProcessNameEnum.RING_SPINNING)
                && bill.ProductionUsagePlanId == null)
                throw new ValidationException("曲丝、加捻、KDK热处理、环锭提交时，质量状态编码不能为空".L10N());
    }

    private void UpdateItemLabel(GrassSilkBill bill)
    {
        // Mapping: a qualified bill gives OK; an unqualified bill gives OK when its plan's
        // solution type is Abandon, and NG otherwise, including when no plan is loaded, because
        // null compares unequal to Abandon.
        var inspectionResult =
                bill.InspectionResult == ZENNOTIAInspectionResult.Unqualified ? (bill.ProductionUsagePlan?.PlanSolutionType != ZENNOTIAProcessMode.Abandon?InspectionResult.NG: InspectionResult.OK) : InspectionResult.OK;
            // The update matches on the label text, so every item label row carrying that label
            // takes the judgement, quality grade, colour-master data, plan, handling scheme and
            // inspector fields from the bill.
            DB.Update<ItemLabel>().Where(p => p.Label == bill.Label)
                .Set(p => p.InspectionResult, inspectionResult) //检验判定状态
                .Set(p => p.QualityGrade, bill.QualityLevel)//质量等级
                .Set(p => p.ColorMasterBatch, bill.ColorMaster)//色母号
                .Set(p => p.ColorAddedValue, bill.ColorMasterAddVal)//色母附加值
                .Set(p => p.ProductionUsagePlanId, bill.ProductionUsagePlanId)//生产使用计划
                .Set(p => p.HandleScheme, bill.ProductionUsagePlan?.PlanSolutionType)//处理类型
                .Set(p => p.InspectionId, bill.InspectionId)//检验人
                .Set(p => p.InspectionDate, bill.InspectionDate)//检验日期
                .Set(p => p.DefectDescription, bill.DefectDescription)//缺陷描述
                .Execute();

            // The plan is copied to the packing label only for KDK heat-treatment bills whose
            // mapped result is OK.
            if (inspectionResult == InspectionResult.OK && bill.Process.PrimaryName == ProcessNameEnum.KDK_HEAT_TREATMENT)
            {
                DB.Update<PackingLabelEx>().Where(p => p.No == bill.Label)
                    .Set(p => p.ProductionUsagePlanId, bill.ProductionUsagePlanId)
                    .Execute();
            }
    }

    public virtual void OneKeyOk(EntityList<GrassSilkBill> bills)
    {
        // If no plan with code "A" exists, plan is null and the bills are saved with a null
        // ProductionUsagePlanId instead of failing.
        var plan = Query<ProductionUsagePlan>()
            .Where(p => p.Code == "A")
            .FirstOrDefault();
        using (var transactionScope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
        {
            // Only the judgement and plan change here; InspectionStatus is left as it was, and all
            // saves share one transaction.
            bills.ForEach(p =>
            {
                p.InspectionResult = ZENNOTIAInspectionResult.Qualified;
                p.ProductionUsagePlanId = plan?.Id;
                RepositoryFactory.Save(p);
            });
            transactionScope.Complete();
        }
        
    }

    /// <summary>
    /// 是否是物料标签错误
    /// </summary>
    /// <returns></returns>
    public virtual Boolean IsItemLabelError(string? defectIds)
    {
        bool isErrorItemLabel = false;

        List<string> lsSelectExceptionDefectIds = null;
        // A null or empty defectIds leaves the list null, so the method returns false without
        // querying.
        if (defectIds.IsNullOrEmpty() == false)
        {
            lsSelectExceptionDefectIds = defectIds?.Split(',').ToList();
        }

        if (lsSelectExceptionDefectIds != null && lsSelectExceptionDefectIds.Count > 0)
        {
            List<Double> defectCodeIdList = new List<Double>();

            foreach (var defectCodeId in lsSelectExceptionDefectIds)
            {
                defectCodeIdList.Add(Convert.ToDouble(defectCodeId));
            }

            //根据缺陷代码集合查询缺陷代码数据集
            var defectList = Query<Defect>().Where(p => defectCodeIdList.Contains(p.Id)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            // The result is true only when exactly one defect row is found and its description
            // matches the fixed label-error text; for example, "3,4" naming two defects gives
            // false even if one of them is the label error, while "3,3" finds one row and can give
            // true.
            if (defectList.Count == 1)
            {
                var defect = defectList[0];
                //根据描述是否为“标签错误”来判定
                if (defect != null && defect.Description == "标签错误")
                {
                    isErrorItemLabel = true;
                }
            }
        }
        return isErrorItemLabel;
    }

    /// <summary>
    /// 查询是否存在拉丝标签
    /// </summary>
    /// <param name="itemLabelIds"></param>
    /// <param name="defectIds"></param>
    /// <returns></returns>
    public virtual bool ExistWireDrawingItemLabel(List<double> itemLabelIds, string? defectIds)
    {
        bool isErrorItemLabel = false;
        // The label query below runs only when the defect selection is the single label-error
        // defect.
        isErrorItemLabel = IsItemLabelError(defectIds);

        if (isErrorItemLabel)
        {
            var lsSelectException = Query<ItemLabel>().Where(pi => itemLabelIds.Contains(pi.Id))
                        .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            // The flag is reset so the result now depends on the labels: true as soon as one
            // selected label has the wire-drawing process.
            isErrorItemLabel = false;
            //循环ItemLabel集合，
            foreach (var item in lsSelectException)
            {
                if (item.PrimaryNameView == ProcessNameEnum.WIRE_DRAWING)
                {
                    isErrorItemLabel = true;
                    break;
                }
            }
        }
        return isErrorItemLabel;
    }

    /// <summary>
    /// 质检异常选中项提仓发生
    /// </summary>
    /// <param name="selectException">受检数据</param>
    /// 依次调用InvAdjust，创建虚仓出库单，公共的创建InvAllocate方法
    public virtual void SelectException(ExceptionSelectModel selectException)
    {
        //准备向草丝质量异常单和草丝发送消息的集合
        var sendGrassSilkList = new EntityList<GrassSilk>();

        //检验单的物料标签集合
        EntityList<ItemLabel> itemLabels = Query<ItemLabel>().Where(pi => selectException.SourceId.Contains(pi.Id))
            .ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
        //检验时间
        var inspDate = RepositoryFactory.Find<Warehouse>().GetDbTime();

        // The label checks, quality-exception records, inventory adjustments, label updates and
        // virtual shipping all share this transaction; the andon messages are sent after it.
        using (var transactionScope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
        {
            var labelNos = itemLabels.Select(p => p.Label).Distinct().ToList();
            // The whole selection is refused if any of its labels already has a GrassSilk record
            // in the InspectionDeal or Finished status.
            if (IsExistsGrassSilkBill(labelNos)) throw new ValidationException("当前草丝存在未处理的质量异常清单，不允许提仓返检");

            //依次循环LABEL，发送消息，质量异常单和草丝发送消息
            foreach (ItemLabel item in itemLabels)
            {
                //解析声明成员
                bool isErrorItemLabel = false;
                //处理input参数,
                if (selectException != null)
                {
                    var defectIds = selectException.DefectIds;

                    // The result depends only on selectException.DefectIds, so it is the same for
                    // every label in this loop.
                    isErrorItemLabel = IsItemLabelError(defectIds);
                }

                //发送质量工作台消息，质量异常单和草丝
                if (selectException != null && (!isErrorItemLabel))
                {
                    // A quality-exception record is built and saved for the label unless the
                    // selected defect is the single label-error defect.
                    var silkInfo =
                        AppRuntime.Service.Resolve<InterfaceController>().ToSilkExceptionInfo(item, selectException);
                    //保存草丝质量异常单和草丝
                    AppRuntime.Service.Resolve<GrassSilkController>().CreateGrassSilk(silkInfo);
                }
                //非拉丝物料标签提仓返检之后出库
                if (item.Process != null && item.Process.PrimaryName != ProcessNameEnum.WIRE_DRAWING
                    && item.NetWeight != null && item.NetWeight > 0)
                {
                    // This branch runs for labels with a process other than wire drawing and a
                    // positive net weight; their serial-number record is found by the label text,
                    // and a missing record stops the whole operation.
                    var packLabelSn = Query<PackingLabelSn>().Where(s => s.Sn == item.Label).FirstOrDefault(eager: new EagerLoadOptions().LoadWithViewProperty());
                    if (packLabelSn == null)
                    {
                        throw new ValidationException("序列号[{0}]不存在".L10nFormat(item.Label));
                    }
                    //根据批次与标签，物料，站点，仓库查询物料在库存可用量，可用量不小于送检数量时才能进行库存属性调整；否则，退出质检异常提仓操作，提示用户
                    var invOptionalParam = new InvOptionalParam();
                    // The optional parameters narrow the onhand lookup to this serial number's
                    // LPN, storer, project, task and current onhand state; ProjectNo is set twice
                    // with the same value.
                    invOptionalParam.Lpn = packLabelSn.Lpn;
                    invOptionalParam.StorerCode = packLabelSn.StorerCode;
                    invOptionalParam.ProjectNo = packLabelSn.ProjectNo;
                    invOptionalParam.TaskNo = packLabelSn.TaskNo;
                    invOptionalParam.ProjectNo = packLabelSn.ProjectNo;
                    invOptionalParam.State = packLabelSn.OnhandState;
                    //根据工位标签查询在库库存,用于判断库存是否存在
                    var lotLpnOnhand = AppRuntime.Service.Resolve<InvOnhandController>()
                        .GetLotLpnOnhandNotZero(packLabelSn.StorageLocationId.Value,
                            packLabelSn.ItemId, packLabelSn.Lot, invOptionalParam);
                    // A missing onhand row or one with no available quantity ends the operation
                    // before any adjustment is made for this label.
                    if (lotLpnOnhand == null || lotLpnOnhand.AvailableQty <= 0)
                    {
                        throw new ValidationException("序列号[{0}]的库存不存在".L10nFormat(item.Label));
                    }

                    //发送库存属性消息，根据批次与标签，物料，站点，仓库信息获取标签库存，同步调用WMS库存属性消息，传递批次与标签可用
                    //提仓返检新增调整消息变更类型为"检验提仓返检"
                    AppRuntime.Service.Resolve<InvAdjustController>().SubmitAdjustData(new SubmitAdjustData()
                    {
                        LocCode = lotLpnOnhand.StorageLocation.Code,
                        BarcodeList = new() { packLabelSn.Sn },
                        LowSnList = new() { packLabelSn.Sn },
                        LotLpnOnhandId = lotLpnOnhand.Id,
                        NewState = (int)OnhandState.ItemReturnInspection,
                        Qty = packLabelSn.Qty,
                        OrderType = (int)OrderType.Detection,
                        WarehouseId = lotLpnOnhand.WarehouseId,
                        ReasonId = 0,
                        Remark = "草丝入库检验提仓返检".L10N(),
                        sourceType = Inventory.Task.SourceType.QualityException
                    });

                    // After the stock moves to the return-inspection state, the item label is
                    // written as NG with the warehouse-return flag set, and the packing label with
                    // the same number is written as NG.
                    DB.Update<ItemLabel>().Where(x => x.Label == item.Label)
                        .Set(x => x.InspectionResult, InspectionResult.NG)
                        .Set(x => x.IsWhReturn, CYVIVO.YesNo.Yes)
                        .Execute();

                    DB.Update<PackingLabelEx>().Where(x => x.No == item.Label)
                        .Set(x => x.InspectionResult, InspectionResult.NG)
                        .Execute();
                }
            }
            //批量保存单据
            RepositoryFactory.Save(sendGrassSilkList);

            if (selectException != null)
            {
                var defectIds = selectException.DefectIds;

                // The defect selection is checked again outside the label loop; the
                // virtual-warehouse path below runs only for the label-error case.
                var isErrorItemLabel = IsItemLabelError(defectIds);

                if (isErrorItemLabel)
                {
                    // These are the ids of every process whose primary name is wire drawing.
                    var processIds = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.WIRE_DRAWING)
                            .ToList().Select(p => p.Id).Distinct().ToList();
                    // The ids are copied into a nullable list so Contains can be compared directly
                    // against the nullable ProcessId of each label.
                    List<double?> lsProcessIdList = new List<double?>();
                    foreach (var processId in processIds)
                    {
                        lsProcessIdList.Add(processId);
                    }
                    // Only wire-drawing labels with a positive net weight are shipped through the
                    // virtual warehouse.
                    var pakageList = itemLabels
                    .Where(p => p.ProcessId.HasValue && lsProcessIdList.Contains(p.ProcessId))
                    .Where(p => p.NetWeight != null && p.NetWeight > 0).ToList();
                    if (pakageList.Count > 0)
                    {
                        // BatchItemInvAdjust runs on every label in the selection, not only the
                        // wire-drawing subset; it returns at once for labels already judged OK and
                        // throws for labels with no judgement.
                        foreach (ItemLabel item in itemLabels)
                        {
                             BatchItemInvAdjust(item);
                        }
                        // The virtual shipping orders are created for the wire-drawing subset
                        // after the stock adjustments above.
                        AppRuntime.Service.Resolve<GrassSilkController>().CreateShippingOrderAndFinishForVirtual(pakageList);
                    }
                }
            }
            transactionScope.Complete();
        }

        // The inventory organisation is read here, on the calling thread, and captured by the
        // background loop.
        var invOrg = AppRuntime.InvOrg;
        //发送异常，流程控制转化入口
        Task.Run(() =>
        {
            // The task is not awaited, so the method returns before the messages are sent, and an
            // exception thrown inside the task does not reach the caller.
            foreach (var label in itemLabels)
            {
                // Every field is added on a new line of the message, starting with the label
                // number.
                var content = "";
                content += $"\n标签号：{label.Label}";
                content += $"\n合同号：{label.ContractNo}";
                content += $"\n通知单号：{label.ProductionNoteNo}";
                content += $"\n物料编码：{label.Item.Code}";
                content += $"\n物料名称：{label.Item.Name}";
                content += $"\n生产批次：{label.ProductBatch}";
                content += $"\n色母号：{label.ColorMasterBatch}";
                content += $"\n工序：{label.ProcessName}";
                content += $"\n机台：{label.MachineCode}";

                // One andon record is raised per label, all tied to the bill id given in the
                // selection.
                AppRuntime.Service.Resolve<IAndonManage>().CreateAndonManageGrassSilkBill(selectException.BillId, "", content, invOrg);
            }
        });
    }

    private bool IsExistsGrassSilkBill(List<string> noList)
    {
        // Only GrassSilk records in the InspectionDeal or Finished status count; records in any
        // other status do not block the selection.
        var list = this.Query<GrassSilk>().Where(p => noList.Contains(p.LabelNo) && (p.GrassSilkStatus == GrassSilkStatus.InspectionDeal || p.GrassSilkStatus == GrassSilkStatus.Finished)).FirstOrDefault();
        return list != null ? true : false;
    }

    private void BatchItemInvAdjust(ItemLabel itemLabel)
    {
        // A label with no judgement stops the batch with a validation error.
        if (!itemLabel.InspectionResult.HasValue)
        {
            throw new ValidationException("物料标签【{0}】没有【检验结果】，无法【虚仓出库】".L10nFormat(itemLabel.Label));
        }
        // A label already judged OK is skipped without an adjustment.
        if (itemLabel.InspectionResult == InspectionResult.OK)
        {
            return;
        }
        // The net weight becomes the adjusted quantity, so it must be present and above zero.
        if (!itemLabel.NetWeight.HasValue || itemLabel.NetWeight.Value <= 0)
        {
            throw new ValidationException("【虚仓出库】的物料标签【{0}】的【净重】不能为空，且要大于零".L10nFormat(itemLabel.Label));
        }
        decimal qty = itemLabel.NetWeight.Value;

        #region 库存属性调整
        // The onhand row is looked up in the return-inspection state using the "D001" argument and
        // the net weight as the quantity.
        var lotLpnOnhand = AppRuntime.Service.Resolve<PackingLabelExController>().GetBatchItemLotLpnOnhand(itemLabel, OnhandState.ItemReturnInspection, "D001", qty);
        // The available quantity must cover the whole net weight; for example, a net weight of 25
        // against an available 20 throws.
        if (lotLpnOnhand == null || lotLpnOnhand.AvailableQty < qty)
        {
            throw new ValidationException("【库存状态】为【{0}】的库存不足，无法创建【库存属性变更】：请检查物料标签【{1}】的【净重】与【批次与标签库存】的【可用量】".L10nFormat(itemLabel.InspectionResult.ToLabel(), itemLabel.Label));
        }

        // The stock goes from the return-inspection state back to the OK state for the full net
        // weight.
        AppRuntime.Service.Resolve<InvAdjustController>().SubmitAdjustData(new SubmitAdjustData()
        {
            LocCode = lotLpnOnhand.StorageLocation.Code,
            BarcodeList = new() { itemLabel.Label },
            LowSnList = new() { itemLabel.Label },
            LotLpnOnhandId = lotLpnOnhand.Id,
            NewState = (int)OnhandState.OK,
            Qty = qty,
            OrderType = (int)OrderType.Detection,
            WarehouseId = lotLpnOnhand.WarehouseId,
            ReasonId = 0,
            Remark = "草丝入库检验提仓返检".L10N(),
            sourceType = Inventory.Task.SourceType.QualityException
        });
        #endregion

        DB.Update<ItemLabel>().Where(x => x.Label == itemLabel.Label)
            .Set(x => x.InspectionResult, InspectionResult.NG)
            .Set(x => x.IsWhReturn, CYVIVO.YesNo.Yes)
            .Execute();

        DB.Update<PackingLabelEx>().Where(x => x.No == itemLabel.Label)
            .Set(x => x.InspectionResult, InspectionResult.NG)
            .Execute();
    }

    /// <summary>
    /// 质检异常清单选中项提仓返检
    /// </summary>
    public virtual void SelectException2(ExceptionSelectModel2 selectException)
    {
        //检验时间
        var inspDate = RepositoryFactory.Find<Warehouse>().GetDbTime();

        // Serial numbers are matched against the selected label numbers.
        var packLabelSnList = this.Query<PackingLabelSn>().Where(s => selectException.labelNos.Contains(s.Sn)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
        if (packLabelSnList == null)
        {
            throw new ValidationException("序列号不存在".L10N());
        }

        // Every matched serial number must be in the InDone state.
        if (packLabelSnList.Any(s => s.SNState != SNState.InDone))
        {
            throw new ValidationException("序列号不全为[入库]状态".L10N());
        }

        // Exactly one warehouse is allowed; if no serial numbers matched, the distinct count is 0,
        // so this same check also rejects an empty result.
        if (packLabelSnList.Select(s => s.WarehouseId).ToList().Distinct().ToList().Count != 1)
        {
            throw new ValidationException("序列号不能在多个仓库".L10N());
        }

        // All adjustments and the allocation bill share one transaction, so a serial number with
        // no stock stops the whole batch before Complete.
        using var transactionScope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName);
        // Each serial number moves into the return-inspection state for its own quantity, using
        // the same narrowed onhand lookup as SelectException.
        foreach (var packLabelSn in packLabelSnList)
        {
            var invOptionalParam = new InvOptionalParam();
            invOptionalParam.Lpn = packLabelSn.Lpn;
            invOptionalParam.StorerCode = packLabelSn.StorerCode;
            invOptionalParam.ProjectNo = packLabelSn.ProjectNo;
            invOptionalParam.TaskNo = packLabelSn.TaskNo;
            invOptionalParam.ProjectNo = packLabelSn.ProjectNo;
            invOptionalParam.State = packLabelSn.OnhandState;
            //根据工位标签查询在库库存,用于判断库存是否存在
            var lotLpnOnhand = AppRuntime.Service.Resolve<InvOnhandController>()
                .GetLotLpnOnhandNotZero(packLabelSn.StorageLocationId.Value,
                    packLabelSn.ItemId, packLabelSn.Lot, invOptionalParam);
            if (lotLpnOnhand == null || lotLpnOnhand.AvailableQty <= 0)
            {
                throw new ValidationException("序列号[{0}]的库存不存在".L10nFormat(packLabelSn.Sn));
            }

            //根据批次与标签，物料，站点，仓库查询物料在库存可用量，可用量不小于送检数量时才能进行库存属性调整；否则，退出质检异常提仓操作，提示用户
            //提仓返检新增调整消息变更类型为"检验提仓返检"
            AppRuntime.Service.Resolve<InvAdjustController>().SubmitAdjustData(new SubmitAdjustData()
            {
                LocCode = lotLpnOnhand.StorageLocation.Code,
                BarcodeList = new() { packLabelSn.Sn },
                LowSnList = new() { packLabelSn.Sn },
                LotLpnOnhandId = lotLpnOnhand.Id,
                NewState = (int)OnhandState.ItemReturnInspection,
                Qty = packLabelSn.Qty,
                OrderType = (int)OrderType.Detection,
                WarehouseId = lotLpnOnhand.WarehouseId,
                ReasonId = 0,
                Remark = "出库检、背胶巡检提仓返检".L10N(),
                sourceType = Inventory.Task.SourceType.QualityException
            });
        }
        // The allocation bill is created once, after every adjustment, for all selected label
        // numbers and the target warehouse from the selection.
        AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4SelectException2(selectException.labelNos.ToList(), "", selectException.WarehouseId);
        transactionScope.Complete();
    }

    public virtual void OneClickQualified(List<double> ids)
    {
        var bills = this.Query<GrassSilkBill>().Where(p => ids.Contains(p.Id)).ToList();
        // The whole request is refused if any found bill is not New; ids that match no bill are
        // simply not updated.
        if (bills.Any(p => p.InspectionStatus != InspectionStatus.New))
            throw new CYVIVO.Domain.Validation.ValidationException("检验状态存在已检或检验中，不允许操作一键合格".L10N());
        // Unlike OneKeyOk, a missing plan with code "A" is an error here.
        var plan = Query<ProductionUsagePlan>()
            .Where(p => p.Code == "A")
            .FirstOrDefault();
        if (plan == null)
            throw new ValidationException("质量状态编码“A”不存在，请维护数据".L10N());
        // The bulk update sets the status to InInspection, not Finished, so the bills can still be
        // submitted through SumbitData.
        DB.Update<GrassSilkBill>()
            .Set(p => p.InspectionResult, ZENNOTIAInspectionResult.Qualified)
            .Set(p => p.ProductionUsagePlanId, plan.Id)
            .Set(p => p.InspectionStatus, InspectionStatus.InInspection)
            .Set(p => p.InspectionDate, DateTime.Now)
            .Set(p => p.InspectionId, AppRuntime.IdentityId)
            .Where(p => ids.Contains(p.Id))
            .Execute();
    }

    /// <summary>
    /// 获取一个产线线边仓
    /// </summary>
    /// <param name="linesideWarehouses"></param>
    /// <param name="bill"></param>
    /// <returns></returns>
    public virtual LinesideWarehouse GetLinesideWarehouseByGrassSilkBill(EntityList<LinesideWarehouse> linesideWarehouses, GrassSilkBill bill)
    {
        // Mapping example: a ProductIn bill at wire drawing looks for an NgProductIn lineside
        // warehouse; a MaterialReturn bill whose item MrpPerson is "B03" does the same; any other
        // bill keeps ProductIn.
        LesBusinessType businessType = LesBusinessType.ProductIn;

        if (bill.BusinessType == BusinessType.ProductIn)
            businessType = bill.Process.PrimaryName == ProcessNameEnum.WIRE_DRAWING ? LesBusinessType.NgProductIn : LesBusinessType.ProductIn;
        else if (bill.BusinessType == BusinessType.MaterialReturn)
            businessType = bill.Item.MrpPerson == "B03" ? LesBusinessType.NgProductIn : LesBusinessType.ProductIn;
        // The first lineside warehouse matching machine, process and business type is returned, or
        // null if none matches, and the caller decides what to do.
        LinesideWarehouse linesideWarehouse = linesideWarehouses.FirstOrDefault(p => p.WipResouceId == bill.WipResourceId && p.ProcessId == bill.ProcessId && p.BusinessType == businessType);
        return linesideWarehouse;
    }

    private LinesideWarehouse GetLinesideWarehouse(EntityList<LinesideWarehouse> linesideWarehouses, GrassSilkBill bill)
    {
        // This uses the same business-type mapping as GetLinesideWarehouseByGrassSilkBill.
        LesBusinessType businessType = LesBusinessType.ProductIn;

        if (bill.BusinessType == BusinessType.ProductIn)
            businessType = bill.Process.PrimaryName == ProcessNameEnum.WIRE_DRAWING ? LesBusinessType.NgProductIn : LesBusinessType.ProductIn;
        else if (bill.BusinessType == BusinessType.MaterialReturn)
            businessType = bill.Item.MrpPerson == "B03" ? LesBusinessType.NgProductIn : LesBusinessType.ProductIn;
        var linesideWarehouse = linesideWarehouses.FirstOrDefault(p => p.WipResouceId == bill.WipResourceId && p.ProcessId == bill.ProcessId && p.BusinessType == businessType);
        // Unlike the public variant, this throws unless the match has a warehouse, a storage
        // location and an allocation warehouse, each non-zero.
        if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.StorageLocationId == null || linesideWarehouse.StorageLocationId == 0 || linesideWarehouse.AllocateWarehouseId == null || linesideWarehouse.AllocateWarehouseId == 0)
            throw new ValidationException("产线线边仓未找到当前机台号[{0}]和工序[{1}][合格]的仓库、库位、调拨仓库配置，请维护。".L10nFormat(bill.WipResource.Code, bill.Process.Code));
        return linesideWarehouse;
    }

    public virtual void SaveGrassSilkProductionUsagePlan(List<double> idList, ZENNOTIAProcessMode? processMode, double? productionUsagePlanId)
    {
        // Each of the three updates commits in its own scope on its own connection, so a failure
        // in a later step does not undo an earlier one.
        using (var transactionScope1 = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
        {
            DB.Update<GrassSilkBill>()
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Where(p => idList.Contains(p.Id))
                .Execute();
            transactionScope1.Complete();
        }
        //修改PackingLabel.ProductionUsagePlanId & itemlabel的处理方案
        var labelNos = Query<GrassSilkBill>().Where(p => idList.Contains(p.Id)).ToList().Select(p => p.Label).ToList();
        // The label numbers were read after the first scope completed; the item labels take both
        // the plan and the handling scheme.
        using (var transactionScope3 = DbAccesserFactory.TransactionScope(PackageEntityDataProvider.ConnectionStringName))
        {
            DB.Update<ItemLabel>()
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.HandleScheme, processMode)
                .Where(p => labelNos.Contains(p.Label))
                .Execute();
            transactionScope3.Complete();
        }

        // GrassSilk records are matched on GrassSilkSourceNo, which ToExceptionInfo fills with the
        // bill number.
        var nos = Query<GrassSilkBill>().Where(p => idList.Contains(p.Id)).ToList().Select(p => p.No).ToList();
        using (var transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
        {
            DB.Update<GrassSilk>()
                .Set(p => p.ProcessMode, processMode)
                .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Where(p => nos.Contains(p.GrassSilkSourceNo))
                .Execute();
            transactionScope.Complete();
        }
    }

    /// <summary>
    /// 定时作废 
    /// </summary>           
    /// <param name="hourLimit">限制作废的小时</param>
    /// <returns></returns>
    public virtual int CancelGrassSilkBill(int hourLimit)
    {
        //非加捻、KDK工序超时小时数限制 
        var limitDate = RepositoryFactory.Find<GrassSilkBill>().GetDbTime().AddHours(-hourLimit);

        //加捻工序超时小时数限制
        var limitJnDate = RepositoryFactory.Find<GrassSilkBill>().GetDbTime().AddHours(-168);

        //KDK工序超时小时数限制
        var limitKdkDate = RepositoryFactory.Find<GrassSilkBill>().GetDbTime().AddHours(-360);

        // Only the first process found for each primary name is used to split the bills into the
        // three timeout groups.
        var jnProcess = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.SPINNING).FirstOrDefault();
        var kdkWeaveProcess = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.ROLLING).FirstOrDefault();
        var kdkHeatProcess = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.KDK_HEAT_TREATMENT).FirstOrDefault();
        var count = 0;

        // A limit of zero or less cancels nothing and returns 0.
        if (hourLimit > 0)
        {
            //非加捻，KDK工序
            using var transactionScope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName);
            // The remark is appended to the existing Remark; for example, with hourLimit 24 and a
            // database time of 10:00, New bills outside the spinning and KDK groups that were
            // created before 10:00 the day before are cancelled.
            var remark = " --非加捻、KDK工序超时[{0}]小时触发定时作废，[{1}]。".L10nFormat(hourLimit, limitDate.ToString("yyyy-MM-dd HH:mm:ss"));
            int updateCount = 0;
            updateCount = DB.Update<GrassSilkBill>().Where(p => p.InspectionStatus == InspectionStatus.New)
                .Where(p => p.CreateDate < limitDate)
                .Where(p => p.ProcessId != jnProcess.Id && p.ProcessId != kdkWeaveProcess.Id && p.ProcessId != kdkHeatProcess.Id)
                .Set(p => p.InspectionStatus, InspectionStatus.Cancel)
                .Set(p => p.Remark, p => p.Remark + remark)
                .Execute();

            //加捻工序
            remark = " --加捻工序超时[{0}]小时触发定时作废，[{1}]。".L10nFormat(168, limitJnDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // Spinning bills use a fixed 168 hours, that is 7 days, whatever hourLimit is.
            updateCount += DB.Update<GrassSilkBill>().Where(p => p.InspectionStatus == InspectionStatus.New)
                .Where(p => p.CreateDate < limitJnDate)
                .Where(p => p.ProcessId == jnProcess.Id)
                .Set(p => p.InspectionStatus, InspectionStatus.Cancel)
                .Set(p => p.Remark, p => p.Remark + remark)
                .Execute();

            //KDK工序
            remark = " --KDK工序超时[{0}]小时触发定时作废，[{1}]。".L10nFormat(360, limitKdkDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // Bills at the rolling or KDK heat-treatment process use a fixed 360 hours, that is 15
            // days.
            updateCount += DB.Update<GrassSilkBill>().Where(p => p.InspectionStatus == InspectionStatus.New)
                .Where(p => p.CreateDate < limitKdkDate)
                .Where(p => p.ProcessId == kdkWeaveProcess.Id || p.ProcessId == kdkHeatProcess.Id)
                .Set(p => p.InspectionStatus, InspectionStatus.Cancel)
                .Set(p => p.Remark, p => p.Remark + remark)
                .Execute();
            transactionScope.Complete();
            // The return value is the total number of rows cancelled by the three updates.
            count = updateCount;

        }

        return count;
    }

    public virtual CYVIVO.EventMessages.QMS.QualityExceptions.QualityExceptionSilkInfo ToExceptionInfo(GrassSilkBill bill)
    {
        // The bill must have its production note and the note's machine loaded, because their
        // fields are read directly.
        return new CYVIVO.EventMessages.QMS.QualityExceptions.QualityExceptionSilkInfo()
        {
            ProcessId = bill.ProcessId,
            ProductionNoteNo = bill.ProductionNote.No,
            MachineName = bill.ProductionNote.Machine.Name,  //机台直接关联机台维护表   机台名称         
            BatchNo = bill.BatchNo,
            ColorMasterNo = bill.ColorMaster,
            Model = bill.Model,
            InspectionResult = (int)bill.InspectionResult,
            DefectDescription = bill.DefectDescription,           //缺陷描述,
            DefectIds = bill.DefectCodes,                         //缺陷代码
            DefectCodes = bill.JoinDefectCodes,
            JoinDefectCodeDescriptions = bill.JoinDefectCodeDescriptions,
            SourceType = (int)2,                                  // 2-草丝判定不合格
            SourceNo = bill.No,                                   //单据类型为：草丝判定不合格判定的草丝单号
            ContractNo = bill.ProductionNote.ContractNo,
            ResourceId = bill.WipResourceId,
            InspectionId = bill.InspectionId,
            InspectionDate = bill.InspectionDate,
            ProductionUsagePlanId = bill.ProductionUsagePlanId,
            ProcessingId = bill.ProductionUsagePlanId == null ? null : bill.SumbitId,
            ProcessByName = bill.ProductionUsagePlanId == null ? "" : bill.Sumbit.Name,
            LabelNo = bill.Label               //草丝物料标签
        };
    }

    /// <summary>
    /// 草丝判定不合格时，生成质量异常单
    /// </summary>
    /// <param name="bill"></param>
    private void CreateExceptionBill(GrassSilkBill bill)
    {
        // A record is raised only for unqualified bills with no plan, a plan with no solution
        // type, or a plan whose solution type is ReturnProductInspec or JuDecide; any other
        // solution type, such as Abandon, raises none.
        if (bill.InspectionResult.HasValue
            && bill.InspectionResult == ZENNOTIAInspectionResult.Unqualified
            && (bill.ProductionUsagePlan == null || !bill.ProductionUsagePlan.PlanSolutionType.HasValue ||
                bill.ProductionUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.ReturnProductInspec ||
                bill.ProductionUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.JuDecide))
        {
            var info = this.ToExceptionInfo(bill);
            AppRuntime.Service.Resolve<GrassSilkController>().CreateGrassSilk(info);
        }
    }

    //======================================================================================================
    //KDK热处理不合格，直接按托盘做草丝库存调整，由“合格品库存”→“不合格品库存”
    /// <summary>
    ///草丝库存属性调整
    /// </summary>
    /// <param name="bill"></param>
    private void KdkHeatTreatAdjustFail(GrassSilkBill bill)
    {
        //工序检查，工序名为“KDK热处理工序”
        if (bill.Process.PrimaryName != ProcessNameEnum.KDK_HEAT_TREATMENT) return;

        //判定结果为“不合格”
        if (!(bill.InspectionResult == ZENNOTIAInspectionResult.Unqualified)) return; //如果是合格则不调用库存调整

        // The item label is loaded with view properties so GetLotLpnOnhand can find its stock; a
        // missing label stops the submission.
        var itemLabel = this.Query<ItemLabel>().Where(p => p.Label == bill.Label).
            FirstOrDefault(eager: new EagerLoadOptions().LoadWithViewProperty());
        if (itemLabel == null) throw new ValidationException("数据异常：物料标签[{0}]的库存不存在。".L10nFormat(bill.Label));

        //获取库存
        var lotLpnOnhand = AppRuntime.Service.Resolve<PackingLabelExController>().GetLotLpnOnhand(itemLabel);
        // Stock with no available quantity is treated as missing and fails the submission.
        if (lotLpnOnhand == null || lotLpnOnhand.AvailableQty <= 0)
        {
            throw new ValidationException("物料标签[{0}]的库存不存在。".L10nFormat(itemLabel.Label));
        }

        #region 库存调整
        // For an unqualified KDK heat-treatment bill, the label quantity is moved into the
        // return-inspection state whatever the plan, and the packing label is then marked NG.
        AppRuntime.Service.Resolve<InvAdjustController>().SubmitAdjustData(new SubmitAdjustData()
        {
            LocCode = lotLpnOnhand.StorageLocation.Code,
            BarcodeList = new() { bill.Label },
            LowSnList = new() { bill.Label },
            LotLpnOnhandId = lotLpnOnhand.Id,
            NewState = (int)OnhandState.ItemReturnInspection,
            Qty = itemLabel.Qty,
            OrderType = (int)OrderType.Detection,
            WarehouseId = lotLpnOnhand.WarehouseId,
            ReasonId = 0,
            Remark = "草丝入库检KDK热处理不合格".L10N(),
            sourceType = Inventory.Task.SourceType.KDKHeatTreatAdjustFail
        });
        DB.Update<PackingLabelEx>().Where(p => p.No == bill.Label).
                 Set(p => p.InspectionResult, InspectionResult.NG).Execute();
        #endregion
    }

    /// <summary>
    /// 修改物料标签的处理方式
    /// </summary>
    /// <param name="sourceNo"></param>
    /// <param name="inspectionResult"></param>
    /// <param name="productionUsagePlanId"></param>
    public virtual void UpdateProcessMode(string sourceNo, int inspectionResult, double? productionUsagePlanId = default)
    {
        // The int is cast to the enum without a range check, so a value with no matching member is
        // stored as it is.
        DB.Update<GrassSilkBill>()
            .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
            .Set(p => p.InspectionResult, (ZENNOTIAInspectionResult)inspectionResult)
            .Where(p => p.No == sourceNo)
            .Execute();
    }

    public virtual void UpdateGrassSilkBillInsp(string label, decimal qty)
    {
        // Every bill with this label takes the new quantity.
        DB.Update<GrassSilkBill>().Set(p => p.Qty, qty).Where(p => p.Label == label).Execute();
    }

    public virtual void UpdateGrassSilk(string label, decimal qty)
    {
        // Only records not yet weighed are updated and then flagged as weighed, so a second call
        // for the same label changes nothing.
        DB.Update<GrassSilk>().Set(p => p.Qty, qty).Set(p => p.IsWeight, true).Where(p => p.LabelNo == label && (p.IsWeight == null || p.IsWeight == false)).Execute();
    }

    public virtual void UpdateGrassSilkBill(GrassSilkInspModel model)
    {
        // Only the first bill found for the label is updated; a missing bill is ignored.
        var entity = Query<GrassSilkBill>().Where(p => p.Label == model.Label).FirstOrDefault();
        if (entity != null)
        {
            DB.Update<GrassSilkBill>().Set(p => p.WarehouseUsagePlanId, model.WarehouseUsagePlanId).Where(p => p.Id == entity.Id).Execute();
        }

    }

    /// <summary>
    /// 草丝巡检发送消息生成相关单据
    /// </summary>
    public virtual void CreateGrassSilkInsp(List<GrassSilkInspModel> inspModels)
    {
        // These bills skip the field checks in CreateGrassSilkBill; each takes a number from GetNo
        // and is saved as soon as it is built, with no transaction scope opened here.
        inspModels.ForEach(p =>
        {
            //封装数据
            var bill = new GrassSilkBill()
            {
                Label = p.Label, //标签
                BatchNo = p.BatchNo,     //批次号
                BusinessType = p.BusinessType == null ? null : (BusinessType?)p.BusinessType,//生产业务类型  由整型（int?）转换为  BusinessType枚举类型
                ColorMaster = p.ColorMaster, //色母号
                ColorMasterAddVal = p.ColorMasterAddVal,
                Sorties = p.Sorties,
                                                      
                ProductionNoteId = p.ProductionNoteId,
                ItemId = p.ItemId,
                WipResourceId = p.WipResourceId,
                WorkGroupId = p.WorkGroupId,
                ProcessId = p.ProcessId,
                Qty = p.Qty,

                UnitId = p.UnitId,
                VolumesQty = p.VolumesQty,
                           
                No = GetNo(),
                InspectionStatus = InspectionStatus.New
            };
            // The work order is resolved from the production note in the same way as in
            // CreateGrassSilkBill.
            if (bill.ProductionNoteId != null && bill.ProductionNoteId > 0)
            {
                var silkWorkOrder = AppRuntime.Service.Resolve<SilkWorkOrderController>();
                var productionNote = silkWorkOrder.GetSilkWOProdNote(bill.ProductionNoteId.Value);
                bill.WorkOrderId = productionNote?.WorkOrderId;
            }

            //保存数据
            RepositoryFactory.Save(bill);
        });
    }

    /// <summary>
    /// 草丝巡检创建调拨单
    /// </summary>
    public virtual List<string>  CreateInvAllocates(List<GrassSilkAllocateModel> grassSilkAllocModels)
    {
        // Bill numbers are deduplicated, and SplitContains hands the query subsets of them.
        var grassSilkBillNos = grassSilkAllocModels.Select(p => p.GrassSilkBillNo).Distinct().ToList();
        var grassSilkBills = grassSilkBillNos.SplitContains(splitGrassSilkBillNos =>
        {
            return this.Query<GrassSilkBill>().Where(p => splitGrassSilkBillNos.Contains(p.No)).ToList();
        });
        var labels = grassSilkBills.Select(p => p.Label).Distinct().ToList();
        var packingLabels = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelsNoView(labels);
        // Null and non-positive item ids are dropped before stock data is requested.
        var itemIds = packingLabels.Select(p => p.ItemId).Distinct().ToList();
        List<double> ids = new();
        foreach (var id in itemIds)
        {
            if (id != null && id > 0)
            {
                ids.Add(id.Value);
            }
        }
        var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(ids);
        // ToDictionary throws if two stock rows share an ItemId.
        var itemStockDic = itemStockDatas.ToDictionary(p => p.ItemId);
        // Any packing label already judged OK fails the whole request, and the message lists every
        // such label.
        var errorLabels = packingLabels.Where(p => p.InspectionResult == InspectionResult.OK).Select(p => p.No).ToList();
        if (errorLabels.Count > 0) throw new CYVIVO.Domain.Validation.ValidationException("标签[{0}]是合格状态，不允许执行对应的质量异常清单。".L10nFormat(string.Join(",", errorLabels)));

        //线边仓库存集合
        EntityList<LinesideWarehouse> llws = new();
        EntityList<LotLpnOnhand> onhands = new();
        // With no packing labels, the lineside warehouse and onhand lookups are skipped and both
        // lists stay empty.
        if (packingLabels.Count > 0)
        {
            llws = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetProductInLinesideWarehouses(InspectionResult.OK);
            var lots = packingLabels.Select(p => p.Lot).Distinct().ToList();
            onhands = AppRuntime.Service.Resolve<InvOnhandController>().GetNgLotLpnOnhands(lots);
        }

        foreach (var bill in grassSilkBills)
        {
            // A bill whose label has no packing label is skipped without error.
            var packingLabel = packingLabels.FirstOrDefault(p => p.No == bill.Label);
            if (packingLabel != null)
            {
                var lot = packingLabel.Lot;
                //每个标签都需要调整
                var lotLpnOnhand = onhands.FirstOrDefault(p => p.ItemId == packingLabel.ItemId && p.LotCode == lot);
                // The onhand row is matched on item and lot; without one, the request stops with
                // the label number.
                if (lotLpnOnhand == null) throw new CYVIVO.Domain.Validation.ValidationException("标签[{0}]没有库存。".L10nFormat(packingLabel.No));
                // The stock goes back to the OK state for the packing-label quantity, recorded as
                // a concession acceptance.
                AppRuntime.Service.Resolve<InvAdjustController>().SubmitAdjustData(new SubmitAdjustData()
                {
                    LocCode = lotLpnOnhand.StorageLocation.Code,
                    BarcodeList = new() { packingLabel.No },
                    LowSnList = new() { packingLabel.No },
                    LotLpnOnhandId = lotLpnOnhand.Id,
                    NewState = (int)OnhandState.OK,
                    Qty = packingLabel.Qty,
                    OrderType = (int)OrderType.Detection,
                    WarehouseId = lotLpnOnhand.WarehouseId,
                    ReasonId = 0,
                    Remark = "草丝质量异常单让步接收".L10N(),
                    sourceType = Inventory.Task.SourceType.QualityExceptionConcession
                });
                ItemStockData itemStockData = null;
                if (packingLabel.ItemId != null && itemStockDic.ContainsKey(packingLabel.ItemId.Value))
                {
                    itemStockData = itemStockDic[packingLabel.ItemId.Value];
                }
                // The allocation step runs only for items whose stock data marks them as
                // serial-numbered; other labels stop after the adjustment.
                if (itemStockData == null || itemStockData.IsSerialNumber != true) continue;
                // A missing lineside warehouse or allocation warehouse skips allocation for this
                // label instead of failing.
                var inLlw = GetLinesideWarehouseByGrassSilkBill(llws, bill);
                if (inLlw == null) continue;
                if (inLlw.AllocateWarehouseId == null || inLlw.AllocateWarehouseId <= 0) continue;
                // The package number is used as the barcode when there is one; otherwise the label
                // number is used.
                var barcode = (packingLabel.PackageNo.IsNullOrEmpty()) ? packingLabel.No : packingLabel.PackageNo;
                // This in-memory lineside warehouse carries the allocation target and the onhand
                // row's warehouse to the allocation call.
                LinesideWarehouse outLlw = new LinesideWarehouse()
                { AllocateWarehouseId = inLlw.AllocateWarehouseId, WarehouseId = lotLpnOnhand.WarehouseId };
                AppRuntime.Service.Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(bill.ProductionNoteId.Value, new List<string> { packingLabel.No }, barcode, outLlw
                    , WMS.INV.Allocate.OnhandMoveType.FinProductAllocate); //不指定产线线边仓       
            }
        }

        // The returned list holds the labels of all bills found, including those skipped during
        // adjustment or allocation.
        return labels;

    }
    #region  单个、批量虚拟仓出库


    /// <summary>
    /// 取消物料标签
    /// </summary>
    public virtual void CancelItemLabel(double labelId)
    {
        //查询物料标签
        var itemLabels = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabelsByIds(new(){ labelId });
        //检查
        var itemLabel = itemLabels.FirstOrDefault();
        // The label is looked up by id, and a missing label is an error.
        if (itemLabel == null) throw new ValidationException("物料标签不存在".L10N());

        //变更状态:废除
        var isSuccess = false;
        // Items whose MrpPerson starts with "B" and whose label quantity is zero or less count as
        // cancellable even if no New bill is deleted; bills in any other status are kept.
        if (itemLabel.Item.MrpPerson.StartsWith("B") && itemLabel.Qty <= 0)
        {
            //根据物料标签删除巡检数据
            var bills = this.Query<GrassSilkBill>().Where(p => p.Label == itemLabel.Label).ToList();
            foreach (var bill in bills)
            {
                if (bill.InspectionStatus == InspectionStatus.New)
                {
                    DB.Delete<GrassSilkBill>().Where(p => p.Id == bill.Id).Execute();
                }
            }
            isSuccess = true;
        }
     
        // A grass-silk return label at the miscellaneous-silk process with no net weight counts
        // only if at least one New tuft return bill is cancelled.
        if (itemLabel.BusinessType == ItemLabelBusinessType.GrassSilkReturn && itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.MISCELLANEOUS_SILK && (itemLabel.NetWeight == null || itemLabel.NetWeight == 0))
        {
            var billIds = this.Query<TuftReturnBill>().Where(p => p.Label == itemLabel.Label && p.InspectionStatus == InspectionStatus.New).ToList().Select(p=>p.Id).ToList();
            if (billIds.Count > 0)
            {
                DB.Update<TuftReturnBill>().Set(p => p.InspectionStatus, InspectionStatus.Cancel).Where(p => billIds.Contains(p.Id)).Execute();
                isSuccess = true;
            }        
        }
        // The label is cancelled if either branch succeeded; for example, a "B" item with quantity
        // 0 qualifies through the first branch even when nothing matches the second.
        if (isSuccess)
            DB.Update<ItemLabel>().Set(p => p.LabelStatus, LabelStatus.Cancel).Where(p => p.Id == labelId).Execute();
        else
        {
            throw new ValidationException("物料标签不满足作废条件".L10N());
        }
    }
    #endregion
}
}
