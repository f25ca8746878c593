/*
 * Defines a child data entity for one inspection detail row, with no instance fields: each static
 * Property or IRefIdProperty field is registered against GluePatrolInspDetail, and the accessors
 * read and write through GetProperty/SetProperty, the RefId helpers and GetRefEntity/SetRefEntity
 * using that field as the key. References come in pairs, an id property plus a RegisterRef entity
 * property bound to it; the GluePatrolInsp link is the only one declared Strong and the only one
 * with a non-nullable id. View registrations read values through a reference path, such as
 * Volume.VolumeNo, Item.Code or the parent's SilkWeight, and have no setter of their own. One
 * computed value, IsCanRecheck, is registered read-only over GetIsCanRecheck, which weighs the
 * recheck date, State, InspectionResult, ProcessMode and IsWhBackInsp.
 */
namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    using System;
    using CYVIVO.ZENNOTIA.BaseData.Enums;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.ProductionVolumes;
    using CYVIVO.ObjectModel;
    using CYVIVO.PQC.PatrolInspBills.Base;
    using CYVIVO.PQC.Configs;
    using CYVIVO.QMS.Resources;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Tech.Processs;


    using CYVIVO.Items.Items.Enums;

    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.CommonConfigs;

    /// <summary>
    /// Two config bindings are attached: NoConfig carries the name and description of the
    /// bill-number rule, and PatrolInspCheckValueConfig is bound with no extra settings;
    /// ChildEntity and the Strong GluePatrolInspId reference below are the two declarations that
    /// place each detail under a GluePatrolInsp.
    /// </summary>
    [EntityWithConfig(typeof(NoConfig), Name = "巡检单号配置项", Description = "巡检单据的单号配置规则")]
    [EntityWithConfig(typeof(PatrolInspCheckValueConfig))]
    [ChildEntity]
    [Serializable]
    [Label("背胶巡检明细")]
    public class GluePatrolInspDetail : DataEntity
    {
        #region Properties

        /// <summary>
        /// 标识Guid
        /// </summary>
        [Label("背胶报工明细Guid")]
        public static readonly Property<string> WorkGuidProperty = P<GluePatrolInspDetail>.Register(e => e.WorkGuid);
        /// <summary>
        /// A plain string property with no reference registration, so nothing in this class links
        /// it to a record or checks that it holds a Guid-shaped value.
        /// </summary>
        public string WorkGuid
        {
            // Reads whatever is stored under WorkGuidProperty; every accessor in the class follows
            // this pattern, so the static field is the key and there is no instance field to
            // assign directly.
            get { return this.GetProperty(WorkGuidProperty); }
            set { this.SetProperty(WorkGuidProperty, value); }
        }

        #region 巡检表
        /// <summary>
        /// 背胶巡检
        /// </summary>
        [Label("背胶巡检")]
        public static readonly IRefIdProperty GluePatrolInspIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.GluePatrolInspId, ReferenceType.Strong);
        /// <summary>
        /// The parent id is a non-nullable double, unlike every other id in this class, so it uses
        /// GetRefId and SetRefId instead of the nullable variants.
        /// </summary>
        public double GluePatrolInspId
        {
            // The cast turns the value GetRefId returns into double; the other id getters cast to
            // double? instead.
            get { return (double)this.GetRefId(GluePatrolInspIdProperty); }
            set { this.SetRefId(GluePatrolInspIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the parent link, registered against GluePatrolInspIdProperty; the field
        /// name differs from the GluePatrolInsp property it registers, so code referring to the
        /// registration must use this name.
        /// </summary>
        public static readonly RefEntityProperty<GluePatrolInsp> AdhesivePatrolInspProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.GluePatrolInsp, GluePatrolInspIdProperty);
        public GluePatrolInsp GluePatrolInsp
        {
            // The views InsSilkWeight and BaseClothWeightView read their values through this
            // navigation, so they depend on the parent reference being set.
            get { return this.GetRefEntity(AdhesivePatrolInspProperty); }
            set { this.SetRefEntity(AdhesivePatrolInspProperty, value); }
        }
        #endregion

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty VolumeIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.VolumeId, ReferenceType.Soft);
        /// <summary>
        /// Soft and nullable, so a detail can be held without any production volume; VolumeNo
        /// further down reads Volume.VolumeNo through this link.
        /// </summary>
        public double? VolumeId
        {
            // Uses the nullable getter so that a detail with no volume keeps its id as null
            // instead of a number.
            get { return (double?)this.GetRefNullableId(VolumeIdProperty); }
            set { this.SetRefNullableId(VolumeIdProperty, value); }
        }

        /// <summary>
        /// Bound to VolumeIdProperty, so the volume object and VolumeId describe the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionVolume> VolumeProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.Volume, VolumeIdProperty);
        public ProductionVolume Volume
        {
            get { return this.GetRefEntity(VolumeProperty); }
            set { this.SetRefEntity(VolumeProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<GluePatrolInspDetail>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// Stored string that nothing in this class keeps in step with the VolumeNo view, which is
        /// read from the referenced volume; the two can differ.
        /// </summary>
        public string VolumeNoSortie
        {
            get { return this.GetProperty(VolumeNoSortieProperty); }
            set { this.SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<GluePatrolInspDetail>.Register(e => e.Shift);
        /// <summary>
        /// Nullable enum, so null stands for a detail with no shift recorded rather than a default
        /// shift value.
        /// </summary>
        public WorkShift? Shift
        {
            get { return this.GetProperty(ShiftProperty); }
            set { this.SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 草坪型号
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> ModelProperty = P<GluePatrolInspDetail>.Register(e => e.Model);
        /// <summary>
        /// Model, SpecModel and ProductModel are three independent strings; nothing here derives
        /// one from another or from Item.
        /// </summary>
        public string Model
        {
            get { return this.GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecModelProperty = P<GluePatrolInspDetail>.Register(e => e.SpecModel);
        public string SpecModel
        {
            get { return this.GetProperty(SpecModelProperty); }
            set { this.SetProperty(SpecModelProperty, value); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<GluePatrolInspDetail>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return this.GetProperty(ProductModelProperty); }
            set { this.SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// 巡检单
        /// </summary>
        [Label("巡检单")]
        public static readonly Property<Double?> BillIdProperty = P<GluePatrolInspDetail>.Register(e => e.BillId);
        /// <summary>
        /// Held as a plain Double? value, not a registered reference, so there is no entity
        /// navigation to a bill and BillNo beside it is not derived from it.
        /// </summary>
        public Double? BillId
        {
            get { return this.GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// 巡检单号
        /// </summary>
        [Label("巡检单号")]
        public static readonly Property<string> BillNoProperty = P<GluePatrolInspDetail>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return this.GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// OQC
        /// </summary>
        [Label("OQC")]
        public static readonly Property<Boolean?> IsOqcProperty = P<GluePatrolInspDetail>.Register(e => e.IsOqc);
        /// <summary>
        /// Three-state flag: null means not set, which code testing for false will treat as a
        /// separate case.
        /// </summary>
        public Boolean? IsOqc
        {
            get { return this.GetProperty(IsOqcProperty); }
            set { this.SetProperty(IsOqcProperty, value); }
        }


        /// <summary>
        /// 脱力测试
        /// </summary>
        [Label("是否拔脱力测试")]
        public static readonly Property<Boolean?> IsPulloutProperty = P<GluePatrolInspDetail>.Register(e => e.IsPullout);
        /// <summary>
        /// Also nullable, like IsOqc and IsCustomerBill, whereas IsWhBackInsp, IsDebugNotice and
        /// IsReport are plain bool.
        /// </summary>
        public Boolean? IsPullout
        {
            get { return this.GetProperty(IsPulloutProperty); }
            set { this.SetProperty(IsPulloutProperty, value); }
        }





        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Soft);
        /// <summary>
        /// Soft, nullable item link; ItemCode, ItemName and Pileheight are views read through the
        /// Item it points to.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Bound to ItemIdProperty, so assigning an Item and assigning ItemId act on the same
        /// reference.
        /// </summary>
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<GluePatrolInspDetail>.Register(e => e.SilkName);
        public string SilkName
        {
            get { return this.GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// 标准草高
        /// </summary>
        [Label("标准草高")]
        public static readonly Property<decimal?> StandardHeightProperty = P<GluePatrolInspDetail>.Register(e => e.StandardHeight);
        /// <summary>
        /// Nullable decimal, so a missing standard height stays null rather than zero.
        /// </summary>
        public decimal? StandardHeight
        {
            get { return this.GetProperty(StandardHeightProperty); }
            set { this.SetProperty(StandardHeightProperty, value); }
        }

        /// <summary>
        /// 草丝克重
        /// </summary>
        [Label("草丝克重")]
        public static readonly Property<decimal> SilkWeightProperty = P<GluePatrolInspDetail>.Register(e => e.SilkWeight);
        /// <summary>
        /// Non-nullable decimal, so it cannot express an empty value; InsSilkWeight further down
        /// shows the parent's SilkWeight for comparison with this one.
        /// </summary>
        public decimal SilkWeight
        {
            get { return this.GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }

        /// <summary>
        /// 底布克重
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<string> BaseClothProperty = P<GluePatrolInspDetail>.Register(e => e.BaseCloth);
        /// <summary>
        /// Kept as text despite its label, so no numeric checks apply to it; BaseClothWeightView
        /// shows the parent's BaseClothWeight next to it.
        /// </summary>
        public string BaseCloth
        {
            get { return this.GetProperty(BaseClothProperty); }
            set { this.SetProperty(BaseClothProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.InspectorId, ReferenceType.Soft);
        /// <summary>
        /// Soft, nullable link to the inspecting employee; the Inspector entity property below is
        /// bound to this id.
        /// </summary>
        public double? InspectorId
        {
            get { return (double?)this.GetRefNullableId(InspectorIdProperty); }
            set { this.SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return this.GetRefEntity(InspectorProperty); }
            set { this.SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 胶水名称
        /// </summary>
        [Label("胶水名称")]
        public static readonly Property<string> GlueNameProperty = P<GluePatrolInspDetail>.Register(e => e.GlueName);
        /// <summary>
        /// Free text; nothing in this class ties it to an item or material record.
        /// </summary>
        public string GlueName
        {
            get { return this.GetProperty(GlueNameProperty); }
            set { this.SetProperty(GlueNameProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectDateProperty = P<GluePatrolInspDetail>.Register(e => e.InspectDate);
        /// <summary>
        /// Nullable timestamp of the first inspection; the recheck has its own RecheckInspecDate.
        /// </summary>
        public DateTime? InspectDate
        {
            get { return this.GetProperty(InspectDateProperty); }
            set { this.SetProperty(InspectDateProperty, value); }
        }

       

        /// <summary>
        /// 长度
        /// </summary>
        [Label("卷长")]
        public static readonly Property<decimal?> VolumeLongProperty = P<GluePatrolInspDetail>.Register(e => e.VolumeLong);
        /// <summary>
        /// Measured length; VolumeLongStd holds the standard length, and nothing in this class
        /// compares the two.
        /// </summary>
        public decimal? VolumeLong
        {
            get { return this.GetProperty(VolumeLongProperty); }
            set { this.SetProperty(VolumeLongProperty, value); }
        }
        
        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal?> ExceptionQtyProperty = P<GluePatrolInspDetail>.Register(e => e.ExceptionQty);
        /// <summary>
        /// Nullable decimal, so a count that was never entered stays null instead of zero.
        /// </summary>
        public decimal? ExceptionQty
        {
            get { return this.GetProperty(ExceptionQtyProperty); }
            set { this.SetProperty(ExceptionQtyProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<GluePatrolInspDetail>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable result of the first inspection; GetIsCanRecheck compares it with NG, and a null
        /// result never matches.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<GluePatrolInspDetail>.Register(e => e.DefectCodes);
        /// <summary>
        /// Declared limit of 2000 characters for the stored code list; the display counterpart
        /// JoinDefectCodes declares no limit.
        /// </summary>
        public string DefectCodes
        {
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// 缺陷分类
        /// </summary>
        [Label("缺陷分类")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCategoryCodeProperty = P<GluePatrolInspDetail>.Register(e => e.DefectCategoryCode);
        /// <summary>
        /// Also limited to 2000 characters; JoinDefectCategoryDesc holds the matching display text.
        /// </summary>
        public string DefectCategoryCode
        {
            get { return this.GetProperty(DefectCategoryCodeProperty); }
            set { this.SetProperty(DefectCategoryCodeProperty, value); }
        }

       
        /// <summary>
        /// 缺陷代码显示
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<GluePatrolInspDetail>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// Display string stored separately from DefectCodes; nothing here builds it from the
        /// codes.
        /// </summary>
        public string JoinDefectCodes
        {
            get { return this.GetProperty(JoinDefectCodesProperty); }
            set { this.SetProperty(JoinDefectCodesProperty, value); }
        }
       


        /// <summary>
        /// 缺陷描述显示
        /// </summary>
        [Label("缺陷代码描述")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinDefectDescProperty = P<GluePatrolInspDetail>.Register(e => e.JoinDefectDesc);
        /// <summary>
        /// Limited to 1000 characters, half the limit of DefectCodes, DefectCategoryCode and
        /// DefectDescription.
        /// </summary>
        public string JoinDefectDesc
        {
            get { return this.GetProperty(JoinDefectDescProperty); }
            set { this.SetProperty(JoinDefectDescProperty, value); }
        }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<GluePatrolInspDetail>.Register(e => e.DefectDescription);
        /// <summary>
        /// Limited to 2000 characters; JoinDefectDescription and JoinDisplayDefectDesc are separate
        /// properties that this class does not fill from it.
        /// </summary>
        public string DefectDescription
        {
            get { return this.GetProperty(DefectDescriptionProperty); }
            set { this.SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> JoinDefectDescriptionProperty = P<GluePatrolInspDetail>.Register(e => e.JoinDefectDescription);
        /// <summary>
        /// The only accessor carrying its own Label, repeating the Label already on the
        /// registration field above.
        /// </summary>
        [Label("缺陷描述")]
        public string JoinDefectDescription
        {
            get { return this.GetProperty(JoinDefectDescriptionProperty); }
            set { this.SetProperty(JoinDefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 缺陷分类描述
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinDefectCategoryDescProperty = P<GluePatrolInspDetail>.Register(e => e.JoinDefectCategoryDesc);
        public string JoinDefectCategoryDesc
        {
            get { return this.GetProperty(JoinDefectCategoryDescProperty); }
            set { this.SetProperty(JoinDefectCategoryDescProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty = P<GluePatrolInspDetail>.Register(e => e.ProcessMode);
        /// <summary>
        /// Nullable; only the StopChecking value takes part in GetIsCanRecheck, and a null mode
        /// never satisfies that branch.
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode
        {
            get { return this.GetProperty(ProcessModeProperty); }
            set { this.SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<String> ResponsibleProperty = P<GluePatrolInspDetail>.Register(e => e.Responsible);
        /// <summary>
        /// Stored as a string, not an employee reference, so no entity navigation exists for the
        /// handler; JoinResponsible holds the display text.
        /// </summary>
        public String Responsible
        {
            get { return this.GetProperty(ResponsibleProperty); }
            set { this.SetProperty(ResponsibleProperty, value); }
        }

        /// <summary>
        /// 处理人显示
        /// </summary>
        [Label("处理人")]
        public static readonly Property<String> JoinResponsibleProperty = P<GluePatrolInspDetail>.Register(e => e.JoinResponsible);
        public String JoinResponsible
        {
            get { return this.GetProperty(JoinResponsibleProperty); }
            set { this.SetProperty(JoinResponsibleProperty, value); }
        }

        /// <summary>
        /// 是否提仓返检
        /// </summary>
        [Label("是否提仓返检")]
        public static readonly Property<Boolean> IsWhBackInspProperty = P<GluePatrolInspDetail>.Register(e => e.IsWhBackInsp);
        /// <summary>
        /// Non-nullable; when true it makes the detail eligible for recheck whatever the result or
        /// state, unless a recheck date is already set.
        /// </summary>
        public Boolean IsWhBackInsp
        {
            get { return this.GetProperty(IsWhBackInspProperty); }
            set { this.SetProperty(IsWhBackInspProperty, value); }
        }

        /// <summary>
        /// 是否客户验货单
        /// </summary>
        [Label("是否客户验货")]
        public static readonly Property<Boolean?> IsCustomerBillProperty = P<GluePatrolInspDetail>.Register(e => e.IsCustomerBill);
        /// <summary>
        /// Nullable, so null and false are distinct values.
        /// </summary>
        public Boolean? IsCustomerBill
        {
            get { return this.GetProperty(IsCustomerBillProperty); }
            set { this.SetProperty(IsCustomerBillProperty, value); }
        }
        #region 复检信息

        /// <summary>
        /// 是否满足复检条件
        /// </summary>
        [Label("是否可复检")]
        public static readonly Property<bool> IsCanRecheckProperty = P<GluePatrolInspDetail>.RegisterReadOnly(e => e.IsCanRecheck, p => p.GetIsCanRecheck());

        /// <summary>
        /// No setter: the value comes from GetIsCanRecheck through the RegisterReadOnly
        /// registration above, so it cannot be assigned directly.
        /// </summary>
        public bool IsCanRecheck
        {
            get { return this.GetProperty(IsCanRecheckProperty); }
        }

        /// <summary>
        /// Works as an ordered rule list where the first matching rule decides. A recorded recheck
        /// date blocks everything; next, an inspected NG detail with StopChecking qualifies; next,
        /// a warehouse-return detail qualifies; anything else does not. Example: no recheck date,
        /// State Inspected, result NG, mode StopChecking gives true.
        /// </summary>
        public bool GetIsCanRecheck()
        {
            // Checked first so that a detail already rechecked never qualifies again: with
            // IsWhBackInsp true and RecheckInspecDate set, the result is false.
            if (this.RecheckInspecDate != null)
            {
                return false;
            }

            ///任何时候，处理方式为停止生产，并且巡检结果为不合格中 
            if (this.State == GluePatrolInspState.Inspected && this.InspectionResult == CYVIVO.Common.InspectionResult.NG && this.ProcessMode == ZENNOTIAProcessMode.StopChecking)
            {
                // All three comparisons must hold; because InspectionResult and ProcessMode are
                // nullable, a null in either makes this branch fail.
                return true;
            }

            if (this.IsWhBackInsp == true)
            {
                // Reached only when the previous branch did not match, so a warehouse-return
                // detail qualifies whatever its State, result or mode.
                return true;
            }

            // Example: no recheck date, State Inspected, result NG, a mode other than StopChecking
            // and IsWhBackInsp false all fall through to here and give false.
            return false;
        }


        /// <summary>
        /// 复检结果
        /// </summary>
        [Label("复检结果")]
        public static readonly Property<InspectionResult?> RecheckResultProperty = P<GluePatrolInspDetail>.Register(e => e.RecheckResult);
        /// <summary>
        /// Nullable outcome of the recheck; GetIsCanRecheck does not read it, only
        /// RecheckInspecDate.
        /// </summary>
        public InspectionResult? RecheckResult
        {
            get { return this.GetProperty(RecheckResultProperty); }
            set { this.SetProperty(RecheckResultProperty, value); }
        }
        /// <summary>
        /// 复检员
        /// </summary>
        [Label("复检员")]
        public static readonly IRefIdProperty RecheckInspectorIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.RecheckInspectorId, ReferenceType.Soft);
        /// <summary>
        /// Soft, nullable link to the rechecking employee; RecheckInspectorName further down reads
        /// its Name through this reference.
        /// </summary>
        public double? RecheckInspectorId
        {
            get { return (double?)this.GetRefNullableId(RecheckInspectorIdProperty); }
            set { this.SetRefNullableId(RecheckInspectorIdProperty, value); }
        }

        /// <summary>
        /// 复检员
        /// </summary>
        public static readonly RefEntityProperty<Employee> RecheckInspectorProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.RecheckInspector, RecheckInspectorIdProperty);
        public Employee RecheckInspector
        {
            get { return this.GetRefEntity(RecheckInspectorProperty); }
            set { this.SetRefEntity(RecheckInspectorProperty, value); }
        }

        /// <summary>
        /// 复检时间
        /// </summary>
        [Label("复检时间")]
        public static readonly Property<DateTime?> RecheckInspecDateProperty = P<GluePatrolInspDetail>.Register(e => e.RecheckInspecDate);
        /// <summary>
        /// Setting any value here makes GetIsCanRecheck return false from its first check onward.
        /// </summary>
        public DateTime? RecheckInspecDate
        {
            get { return this.GetProperty(RecheckInspecDateProperty); }
            set { this.SetProperty(RecheckInspecDateProperty, value); }
        }

        #endregion
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<GluePatrolInspState> StateProperty = P<GluePatrolInspDetail>.Register(e => e.State);
        /// <summary>
        /// Non-nullable state; GetIsCanRecheck needs Inspected for its NG and StopChecking branch.
        /// </summary>
        public GluePatrolInspState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }


        /// <summary>
        /// 车间ID
        /// </summary>
        [Label("车间")]
        [Required]
        public static readonly IRefIdProperty WorkShopIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.WorkShopId);
        /// <summary>
        /// Required sits on the id registration and no ReferenceType is given, unlike the Soft
        /// links; the accessor type remains double?, so a missing workshop can still be held in
        /// memory.
        /// </summary>
        public double? WorkShopId
        {
            get { return (double?)this.GetRefNullableId(WorkShopIdProperty); }
            set { this.SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<WorkShop> WorkShopProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public WorkShop WorkShop
        {
            get { return this.GetRefEntity(WorkShopProperty); }
            set { this.SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// 班组ID
        /// </summary>
        [Label("班组")]
        [Required]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.WorkGroupId);
        /// <summary>
        /// Same pattern as WorkShopId: marked Required on the registration with a nullable id
        /// accessor.
        /// </summary>
        public double? WorkGroupId
        {
            get { return (double?)this.GetRefNullableId(WorkGroupIdProperty); }
            set { this.SetRefNullableId(WorkGroupIdProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return this.GetRefEntity(WorkGroupProperty); }
            set { this.SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.ProcessId, ReferenceType.Soft);
        /// <summary>
        /// Soft, nullable link to the process; the Process entity property below is bound to this
        /// id.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }


        /// <summary>
        /// 背胶线
        /// </summary>
        [Label("背胶线")]
        public static readonly IRefIdProperty LineIdProperty = P<GluePatrolInspDetail>.RegisterRefId(e => e.LineId, ReferenceType.Soft);
        /// <summary>
        /// Soft, nullable link to the line resource; LineName further down reads Line.Name through
        /// it.
        /// </summary>
        public double? LineId
        {
            get { return (double?)this.GetRefNullableId(LineIdProperty); }
            set { this.SetRefNullableId(LineIdProperty, value); }
        }

        /// <summary>
        /// 背胶线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<GluePatrolInspDetail>.RegisterRef(e => e.Line, LineIdProperty);
        public WipResource Line
        {
            get { return this.GetRefEntity(LineProperty); }
            set { this.SetRefEntity(LineProperty, value); }
        }


     

        /// <summary>
        /// 主标签
        /// </summary>
        [Label("主标签")]
        public static readonly Property<String> ParentLabelProperty = P<GluePatrolInspDetail>.Register(e => e.ParentLabel);
        /// <summary>
        /// ParentLabel and LabelNo are independent strings; nothing in this class relates one label
        /// to the other.
        /// </summary>
        public String ParentLabel
        {
            get { return this.GetProperty(ParentLabelProperty); }
            set { this.SetProperty(ParentLabelProperty, value); }
        }

        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<String> LabelNoProperty = P<GluePatrolInspDetail>.Register(e => e.LabelNo);
        public String LabelNo
        {
            get { return this.GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 是否生成调试异常通知单
        /// </summary>
        [Label("已生成异常通知单")]
        public static readonly Property<Boolean> IsDebugNoticeProperty = P<GluePatrolInspDetail>.Register(e => e.IsDebugNotice);
        /// <summary>
        /// Plain bool, so an unset flag and a false flag cannot be told apart.
        /// </summary>
        public Boolean IsDebugNotice
        {
            get { return this.GetProperty(IsDebugNoticeProperty); }
            set { this.SetProperty(IsDebugNoticeProperty, value); }
        }

        /// <summary>
        /// 簇绒机台号
        /// </summary>
        [Label("簇绒机台")]
        public static readonly Property<String> TuftingMachineProperty = P<GluePatrolInspDetail>.Register(e => e.TuftingMachine);
        /// <summary>
        /// Stored as a string rather than a resource reference, unlike Line.
        /// </summary>
        public String TuftingMachine
        {
            get { return this.GetProperty(TuftingMachineProperty); }
            set { this.SetProperty(TuftingMachineProperty, value); }
        }

        /// <summary>
        /// 标准长度
        /// </summary>
        [Label("标准卷长")]
        public static readonly Property<decimal?> VolumeLongStdProperty = P<GluePatrolInspDetail>.Register(e => e.VolumeLongStd);
        /// <summary>
        /// Standard length held alongside the measured VolumeLong; both are nullable decimals.
        /// </summary>
        public decimal? VolumeLongStd
        {
            get { return this.GetProperty(VolumeLongStdProperty); }
            set { this.SetProperty(VolumeLongStdProperty, value); }
        }

        /// <summary>
        /// 底背组合系数
        /// </summary>
        [Label("底背组合系数")]
        public static readonly Property<decimal?> CoefProperty = P<GluePatrolInspDetail>.Register(e => e.Coef);
        /// <summary>
        /// Numeric coefficient; ClothLayer further down carries the same label but is a string, and
        /// nothing here keeps the two in step.
        /// </summary>
        public decimal? Coef
        {
            get { return this.GetProperty(CoefProperty); }
            set { this.SetProperty(CoefProperty, value); }
        }


        /// <summary>
        /// 上料时间
        /// </summary>
        [Label("上料时间")]
        public static readonly Property<DateTime?> LoadItemTimeProperty = P<GluePatrolInspDetail>.Register(e => e.LoadItemTime);
        public DateTime? LoadItemTime
        {
            get { return this.GetProperty(LoadItemTimeProperty); }
            set { this.SetProperty(LoadItemTimeProperty, value); }
        }

        /// <summary>
        /// 报工时间
        /// </summary>
        [Label("报工时间")]
        public static readonly Property<DateTime?> ReportTimeProperty = P<GluePatrolInspDetail>.Register(e => e.ReportTime);
        /// <summary>
        /// Nullable timestamp; IsReport below is a separate bool that this class does not set from
        /// it.
        /// </summary>
        public DateTime? ReportTime
        {
            get { return this.GetProperty(ReportTimeProperty); }
            set { this.SetProperty(ReportTimeProperty, value); }
        }

        /// <summary>
        /// 是否报工
        /// </summary>
        [Label("是否报工")]
        public static readonly Property<Boolean> IsReportProperty = P<GluePatrolInspDetail>.Register(e => e.IsReport);
        /// <summary>
        /// Plain bool; nothing here sets it when ReportTime is assigned.
        /// </summary>
        public Boolean IsReport
        {
            get { return this.GetProperty(IsReportProperty); }
            set { this.SetProperty(IsReportProperty, value); }
        }


        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty = P<GluePatrolInspDetail>.Register(e => e.GrassVolumeType);
        public GrassVolumeType? GrassVolumeType
        {
            get { return this.GetProperty(GrassVolumeTypeProperty); }
            set { this.SetProperty(GrassVolumeTypeProperty, value); }
        }


        /// <summary>
        /// 是否返工返修
        /// </summary>
        [Label("是否返工返修")]
        public static readonly Property<YesNo?> IsReworkProperty = P<GluePatrolInspDetail>.Register(e => e.IsRework);
        /// <summary>
        /// Uses the YesNo? enum rather than bool, so it has a null state as well as the enum
        /// values.
        /// </summary>
        public YesNo? IsRework
        {
            get { return this.GetProperty(IsReworkProperty); }
            set { this.SetProperty(IsReworkProperty, value); }
        }


        #region 只读

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<GluePatrolInspDetail>.RegisterView(e => e.VolumeNo, p => p.Volume.VolumeNo);
        /// <summary>
        /// View read through the Volume reference, with no setter; when no volume is linked, this
        /// has nothing to read.
        /// </summary>
        public string VolumeNo
        {
            get { return this.GetProperty(VolumeNoProperty); }
        }

        /// <summary>
        /// 复检员名称
        /// </summary>
        [Label("复检员")]
        public static readonly Property<string> RecheckInspectorNameProperty = P<GluePatrolInspDetail>.RegisterView(e => e.RecheckInspectorName, p => p.RecheckInspector.Name);
        /// <summary>
        /// View through RecheckInspector.Name, so it follows the recheck inspector reference and
        /// cannot be assigned.
        /// </summary>
        public string RecheckInspectorName
        {
            get { return this.GetProperty(RecheckInspectorNameProperty); }
        }

        /// <summary>
        /// 背胶线名称
        /// </summary>
        [Label("背胶线")]
        public static readonly Property<string> LineNameProperty = P<GluePatrolInspDetail>.RegisterView(e => e.LineName, p => p.Line.Name);
        /// <summary>
        /// View through Line.Name, read from the referenced line resource.
        /// </summary>
        public string LineName
        {
            get { return this.GetProperty(LineNameProperty); }
        }

        /// <summary>
        /// 理论纱耗和底布
        /// </summary>
        [Label("理论纱耗和底布")]
        public static readonly Property<string> TheoryYarnCostProperty = P<GluePatrolInspDetail>.Register(e => e.TheoryYarnCost);
        /// <summary>
        /// Although inside the read-only region, it is registered with Register and has a setter,
        /// so it is stored and writable like the fields above; ClothLayer is the same.
        /// </summary>
        public string TheoryYarnCost
        {
            get { return this.GetProperty(TheoryYarnCostProperty); }
            set { this.SetProperty(TheoryYarnCostProperty, value); }
        }

        /// <summary>
        /// 底背组合系数
        /// </summary>
        [Label("底背组合系数")]
        public static readonly Property<string> ClothLayerProperty = P<GluePatrolInspDetail>.Register(e => e.ClothLayer);
        /// <summary>
        /// Text counterpart labelled like Coef; the two are set separately.
        /// </summary>
        public string ClothLayer
        {
            get { return this.GetProperty(ClothLayerProperty); }
            set { this.SetProperty(ClothLayerProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<GluePatrolInspDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Registered as a view over Item.Code, so its value follows the linked Item.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<GluePatrolInspDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// View over Item.Name; like ItemCode it depends on ItemId being set.
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// 标准草丝克重
        /// </summary>
        [Label("草丝克重")]
        public static readonly Property<decimal> InsSilkWeightProperty = P<GluePatrolInspDetail>.RegisterView(e => e.InsSilkWeight, p => p.GluePatrolInsp.SilkWeight);
        /// <summary>
        /// Reads SilkWeight from the parent GluePatrolInsp, giving the bill-level value next to
        /// this detail's own SilkWeight.
        /// </summary>
        public decimal InsSilkWeight
        {
            get { return this.GetProperty(InsSilkWeightProperty); }
        }

        

        /// <summary>
        /// 底布克重
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<string> BaseClothWeightViewProperty = P<GluePatrolInspDetail>.RegisterView(e => e.BaseClothWeightView, p => p.GluePatrolInsp.BaseClothWeight);
        /// <summary>
        /// Reads BaseClothWeight from the parent GluePatrolInsp; the detail's own BaseCloth is
        /// stored separately.
        /// </summary>
        public string BaseClothWeightView
        {
            get { return this.GetProperty(BaseClothWeightViewProperty); }
        }

        /// <summary>
        /// 草高范围 9.00~13.00
        /// </summary>
        [Label("草高")]
        public static readonly Property<string> PileheightProperty = P<GluePatrolInspDetail>.RegisterView(e => e.Pileheight, p => p.Item.Pileheight);
        /// <summary>
        /// Reads Pileheight from the linked Item as a string, so any range it holds is text and is
        /// not parsed here.
        /// </summary>
        public string Pileheight
        {
            get { return this.GetProperty(PileheightProperty); }
        }
       #endregion

       #region 不映射的字段
        /// <summary>
        /// 手动输入的缺陷描述
        /// </summary>
        [Label("手动输入的缺陷描述")]
        public static readonly Property<string> JoinDisplayDefectDescProperty = P<GluePatrolInspDetail>.Register(e => e.JoinDisplayDefectDesc);
        /// <summary>
        /// Stored separately from JoinDefectDesc and DefectDescription; nothing in this class
        /// copies between them.
        /// </summary>
        public string JoinDisplayDefectDesc
        {
            get { return this.GetProperty(JoinDisplayDefectDescProperty); }
            set { this.SetProperty(JoinDisplayDefectDescProperty, value); }
        }
       #endregion

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqDontMapProperty = P<GluePatrolInspDetail>.Register(e => e.SeqDontMap);
        /// <summary>
        /// Plain int registered with Register like the stored fields, but placed outside the region
        /// above; nothing here assigns it.
        /// </summary>
        public int SeqDontMap
        {
            get { return this.GetProperty(SeqDontMapProperty); }
            set { this.SetProperty(SeqDontMapProperty, value); }
        }

        #endregion
    }
}
