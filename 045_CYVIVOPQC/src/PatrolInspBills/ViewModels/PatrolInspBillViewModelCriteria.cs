/*
 * Holds the filter values for a patrol inspection bill query and turns the bills that match into
 * display rows. GetList passes the whole criteria object to PatrolInspBillController.GetList. It
 * copies each returned bill into a new PatrolInspBillViewModel and then overrides some fields
 * depending on the bill's type. It also removes repeated entries from the comma-separated batch
 * and machine strings, and it carries over the controller's total count. The silk and tufting
 * subclasses each set BillType inside Fetch before calling GetList, so every query run through
 * them is fixed to one bill type.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CoreRes = CYVIVO.Resources;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Tech;
using CYVIVO.Resources;
using CYVIVO.PQC.Configs;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Resources;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.PQC.Common;

///<summary>
///  巡检查询实体
///</summary>
namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{
    /// <summary>
    /// Base criteria with no Fetch of its own. GetList is protected so that the type-specific
    /// subclasses below can reuse the same mapping after they pin BillType.
    /// </summary>
    [Serializable()]
    [ObjectModel.Label("巡检查询实体")]
    [QueryEntity]
    public class PatrolInspBillViewModelCriteria : Criteria
    {
        /// <summary>
        /// Reference filters come in pairs: a nullable double id property, plus an entity property
        /// registered against that id property (see WorkShopProperty below). The id and the loaded
        /// entity are therefore tied to the same reference.
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<PatrolInspBillViewModelCriteria>.RegisterRefId<double>(e => e.WorkShopId);

        /// <summary>
        /// 车间Id相关属性。
        /// </summary>
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        /// <summary>
        /// Registered with WorkShopIdProperty as its key, so the WorkShop entity is resolved
        /// through the WorkShopId held above rather than stored on its own.
        /// </summary>
        public static readonly RefEntityProperty<WorkShop> WorkShopProperty = P<PatrolInspBillViewModelCriteria>.RegisterRef(e => e.WorkShop, PatrolInspBillViewModelCriteria.WorkShopIdProperty);
        public WorkShop WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<PatrolInspBillViewModelCriteria>.RegisterRefId<double>(e => e.ResourceId);

        /// <summary>
        /// 产线Id相关属性。
        /// </summary>
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// The production line filter points at a WipResource reached through the CoreRes alias,
        /// not at a dedicated line type.
        /// </summary>
        public static readonly RefEntityProperty<CoreRes::WipResources.WipResource> ResourceProperty = P<PatrolInspBillViewModelCriteria>.RegisterRef(e => e.Resource, PatrolInspBillViewModelCriteria.ResourceIdProperty);
        public CoreRes::WipResources.WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.No);
        /// <summary>
        /// 检验单号属性
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<PatrolInspBillViewModelCriteria>.RegisterRefId<double>(e => e.InspectorId);

        /// <summary>
        /// 检验员Id相关属性。
        /// </summary>
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        public static readonly RefEntityProperty<CoreRes::Employees.Employee> InspectorProperty = P<PatrolInspBillViewModelCriteria>.RegisterRef(e => e.Inspector, PatrolInspBillViewModelCriteria.InspectorIdProperty);
        public CoreRes::Employees.Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        /// <summary>
        /// Creation time is filtered as a DateRange, so a single property carries both ends of the
        /// range.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间属性
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// Callers can set this, but both subclasses overwrite it in Fetch, so through them only
        /// Silk or Tufting ever reaches the controller.
        /// </summary>
        [Label("巡检单类型")]
        public static readonly Property<PatrolBillType?> BillTypeProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.BillType);
        /// <summary>
        /// 巡检单类型
        /// </summary>
        public PatrolBillType? BillType
        {
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称属性
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PatrolInspBillViewModelCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序Id相关属性。
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<PatrolInspBillViewModelCriteria>.RegisterRef(e => e.Process, PatrolInspBillViewModelCriteria.ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号属性
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        [Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.Model);
        /// <summary>
        /// 产品型号属性
        /// </summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.SilkModel);
        /// <summary>
        /// 草丝型号属性
        /// </summary>
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号属性
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.ProductName);
        /// <summary>
        /// 产品名称属性
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }
        [Label("缺陷描述")]
        public static readonly Property<string> JoinDefectDescProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.JoinDefectDesc);
        /// <summary>
        /// 缺陷描述属性
        /// </summary>
        public string JoinDefectDesc
        {
            get { return GetProperty(JoinDefectDescProperty); }
            set { SetProperty(JoinDefectDescProperty, value); }
        }
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.SilkName);
        /// <summary>
        /// 草丝名称属性
        /// </summary>
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }
        [Label("库存批次(混批)")]
        public static readonly Property<string> PackingLabelSnProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.PackingLabelSn);
        /// <summary>
        /// 库存批次(混批)属性
        /// </summary>
        public string PackingLabelSn
        {
            get { return GetProperty(PackingLabelSnProperty); }
            set { SetProperty(PackingLabelSnProperty, value); }
        }
        /// <summary>
        /// Nullable, so the filter has three states: unset, true or false.
        /// </summary>
        [Label("已生成异常通知单")]
        public static readonly Property<bool?> IsDebugNoticeProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.IsDebugNotice);
        /// <summary>
        /// 已生成异常通知单
        /// </summary>
        public bool? IsDebugNotice
        {
            get { return GetProperty(IsDebugNoticeProperty); }
            set { SetProperty(IsDebugNoticeProperty, value); }
        }
        [Label("混批")]
        public static readonly Property<bool?> NewBatchProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.NewBatch);
        /// <summary>
        /// 混批属性
        /// </summary>
        public bool? NewBatch
        {
            get { return GetProperty(NewBatchProperty); }
            set { SetProperty(NewBatchProperty, value); }
        }

        /// <summary>
        /// The work order, product code and batch filters are plain strings with no doc comments;
        /// their labels give their meaning.
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderNoNewProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.WorkOrderNoNew);
        public string WorkOrderNoNew
        {
            get { return GetProperty(WorkOrderNoNewProperty); }
            set { SetProperty(WorkOrderNoNewProperty, value); }
        }

        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.ProductCode);
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        [Label("异常调试通知单")]
        public static readonly Property<string> DebugNoProperty = P<PatrolInspBillViewModelCriteria>.Register(e => e.DebugNo);
        /// <summary>
        /// 异常调试通知单
        /// </summary>
        public string DebugNo
        {
            get { return GetProperty(DebugNoProperty); }
            set { SetProperty(DebugNoProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from AppRuntime.Service on each call and hands it this criteria.
        /// It then builds a new list in the controller's order, one view model per bill, and
        /// returns it with the controller's total count.
        /// </summary>
        protected EntityList<PatrolInspBillViewModel> GetList()
        {
            // Its TotalCount is read at the end, after all rows are copied.
            var entityList = AppRuntime.Service.Resolve<PatrolInspBillController>().GetList(this);
            EntityList<PatrolInspBillViewModel> models = new EntityList<PatrolInspBillViewModel>();
            entityList.ForEach(x =>
            {
                PatrolInspBillViewModel temp = new PatrolInspBillViewModel();
                temp.Id = x.Id;
                temp.No = x.No;
                // The source property ProductionNoteNo lands on a view-model property spelled
                // ProductionNodeNo.
                temp.ProductionNodeNo = x.ProductionNoteNo;
                // A bill with no Item gets a null SilkColor instead of throwing.
                temp.SilkColor = x.Item?.Color;
                // ProductionNoteId is nullable on the bill but not copied as null. When it is
                // absent, the view model keeps whatever value it was constructed with.
                if (x.ProductionNoteId != null)
                    temp.ProductionNoteId = x.ProductionNoteId.Value;
                temp.VolumeNoSortie = x.VolumeNoSortie;
                temp.ContractNo = x.ContractNo;
                temp.CustomerName = x.CustomerName;
                temp.Model = x.Model;
                temp.JoinDisplaySilkName = x.SilkModel;//草丝型号是虚拟属性，显示用
                temp.BatchNo = x.BatchNo;
                temp.VolumeNo = x.VolumeNo;
                temp.Qty = x.Qty;
                temp.WorkShopName = x.WorkShopName;
                temp.LineName = x.LineName;
                temp.JoinDisplayProcessName = x.JoinDisplayProcessName;
                temp.DefectDescription = x.DefectDescription;
                temp.DefectCodes = x.DefectCodes;
                temp.JoinDefectCodes = x.JoinDefectCodes;
                temp.JoinDefectDesc = x.JoinDisplayDefectDesc;
                temp.JoinCategoryDesc = x.JoinCategoryDesc;
                temp.WorkGroupName = x.WorkGroupName;
                // A null Shift becomes the default value of ShiftName's type.
                temp.ShiftName = x.Shift ?? default;
                // Batch strings from the bill can repeat values. For example, "B1,B2,B1" is stored
                // as "B1,B2".
                temp.SingleSilkBatch = ConvertToNotDuplicateString(x.SingleSilkBatch);
                temp.SilkColorBatch = ConvertToNotDuplicateString(x.SilkColorBatch);
                temp.CurveSilkBatch = ConvertToNotDuplicateString(x.CurveSilkBatch);
                temp.CurveColorBatch = ConvertToNotDuplicateString(x.CurveColorBatch);
                temp.NewBatch = x.NewBatch;
                temp.PackingLabelSn = x.PackingLabelSn;
                temp.OrderFinishQty = x.OrderFinishQty;
                temp.OrderFinishArea = x.OrderFinishArea;
                temp.OrderPlanQty = x.OrderPlanQty;
                temp.OrderPlanArea = x.OrderPlanArea;
                temp.OrderState = x.OrderState;
                temp.ProductCode = x.ProductCode;
                temp.ProductName = x.ProductName;
                temp.InspectionStatus = x.InspectionStatus;
                temp.InspectionResult = x.InspectionResult;
                temp.InspectorName = x.InspectorName;
                temp.InspectDateEnd = x.InspectDateEnd;
                temp.InspectDateEnd = x.InspectDateEnd;
                temp.ProcessMode = x.ProcessMode;
                temp.ProductionUsagePlanCode = x.ProductionUsagePlanCode;
                // The view model's ProcessByName comes from the bill's JoinResponsible, not from a
                // field of the same name.
                temp.ProcessByName = x.JoinResponsible;
                temp.FactoryName = x.FactoryName;
                temp.UacCustomer = x.UacCustomer;
                temp.CreateByName = x.CreateByName;
                temp.CreateDate = x.CreateDate;
                temp.UpdateByName = x.UpdateByName;
                temp.UpdateDate = x.UpdateDate;
                temp.InspectionModeName = x.InspectionModeName;
                temp.IsDebugNotice = x.IsDebugNotice;
                temp.NewProcessId = x.NewProcessId;
                temp.NewProcessName = x.NewProcessName;
                // This is the general debug number. For silk bills it is replaced a few lines
                // below by a separate lookup.
                temp.DebugNo = x.LawnDebugNotice?.DebugNo;
                temp.WorkOrderNoNew = x.WorkOrderNoNew;
                temp.SilkName = x.WoSilkName;
                temp.IsMerge = x.IsMerge;

                // Tufting and Market bills take product code and name from the item, overwriting
                // ProductCode and ProductName copied above. IsRelease is set only for these two
                // types. Re-setting SilkName assigns the same WoSilkName already copied.
                if (x.BillType == PatrolBillType.Tufting || x.BillType == PatrolBillType.Market)
                {
                    temp.ProductCode = x.ItemCode;
                    temp.ProductName = x.ItemName;
                    temp.SilkName = x.WoSilkName;
                    temp.IsRelease = x.IsRelease;
                }

                // Silk bills take DebugNo from the silk debug notice and Model from the item's
                // ProductType, and only they get SourceType. Their ProductCode and ProductName
                // keep the general values.
                if (x.BillType == PatrolBillType.Silk)
                {
                    // This means one extra controller resolve and lookup per silk row. If the
                    // lookup returns null, DebugNo becomes null even when LawnDebugNotice had a
                    // number.
                    var Notice = AppRuntime.Service.Resolve<QMS.SilkDebugNotices.SilkDebugNoticeController>().GetSilkDebugNotice(x.LawnDebugNoticeId);
                    temp.DebugNo = Notice?.DebugNo;
                    // Item is read with ?. here, as SilkColor above reads it. A silk bill with no
                    // item leaves Model null.
                    temp.Model = x.Item?.ProductType;
                    temp.SourceType = x.SourceType;

                }
                // The color master batch fields are copied for every bill type.
                temp.ColorMasterBatch = x.ColorMasterBatch;
                temp.ColorMother = x.ColorMother;
                // Only Market bills carry the volume length and width view values. For other types
                // these stay at their constructed defaults.
                if (x.BillType == PatrolBillType.Market)
                {
                    temp.VolumeLongView = x.VolumeLongView;
                    temp.WidthView = x.WidthView;

                }
                // The split volume and machine code strings get the same duplicate removal as the
                // batch strings.
                temp.SplitVolumeSortie = ConvertToNotDuplicateString(x.SplitVolumeSortie);
                temp.SilkMachineCode = ConvertToNotDuplicateString(x.SilkMachineCode);
                temp.CurveMachineCode = ConvertToNotDuplicateString(x.CurveMachineCode);


                models.Add(temp);
            });
            // Uses the controller list's TotalCount, not models.Count, so whatever total the
            // controller reported passes through unchanged.
            models.SetTotalCount(entityList.TotalCount);
            return models;
        }

        /// <summary>
        /// 将原字符串去掉重复字符串
        /// </summary>
        private string ConvertToNotDuplicateString(string sourceString)
        {
            // Initialised to the input. Only the split path below replaces it.
            string result = sourceString;
            // Null, empty or comma-free input is returned as is. So "B1" stays "B1", and a null
            // stays null, which callers above rely on since they pass bill fields directly.
            if (sourceString.IsNullOrEmpty() || !sourceString.Contains(","))
                return sourceString;
            // Empty pieces are dropped and repeats collapse to their first occurrence, so "A,,B,A"
            // becomes "A,B" and "," becomes "". Pieces are not trimmed, so "A, A" keeps both "A"
            // and " A".
            List<string> list = sourceString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            result = string.Join(",", list);
            return result;
        }

    }

    /// <summary>
    /// 草丝巡检查询模型
    /// </summary>
    [MetaModel.ConditionQueryType(typeof(SilkPatrolInspBillViewModelCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(LotConfig))]
    [EntityWithConfig(typeof(PatrolInspCheckValueConfig))]
    [Serializable]
    [Label("草丝巡检")]
    [RootEntity]
    public class SilkPatrolInspBillViewModel : PatrolInspBillViewModel
    {
    }

    /// <summary>
    /// 草丝巡检查询条件
    /// </summary>
    [Serializable]
    [Label("草丝巡检查询实体")]
    [QueryEntity]
    public class SilkPatrolInspBillViewModelCriteria : PatrolInspBillViewModelCriteria
    {
        /// <summary>
        /// Forces BillType to Silk before mapping, replacing any value the caller set. The criteria
        /// object keeps Silk afterwards.
        /// </summary>
        protected override EntityList Fetch()
        {
            this.BillType = PatrolBillType.Silk;
            return GetList();
        }
    }

    /// <summary>
    /// 簇绒巡检查询模型
    /// </summary>
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(PatrolInspCheckValueConfig))]
    [MetaModel.ConditionQueryType(typeof(TuftingPatrolInspBillViewModelCriteria))]
    [Serializable]
    [Label("簇绒巡检")]
    [RootEntity]
    public class TuftingPatrolInspBillViewModel : PatrolInspBillViewModel
    {
    }

    /// <summary>
    /// 簇绒巡检查询条件
    /// </summary>
    [Serializable]
    [Label("簇绒巡检查询实体")]
    [QueryEntity]
    public class TuftingPatrolInspBillViewModelCriteria : PatrolInspBillViewModelCriteria
    {
        /// <summary>
        /// Forces BillType to Tufting before mapping, so Tufting rows get the item code and name
        /// and IsRelease overrides in GetList. The criteria keeps Tufting afterwards.
        /// </summary>
        protected override EntityList Fetch()
        {
            this.BillType = PatrolBillType.Tufting;
            return GetList();
        }
    }
}
