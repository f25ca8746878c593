/*
 * Holds one roll-level row of a lawn quality-exception record, kept as a child entity under a
 * parent Lawn aggregate. Each field is a managed property: a static descriptor registered through
 * P<LawnDetail> and an instance wrapper that reads and writes through GetProperty/SetProperty or
 * the reference helpers. References come in pairs, an id descriptor from RegisterRefId and an
 * entity descriptor from RegisterRef bound to that id, so both sides describe one link.
 * Descriptors from RegisterView take their value from a path through those links, mostly
 * Lawn.ProductionNote and Item, so they reflect the referenced rows rather than anything stored on
 * this one.
 */
using System;
using System.Linq;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;

using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 质量异常草坪明细表
    /// </summary>
    [Serializable, ChildEntity, Label("卷号明细")]
    public class LawnDetail : DataEntity
    {



        /// <summary>
        /// 对应的质量异常单
        /// </summary>
        [Label("质量异常清单-草坪")]
        public static readonly IRefIdProperty LawnIdProperty = P<LawnDetail>.RegisterRefId(e => e.LawnId, ReferenceType.Aggregate);
        /// <summary>
        /// Id of the owning Lawn. Its descriptor is registered with ReferenceType.Aggregate, which
        /// ties this row to its parent record. It is the only reference here declared as plain
        /// double rather than double?, so the getter casts the stored id to double without a null
        /// case.
        /// </summary>
        public double LawnId
        {
            get { return (double)GetRefId(LawnIdProperty); }
            set { SetRefId(LawnIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the parent link, registered against LawnIdProperty so that LawnId and
        /// Lawn address the same reference. Every view path below that starts with p.Lawn is read
        /// through this link.
        /// </summary>
        public static readonly RefEntityProperty<Lawn> LawnProperty = P<LawnDetail>.RegisterRef(e => e.Lawn, LawnIdProperty);
        public Lawn Lawn
        {
            get { return GetRefEntity(LawnProperty); }
            set { SetRefEntity(LawnProperty, value); }
        }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty ProductionVolumeIdProperty = P<LawnDetail>.RegisterRefId(e => e.ProductionVolumeId);
        /// <summary>
        /// Optional link to a production volume segment. The id is double? and goes through the
        /// nullable ref helpers, so a row may carry no segment at all.
        /// </summary>
        public double? ProductionVolumeId
        {
            get { return (double?)GetRefNullableId(ProductionVolumeIdProperty); }
            set { SetRefNullableId(ProductionVolumeIdProperty, value); }
        }
        /// <summary>
        /// Bound to ProductionVolumeIdProperty, so assigning the entity and assigning the id act on
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionVolume> ProductionVolumeProperty = P<LawnDetail>.RegisterRef(e => e.ProductionVolume, ProductionVolumeIdProperty);
        public ProductionVolume ProductionVolume
        {
            get { return GetRefEntity(ProductionVolumeProperty); }
            set { SetRefEntity(ProductionVolumeProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<LawnDetail>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// Roll number stored as plain text on this row. It is a registered property, not a view,
        /// so nothing in this class fills it from ProductionVolume; the two are set independently.
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }



        /// <summary>
        /// 卷异常面积
        /// </summary>
        [Label("异常面积")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<LawnDetail>.Register(e => e.VolumeQty);
        /// <summary>
        /// Affected area of the roll. It is a nullable decimal, so an area that was never entered
        /// stays null instead of reading as zero.
        /// </summary>
        public decimal? VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<LawnDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Optional product link. ItemCode, ItemName and ExternalCode below are view properties
        /// that read through the Item bound to this id.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the product link, bound to ItemIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<LawnDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
      

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<LawnDetail>.Register(e => e.SilkName);
        /// <summary>
        /// Silk name, product model and silk model are stored text fields, not views through Item,
        /// so they keep what was written even if the linked item differs.
        /// </summary>
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<LawnDetail>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }
        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<LawnDetail>.Register(e => e.SilkModel);
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }
        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<LawnDetail>.Register(e => e.SolutionType);
        /// <summary>
        /// SolutionType records the handling chosen for the roll. ReSolutionType holds the handling
        /// chosen after rework. Both use ZENNOTIAProcessMode?, and null means no choice has been
        /// made yet.
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }

        /// <summary>
        /// 方案描述
        /// </summary>
        [Label("处理方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<LawnDetail>.Register(e => e.SpecificPlanDes);
        /// <summary>
        /// Free-text description accompanying SolutionType; no rule in this class ties the two
        /// together.
        /// </summary>
        public string SpecificPlanDes
        {
            get { return GetProperty(SpecificPlanDesProperty); }
            set { SetProperty(SpecificPlanDesProperty, value); }
        }


        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<LawnDetail>.Register(e => e.Responsible);
        /// <summary>
        /// Handler recorded as a name string, unlike the re-inspector below, which is a reference
        /// to Employee.
        /// </summary>
        public string Responsible
        {
            get => GetProperty(ResponsibleProperty);
            set => SetProperty(ResponsibleProperty, value);
        }
        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<LawnDetail>.Register(e => e.JoinResponsible);
        /// <summary>
        /// Separate stored string that carries the same label as Responsible, so the two show under
        /// one caption while holding different values.
        /// </summary>
        public string JoinResponsible
        {
            get => GetProperty(JoinResponsibleProperty);
            set => SetProperty(JoinResponsibleProperty, value);
        }

        /// <summary>
        /// 处理时间
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> ProcessingDateProperty = P<LawnDetail>.Register(e => e.ProcessingDate);
        /// <summary>
        /// Time the handling took place; nullable, so an unhandled row has no date.
        /// </summary>
        public DateTime? ProcessingDate
        {
            get { return GetProperty(ProcessingDateProperty); }
            set { SetProperty(ProcessingDateProperty, value); }
        }
        /// <summary>
        /// 返工后复判
        /// </summary>
        [Label("返工后复判")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<LawnDetail>.Register(e => e.ReInspectionResult);
        /// <summary>
        /// Outcome of the re-judgement after rework. The nullable enum stays null until a
        /// re-judgement is recorded.
        /// </summary>
        public InspectionResult? ReInspectionResult
        {
            get { return GetProperty(ReInspectionResultProperty); }
            set { SetProperty(ReInspectionResultProperty, value); }
        }
        /// <summary>
        /// Optional reference to the employee who re-judged the row; ReInspectionName reads that
        /// employee's Name through the paired entity property.
        /// </summary>
        [Label("复判员")]
        public static readonly IRefIdProperty ReInspectionIdProperty = P<LawnDetail>.RegisterRefId(e => e.ReInspectionId);
        public double? ReInspectionId
        {
            get { return (double?)GetRefNullableId(ReInspectionIdProperty); }
            set { SetRefNullableId(ReInspectionIdProperty, value); }
        }
        /// <summary>
        /// Bound to ReInspectionIdProperty, so the id and the Employee describe the same
        /// re-inspector.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReInspectionProperty = P<LawnDetail>.RegisterRef(e => e.ReInspection, ReInspectionIdProperty);
        public Employee ReInspection
        {
            get { return GetRefEntity(ReInspectionProperty); }
            set { SetRefEntity(ReInspectionProperty, value); }
        }
        /// <summary>
        /// 复判时间
        /// </summary>
        [Label("复判时间")]
        public static readonly Property<DateTime?> ReDateProperty = P<LawnDetail>.Register(e => e.ReDate);
        /// <summary>
        /// Time of the re-judgement, kept apart from ProcessingDate so the first handling and the
        /// review after rework each keep their own date.
        /// </summary>
        public DateTime? ReDate
        {
            get { return GetProperty(ReDateProperty); }
            set { SetProperty(ReDateProperty, value); }
        }



        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<LawnDetail>.Register(e => e.SourceNo);
        /// <summary>
        /// Number of the source document, stored as text with no reference to that document.
        /// </summary>
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        [DefaultValue(LawnDetailStatus.Completed)]
        public static readonly Property<LawnDetailStatus> LawnDetailStatusProperty = P<LawnDetail>.Register(e => e.LawnDetailStatus);
        /// <summary>
        /// Row status. The descriptor carries a DefaultValue attribute naming
        /// LawnDetailStatus.Completed, and the property is a non-nullable enum, so it always holds
        /// some status value.
        /// </summary>
        public LawnDetailStatus LawnDetailStatus
        {
            get { return GetProperty(LawnDetailStatusProperty); }
            set { SetProperty(LawnDetailStatusProperty, value); }
        }
        /// <summary>
        /// 主标签
        /// </summary>
        [Label("主标签")]
        public static readonly Property<string> ParentLabelProperty = P<LawnDetail>.Register(e => e.ParentLabel);
        /// <summary>
        /// Main label of the roll; LabelNo below holds the roll's own label number as a separate
        /// string.
        /// </summary>
        public string ParentLabel
        {
            get { return GetProperty(ParentLabelProperty); }
            set { SetProperty(ParentLabelProperty, value); }
        }
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<LawnDetail>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }
        /// <summary>
        /// 返工后处理方案
        /// </summary>
        [Label("返工后处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ReSolutionTypeProperty = P<LawnDetail>.Register(e => e.ReSolutionType);
        /// <summary>
        /// Handling chosen after rework, kept in its own property so the first SolutionType is not
        /// overwritten.
        /// </summary>
        public ZENNOTIAProcessMode? ReSolutionType
        {
            get { return GetProperty(ReSolutionTypeProperty); }
            set { SetProperty(ReSolutionTypeProperty, value); }
        }
        /// <summary>
        /// 原检验单号
        /// </summary>
        [Label("原检验单号")]
        public static readonly Property<string> OldBillNoProperty = P<LawnDetail>.Register(e => e.OldBillNo);
        /// <summary>
        /// Number of the earlier inspection document, stored as text.
        /// </summary>
        public string OldBillNo
        {
            get { return GetProperty(OldBillNoProperty); }
            set { SetProperty(OldBillNoProperty, value); }
        }
        /// <summary>
        /// 报工Guid
        /// </summary>
        [Label("报工Guid")]
        public static readonly Property<string> WorkGuidProperty = P<LawnDetail>.Register(e => e.WorkGuid);
        /// <summary>
        /// Work-report identifier held as a string rather than System.Guid, so matches against it
        /// are string comparisons and its format is not checked here.
        /// </summary>
        public string WorkGuid
        {
            get { return GetProperty(WorkGuidProperty); }
            set { SetProperty(WorkGuidProperty, value); }
        }

        /// <summary>
        /// 是否放卷
        /// </summary>
        [Label("放卷")]
        public static readonly Property<bool> IsUnwindProperty = P<LawnDetail>.Register(e => e.IsUnwind);
        /// <summary>
        /// Unwind flag. As a plain bool it has no unset state, unlike IsSpotCheck, which is bool?.
        /// </summary>
        public bool IsUnwind
        {
            get { return GetProperty(IsUnwindProperty); }
            set { SetProperty(IsUnwindProperty, value); }
        }

        /// <summary>
        /// 实际生产机台
        /// </summary>
        [Label("实际生产机台")]
        public static readonly IRefIdProperty BackGlueMachineIdProperty = P<LawnDetail>.RegisterRefId(e => e.BackGlueMachineId);
        /// <summary>
        /// Optional link to the machine that actually produced the roll, a WipResource. This is
        /// separate from MachineName and MachineCode, which come from the production note's
        /// machine.
        /// </summary>
        public double? BackGlueMachineId
        {
            get { return (double?)GetRefNullableId(BackGlueMachineIdProperty); }
            set { SetRefNullableId(BackGlueMachineIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the actual-machine link; BackGlueMachineName reads its Name through this
        /// property.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> BackGlueMachineProperty = P<LawnDetail>.RegisterRef(e => e.BackGlueMachine, BackGlueMachineIdProperty);
        public WipResource BackGlueMachine
        {
            get { return GetRefEntity(BackGlueMachineProperty); }
            set { SetRefEntity(BackGlueMachineProperty, value); }
        }


        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty = P<LawnDetail>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// Roll type; nullable, so a row may leave it unset.
        /// </summary>
        public GrassVolumeType? GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { SetProperty(GrassVolumeTypeProperty, value); }
        }
        /// <summary>
        /// 是否返工返修
        /// </summary>
        [Label("是否返工返修")]
        public static readonly Property<YesNo?> IsReworkProperty = P<LawnDetail>.Register(e => e.IsRework);
        /// <summary>
        /// Rework flag as YesNo?, giving null in addition to the enum's values for a row where the
        /// question was not answered.
        /// </summary>
        public YesNo? IsRework
        {
            get { return GetProperty(IsReworkProperty); }
            set { SetProperty(IsReworkProperty, value); }
        }


        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<LawnDetail>.Register(e => e.ProcessName);
        /// <summary>
        /// Process step name, stored as text.
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<LawnDetail>.Register(e => e.DefectDescription);
        /// <summary>
        /// Defect description written on this row. LDefectDescription below is a different value,
        /// read from the parent Lawn.
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<LawnDetail>.Register(e => e.Remark);
        /// <summary>
        /// Free-form remark.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 抽检
        /// </summary>
        [Label("抽检")]
        public static readonly Property<bool?> IsSpotCheckProperty = P<LawnDetail>.Register(e => e.IsSpotCheck);
        /// <summary>
        /// Spot-check flag; nullable, so unset, true and false are three distinct states.
        /// </summary>
        public bool? IsSpotCheck
        {
            get { return GetProperty(IsSpotCheckProperty); }
            set { SetProperty(IsSpotCheckProperty, value); }
        }
        /// <summary>
        /// 簇绒机台名称
        /// </summary>
        [Label("簇绒机台名称")]
        public static readonly Property<string> TuftingMachineNameProperty = P<LawnDetail>.Register(e => e.TuftingMachineName);
        /// <summary>
        /// Tufting machine name, stored as text; TuftingMachineCode holds the matching code, and
        /// nothing here links them to a machine record.
        /// </summary>
        public string TuftingMachineName
        {
            get { return GetProperty(TuftingMachineNameProperty); }
            set { SetProperty(TuftingMachineNameProperty, value); }
        }
        /// <summary>
        /// Code paired with TuftingMachineName, set separately.
        /// </summary>
        [Label("簇绒机台编码")]
        public static readonly Property<string> TuftingMachineCodeProperty = P<LawnDetail>.Register(e => e.TuftingMachineCode);
        public string TuftingMachineCode
        {
            get { return GetProperty(TuftingMachineCodeProperty); }
            set { SetProperty(TuftingMachineCodeProperty, value); }
        }
        /// <summary>
        /// Work-group code and name are stored as a text pair with no reference to a group record.
        /// </summary>
        [Label("班组编码")]
        public static readonly Property<string> WorkGroupCodeProperty = P<LawnDetail>.Register(e => e.WorkGroupCode);
        public string WorkGroupCode
        {
            get { return GetProperty(WorkGroupCodeProperty); }
            set { SetProperty(WorkGroupCodeProperty, value); }
        }
        /// <summary>
        /// Name paired with WorkGroupCode.
        /// </summary>
        [Label("班组名称")]
        public static readonly Property<string> WorkGroupNameProperty = P<LawnDetail>.Register(e => e.WorkGroupName);
        public string WorkGroupName
        {
            get { return GetProperty(WorkGroupNameProperty); }
            set { SetProperty(WorkGroupNameProperty, value); }
        }
        /// <summary>
        /// Tufting work-group code and name form a second pair, kept apart from WorkGroupCode and
        /// WorkGroupName.
        /// </summary>
        [Label("簇绒班组编码")]
        public static readonly Property<string> TuftingWorkGroupCodeProperty = P<LawnDetail>.Register(e => e.TuftingWorkGroupCode);
        public string TuftingWorkGroupCode
        {
            get { return GetProperty(TuftingWorkGroupCodeProperty); }
            set { SetProperty(TuftingWorkGroupCodeProperty, value); }
        }
        /// <summary>
        /// Name paired with TuftingWorkGroupCode.
        /// </summary>
        [Label("簇绒班组名称")]
        public static readonly Property<string> TuftingWorkGroupNameProperty = P<LawnDetail>.Register(e => e.TuftingWorkGroupName);
        public string TuftingWorkGroupName
        {
            get { return GetProperty(TuftingWorkGroupNameProperty); }
            set { SetProperty(TuftingWorkGroupNameProperty, value); }
        }
        /// <summary>
              /// 客户名称
              /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<LawnDetail>.RegisterView(e => e.CustomerName, p => p.Lawn.ProductionNote.CustShortName);
        /// <summary>
        /// Read-only view of the customer short name, reached by the path Lawn, then its
        /// ProductionNote, then CustShortName. It is only meaningful when both links are set.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNameProperty = P<LawnDetail>.RegisterView(e => e.MachineName, p => p.Lawn.ProductionNote.Machine.Name);
        /// <summary>
        /// Machine name from the production note's Machine, as opposed to the row's own
        /// BackGlueMachine.
        /// </summary>
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineCodeProperty = P<LawnDetail>.RegisterView(e => e.MachineCode, p => p.Lawn.ProductionNote.Machine.Code);
        /// <summary>
        /// Machine code from the same path as MachineName, under the same label.
        /// </summary>
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
        }

        /// <summary>
        /// 复判员
        /// </summary>
        [Label("复判员")]
        public static readonly Property<string> ReInspectionNameProperty = P<LawnDetail>.RegisterView(e => e.ReInspectionName, p => p.ReInspection.Name);
        /// <summary>
        /// Re-inspector's name, read through the ReInspection reference.
        /// </summary>
        public string ReInspectionName
        {
            get { return GetProperty(ReInspectionNameProperty); }
        }
        /// <summary>
        /// Production note number, read through Lawn.ProductionNote.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoticeNoProperty = P<LawnDetail>.RegisterView(e => e.NoticeNo, p => p.Lawn.ProductionNote.No);
        public string NoticeNo
        {
            get { return GetProperty(NoticeNoProperty); }
        }
        /// <summary>
        /// Production note id exposed as a view value typed double?, read from the same path as
        /// NoticeNo.
        /// </summary>
        [Label("通知单号Id")]
        public static readonly Property<double?> ProductionNoteIdProperty = P<LawnDetail>.RegisterView(e => e.ProductionNoteId, p => p.Lawn.ProductionNote.Id);
        public double? ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
        }
       

        /// <summary>
        /// Contract number taken from the parent's production note.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<LawnDetail>.RegisterView(e => e.ContractNo, p => p.Lawn.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }
        /// <summary>
        /// Defect description taken from the parent Lawn, as opposed to DefectDescription stored on
        /// this row.
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> LDefectDescriptionProperty = P<LawnDetail>.RegisterView(e => e.LDefectDescription, p =>p.Lawn.DefectDescription);
        public string LDefectDescription
        {
            get { return GetProperty(LDefectDescriptionProperty); }
        }
        /// <summary>
        /// Joined defect codes read from the parent Lawn. It carries the same caption as the defect
        /// description, so the caption alone does not tell the two apart.
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> JoinDefectCodesProperty = P<LawnDetail>.RegisterView(e => e.JoinDefectCodes, p =>p.Lawn.JoinDefectCodes);
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
        }
        /// <summary>
        /// Joined defect-code descriptions read from the parent Lawn.
        /// </summary>
        [Label("异常描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<LawnDetail>.RegisterView(e => e.JoinDefectCodeDescriptions, p =>p.Lawn.JoinDefectCodeDescriptions);
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
        }
        /// <summary>
        /// Source kind of the parent Lawn, exposed as a nullable enum view.
        /// </summary>
        [Label("来源")]
        public static readonly Property<LawmSource?> LawmSourceProperty = P<LawnDetail>.RegisterView(e => e.LawmSource, p => p.Lawn.LawmSource);
        public LawmSource? LawmSource
        {
            get { return GetProperty(LawmSourceProperty); }
        }
        /// <summary>
        /// Product code read through the Item reference.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<LawnDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<LawnDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Product name read through the Item reference.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// Joined defect category descriptions read from the parent Lawn.
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<LawnDetail>.RegisterView(e => e.JoinCategoryDesc, p => p.Lawn.JoinCategoryDesc);
        public string JoinCategoryDesc
        {
            get { return GetProperty(JoinCategoryDescProperty); }
            set { SetProperty(JoinCategoryDescProperty, value); }
        }
        /// <summary>
        /// Item's ExternalCode, read through the Item reference.
        /// </summary>
        [Label("物料组编码")]
        public static readonly Property<string> ExternalCodeProperty = P<LawnDetail>.RegisterView(e => e.ExternalCode, p => p.Item.ExternalCode);
        public string ExternalCode
        {
            get { return GetProperty(ExternalCodeProperty); }
        }
        /// <summary>
        /// 实际生产机台名称
        /// </summary>
        [Label("实际生产机台名称")]
        public static readonly Property<string> BackGlueMachineNameProperty = P<LawnDetail>.RegisterView(e => e.BackGlueMachineName, p => p.BackGlueMachine.Name);

        /// <summary>
        /// Name of the actual production machine, read through BackGlueMachine.
        /// </summary>
        public string BackGlueMachineName
        {
            get { return GetProperty(BackGlueMachineNameProperty); }
        }
        /// <summary>
        /// Exception document number of the parent Lawn. Every detail row under the same Lawn reads
        /// the same value here.
        /// </summary>
        [Label("异常单号")]
        public static readonly Property<string> NoProperty = P<LawnDetail>.RegisterView(e => e.No, p => p.Lawn.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
        }

    }
}
