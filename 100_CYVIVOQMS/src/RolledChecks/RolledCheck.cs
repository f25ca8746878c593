/*
 * Holds one roll inspection record as a root data entity. Its values live in the base class's
 * property store and are reached through static property descriptors registered once per type with
 * P<RolledCheck>. Each CLR property is a thin wrapper: getters call GetProperty or GetRefEntity,
 * and setters call SetProperty or a reference-id setter, so this class keeps no backing fields.
 * References come in pairs, a numeric id property plus an entity property registered against that
 * id. Several read-only view properties are declared by a path through those references, so their
 * values depend on the matching reference being set.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Employees;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Web.QMS.RolledChecks.Enums;
using System;
using System.Linq.Expressions;
using System.Reflection;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.QMS.RolledChecks
{
    /// <summary>
    /// 打卷检验 申请单 
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(RolledCheckCriterias.RolledCheckCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "打卷检验单号配置项", "打卷检验单号配置规则")]
    [Label("打卷检验")]
    public class RolledCheck : DataEntity
    {
        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Domain.Property<string> CheckNoProperty = P<RolledCheck>.Register(e => e.CheckNo);
        /// <summary>
        /// Inspection number, stored as plain text. The class attributes tie the entity to a number
        /// configuration rule, but nothing in this class assigns the value.
        /// </summary>
        public string CheckNo
        {
            // Reads through the static descriptor rather than a field, so the value shown is
            // whatever the base class store holds for CheckNoProperty.
            get { return GetProperty(CheckNoProperty); }
            set { SetProperty(CheckNoProperty, value); }
        }


        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Domain.Property<RolledCheckType?> BillTypeProperty = P<RolledCheck>.Register(e => e.BillType);
        /// <summary>
        /// Nullable enum, so a record can exist with no bill type chosen; nothing in this class
        /// supplies a default.
        /// </summary>
        public RolledCheckType? BillType
        {
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Domain.Property<string> ContractNoProperty = P<RolledCheck>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }


        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Domain.Property<string> ProductionNoteNoProperty = P<RolledCheck>.RegisterView(e => e.ProductionNoteNo, e => e.ProductionNote.No);
        /// <summary>
        /// Read-only view whose descriptor is registered with the path ProductionNote.No, so it
        /// follows the referenced production note. There is no setter; to change it, change
        /// ProductionNoteId or ProductionNote instead.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }




        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly Domain.IRefIdProperty ProductionNoteIdProperty = P<RolledCheck>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the production note reference. ProductionNoteProperty is registered against
        /// ProductionNoteIdProperty, so this id and that entity describe one link.
        /// </summary>
        public double? ProductionNoteId
        {
            // The stored id comes back untyped and is cast to double?, so it must be a boxed
            // double or null for the cast to succeed.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// Entity half of the reference, registered with ProductionNoteIdProperty as its id, which
        /// pairs the two properties.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<RolledCheck>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            // Returns the production note the reference points at; ProductionNoteNo reads its No
            // through this same link.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Domain.Property<string> CustomerNameProperty = P<RolledCheck>.Register(e => e.CustomerName);
        /// <summary>
        /// Customer name is a plain stored string. Unlike ProductionNoteNo, it is not derived from
        /// the production note, so it must be set on its own.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }


        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Domain.Property<string> ProductModelProperty = P<RolledCheck>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Domain.Property<string> VolumeNoProperty = P<RolledCheck>.Register(e => e.VolumeNo);
        /// <summary>
        /// Roll number for the inspected roll, kept as free text with no format check here.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Domain.Property<string> SikllNameProperty = P<RolledCheck>.Register(e => e.SikllName);
        public string SikllName
        {
            get { return GetProperty(SikllNameProperty); }
            set { SetProperty(SikllNameProperty, value); }
        }





        /// <summary>
        /// 标准卷长
        /// </summary>
        [Label("标准卷长")]
        public static readonly Domain.Property<string> TureVolumeLongProperty = P<RolledCheck>.Register(e => e.TureVolumeLong);
        /// <summary>
        /// Standard roll length is held as a string, while the measured VolumeLong is decimal?.
        /// Comparing the two needs a conversion that this class does not make.
        /// </summary>
        public string TureVolumeLong
        {
            get { return GetProperty(TureVolumeLongProperty); }
            set { SetProperty(TureVolumeLongProperty, value); }
        }
        /// <summary>      
        /// 标准幅宽
        /// </summary>
        [Label("标准幅宽")]
        public static readonly Domain.Property<string> TureVolumeWidthProperty = P<RolledCheck>.Register(e => e.TureVolumeWidth);
        /// <summary>
        /// Standard width is also text, paired with the measured decimal VolumeWidth.
        /// </summary>
        public string TureVolumeWidth
        {
            get { return GetProperty(TureVolumeWidthProperty); }
            set { SetProperty(TureVolumeWidthProperty, value); }
        }





        /// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品")]
        public static readonly Domain.IRefIdProperty ProductIdProperty = P<RolledCheck>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the product reference. ProductProperty is registered against
        /// ProductIdProperty, and ProductCode and ProductName read through the Product link.
        /// </summary>
        public double? ProductId
        {
            // The value is read with GetRefId and cast to double?, so the stored value must be a
            // boxed double or null.
            get { return (double?)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// Binds the Item reference to ProductIdProperty, so the id and the entity form one link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<RolledCheck>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }


        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Domain.Property<string> ProductCodeProperty = P<RolledCheck>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// View over Product.Code with no setter. It reflects whatever Product the record
        /// references.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Domain.Property<string> ProductNameProperty = P<RolledCheck>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// View over Product.Name, read-only for the same reason as ProductCode.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 卷径
        /// </summary>
        [Label("卷径")]
        public static readonly Domain.Property<string> VolumeDiameterProperty = P<RolledCheck>.Register(e => e.VolumeDiameter);
        /// <summary>
        /// Roll diameter is text; PreDiameter is another text field, and neither is parsed in this
        /// class.
        /// </summary>
        public string VolumeDiameter
        {
            get { return GetProperty(VolumeDiameterProperty); }
            set { SetProperty(VolumeDiameterProperty, value); }
        }

        /// <summary>
        /// 包装
        /// </summary>
        [Label("包装")]
        public static readonly Domain.Property<PackgeEnum?> PackgeProperty = P<RolledCheck>.Register(e => e.Packge);
        /// <summary>
        /// Nullable package enum; null means no package has been chosen.
        /// </summary>
        public PackgeEnum? Packge
        {
            get { return GetProperty(PackgeProperty); }
            set { SetProperty(PackgeProperty, value); }
        }

        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Domain.Property<JudgeEnum?> JudgeProperty = P<RolledCheck>.Register(e => e.Judge);
        /// <summary>
        /// First judgement, a nullable JudgeEnum. It is kept separately from JudgeResultEnum, which
        /// holds the re-judgement.
        /// </summary>
        public JudgeEnum? Judge
        {
            get { return GetProperty(JudgeProperty); }
            set { SetProperty(JudgeProperty, value); }
        }




        /// <summary>
        /// 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly Domain.IRefIdProperty InspectorIdProperty = P<RolledCheck>.RegisterRefId(e => e.InspectorId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the inspector reference, read and written through the nullable reference-id
        /// accessors.
        /// </summary>
        public double? InspectorId
        {
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// The Required attribute is placed on the entity reference field rather than on
        /// InspectorIdProperty. The Label repeats the id field's caption.
        /// </summary>
        [Label("检验员")]
        [Required]
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<RolledCheck>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// Inspector employee; InspectorName is a view through this link to Inspector.Name.
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Domain.Property<DateTime?> InspecteTimeProperty = P<RolledCheck>.Register(e => e.InspecteTime);
        /// <summary>
        /// Inspection time is nullable, so a record that has not been checked can leave it null;
        /// nothing in this class stamps it.
        /// </summary>
        public DateTime? InspecteTime
        {
            get { return GetProperty(InspecteTimeProperty); }
            set { SetProperty(InspecteTimeProperty, value); }
        }

        /// <summary>
        /// 提交人Id
        /// </summary>
        [Label("提交人")]
        public static readonly Domain.IRefIdProperty SumbitIdProperty = P<RolledCheck>.RegisterRefId(e => e.SumbitId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the submitter reference; SumbitProperty is registered against it.
        /// </summary>
        public double? SumbitId
        {
            get { return (double?)GetRefNullableId(SumbitIdProperty); }
            set { SetRefNullableId(SumbitIdProperty, value); }
        }
        /// <summary>
        /// Pairs the submitter Employee with SumbitIdProperty. Unlike InspectorProperty, it carries
        /// no Required attribute.
        /// </summary>
        public static readonly RefEntityProperty<Employee> SumbitProperty = P<RolledCheck>.RegisterRef(e => e.Sumbit, SumbitIdProperty);
        public Employee Sumbit
        {
            get { return GetRefEntity(SumbitProperty); }
            set { SetRefEntity(SumbitProperty, value); }
        }
        /// <summary>
        /// 提交时间
        /// </summary>
        [Label("提交时间")]
        public static readonly Domain.Property<DateTime?> SumbitTimeProperty = P<RolledCheck>.Register(e => e.SumbitTime);
        /// <summary>
        /// Submission time, nullable and not set by this class.
        /// </summary>
        public DateTime? SumbitTime
        {
            get { return GetProperty(SumbitTimeProperty); }
            set { SetProperty(SumbitTimeProperty, value); }
        }


        /// <summary>
        /// 检验状态
        /// </summary>
        [Required]
        [Label("检验状态")]
        public static readonly Domain.Property<InspectionStatusEnum> InspectionStatusProperty = P<RolledCheck>.Register(e => e.InspectionStatus);
        /// <summary>
        /// Not nullable, unlike most enums in this class, and marked Required.
        /// </summary>
        public InspectionStatusEnum InspectionStatus
        {
            get { return this.GetProperty(InspectionStatusProperty); }
            set { this.SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Domain.Property<Core.Inspections.InspectionType> InspectionTypeProperty = P<RolledCheck>.Register(e => e.InspectionType);
        /// <summary>
        /// Also a non-nullable enum, but with no Required attribute. The type is qualified with
        /// Core.Inspections to pick the InspectionType from that namespace.
        /// </summary>
        public Core.Inspections.InspectionType InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }



        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台")]
        public static readonly Domain.IRefIdProperty WipResourceIdProperty = P<RolledCheck>.RegisterRefId(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the machine reference; WipResourceProperty is bound to it.
        /// </summary>
        public double? WipResourceId
        {
            get { return (double?)GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        /// <summary>
        /// The machine and the back-glue machine both reference WipResource through separate id
        /// properties, so the two links are set independently.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<RolledCheck>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }


        /// <summary>
        /// 背胶机台Id
        /// </summary>
        [Label("背胶机台")]
        public static readonly Domain.IRefIdProperty BackGlueWipResourceIdProperty = P<RolledCheck>.RegisterRefId(e => e.BackGlueWipResourceId, ReferenceType.Normal);
        /// <summary>
        /// Back-glue machine id, separate from WipResourceId; nothing here stops both from pointing
        /// at the same resource.
        /// </summary>
        public double? BackGlueWipResourceId
        {
            get { return (double?)GetRefNullableId(BackGlueWipResourceIdProperty); }
            set { SetRefNullableId(BackGlueWipResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> BackGlueWipResourceProperty = P<RolledCheck>.RegisterRef(e => e.BackGlueWipResource, BackGlueWipResourceIdProperty);
        public WipResource BackGlueWipResource
        {
            get { return GetRefEntity(BackGlueWipResourceProperty); }
            set { SetRefEntity(BackGlueWipResourceProperty, value); }
        }


        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Domain.Property<ZENNOTIAProcessMode?> HandleSchemeProperty = P<RolledCheck>.Register(e => e.HandleScheme);
        /// <summary>
        /// Processing plan as a nullable ZENNOTIAProcessMode; null means no plan has been chosen.
        /// </summary>
        public ZENNOTIAProcessMode? HandleScheme
        {
            get { return GetProperty(HandleSchemeProperty); }
            set { SetProperty(HandleSchemeProperty, value); }
        }

        /// <summary>
        /// 处理人Id集合
        /// </summary>
        [Label("处理人Id集合")]
        public static readonly Domain.Property<string> ResponsibleProperty = P<RolledCheck>.Register(e => e.Responsible);
        /// <summary>
        /// A single string described as a collection of handler ids. This class defines no
        /// separator or parsing, so any code reading it must agree on the format.
        /// </summary>
        public string Responsible
        {
            get { return this.GetProperty(ResponsibleProperty); }
            set { this.SetProperty(ResponsibleProperty, value); }
        }

        /// <summary>
        /// 处理人集合
        /// </summary>
        [Label("处理人集合")]
        public static readonly Domain.Property<string> JoinResponsibleProperty = P<RolledCheck>.Register(e => e.JoinResponsible);
        /// <summary>
        /// Companion text described as the handler names. It is set on its own and not derived from
        /// Responsible, so the two stay consistent only if callers update both.
        /// </summary>
        public string JoinResponsible
        {
            get { return this.GetProperty(JoinResponsibleProperty); }
            set { this.SetProperty(JoinResponsibleProperty, value); }
        }

        /// <summary>
        /// 复判结果
        /// </summary>
        [Label("复判")]
        public static readonly Domain.Property<JudgeResultEnum?> JudgeResultEnumProperty = P<RolledCheck>.Register(e => e.JudgeResultEnum);
        /// <summary>
        /// Re-judgement result, stored apart from Judge, so writing one does not change the other.
        /// </summary>
        public JudgeResultEnum? JudgeResultEnum
        {
            get { return this.GetProperty(JudgeResultEnumProperty); }
            set { this.SetProperty(JudgeResultEnumProperty, value); }
        }

        /// <summary>
        /// 复判人Id
        /// </summary>
        [Label("复判人")]
        public static readonly Domain.IRefIdProperty ReInspectorIdProperty = P<RolledCheck>.RegisterRefId(e => e.ReInspectorId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the re-inspector reference; ReInspectorProperty is registered against it.
        /// </summary>
        public double? ReInspectorId
        {
            get { return (double?)GetRefNullableId(ReInspectorIdProperty); }
            set { SetRefNullableId(ReInspectorIdProperty, value); }
        }
        /// <summary>
        /// Re-inspector Employee. Unlike Inspector and Sumbit, it has no matching name view
        /// property in this class.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReInspectorProperty = P<RolledCheck>.RegisterRef(e => e.ReInspector, ReInspectorIdProperty);
        public Employee ReInspector
        {
            get { return GetRefEntity(ReInspectorProperty); }
            set { SetRefEntity(ReInspectorProperty, value); }
        }

        /// <summary>
        /// 复判时间
        /// </summary>
        [Label("复判时间")]
        public static readonly Domain.Property<DateTime?> ReDateProperty = P<RolledCheck>.Register(e => e.ReDate);
        /// <summary>
        /// Re-judgement time, nullable and not set by this class.
        /// </summary>
        public DateTime? ReDate
        {
            get { return this.GetProperty(ReDateProperty); }
            set { this.SetProperty(ReDateProperty, value); }
        }



        /// <summary>
        /// 预估卷径(m)
        /// </summary>
        [Label("预估卷径(m)")]
        public static readonly Domain.Property<string> PreDiameterProperty = P<RolledCheck>.Register(e => e.PreDiameter);
        /// <summary>
        /// Estimated diameter is text even though its label gives a unit of metres; nothing
        /// converts it here.
        /// </summary>
        public string PreDiameter
        {
            get { return GetProperty(PreDiameterProperty); }
            set { SetProperty(PreDiameterProperty, value); }
        }
        /// <summary>
        /// 毯面外观
        /// </summary>
        [Label("毯面外观")]
        public static readonly Domain.Property<InspectionResult?> CarpetAppearanceProperty = P<RolledCheck>.Register(e => e.CarpetAppearance);
        /// <summary>
        /// Nullable InspectionResult; null means this check item has not been recorded, which is
        /// distinct from any result value.
        /// </summary>
        public InspectionResult? CarpetAppearance
        {
            get { return GetProperty(CarpetAppearanceProperty); }
            set { SetProperty(CarpetAppearanceProperty, value); }
        }
        /// <summary>
        /// 毯背
        /// </summary>
        [Label("毯背")]
        public static readonly Domain.Property<InspectionResult?> BlanketBackProperty = P<RolledCheck>.Register(e => e.BlanketBack);
        /// <summary>
        /// Another check item sharing the InspectionResult type with CarpetAppearance,
        /// RollDeviation, Pine and Wrinkle.
        /// </summary>
        public InspectionResult? BlanketBack
        {
            get { return GetProperty(BlanketBackProperty); }
            set { SetProperty(BlanketBackProperty, value); }
        }
        /// <summary>
        /// 草高
        /// </summary>
        [Label("草高")]
        public static readonly Domain.Property<decimal?> PileheightProperty = P<RolledCheck>.Register(e => e.Pileheight);
        /// <summary>
        /// Measured pile height as decimal?. It is nullable, so it can stay null until a value is
        /// entered.
        /// </summary>
        public decimal? Pileheight
        {
            get { return GetProperty(PileheightProperty); }
            set { SetProperty(PileheightProperty, value); }
        }
        /// <summary>
        /// 卷长
        /// </summary>
        [Label("卷长")]
        public static readonly Domain.Property<decimal?> VolumeLongProperty = P<RolledCheck>.Register(e => e.VolumeLong);
        /// <summary>
        /// Measured roll length as decimal?, the numeric counterpart to the text TureVolumeLong.
        /// </summary>
        public decimal? VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { SetProperty(VolumeLongProperty, value); }
        }
        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("幅宽")]
        public static readonly Domain.Property<decimal?> VolumeWidthProperty = P<RolledCheck>.Register(e => e.VolumeWidth);
        /// <summary>
        /// Measured width as decimal?, the numeric counterpart to TureVolumeWidth.
        /// </summary>
        public decimal? VolumeWidth
        {
            get { return GetProperty(VolumeWidthProperty); }
            set { SetProperty(VolumeWidthProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Domain.Property<string> RemarkProperty = P<RolledCheck>.Register(e => e.Remark);
        /// <summary>
        /// Free-text remark with no MaxLength attribute, unlike the defect fields further down.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 打卷跑偏
        /// </summary>
        [Label("打卷跑偏")]
        public static readonly Domain.Property<InspectionResult?> RollDeviationProperty = P<RolledCheck>.Register(e => e.RollDeviation);
        /// <summary>
        /// Check item for roll deviation, a nullable InspectionResult like the other appearance
        /// checks.
        /// </summary>
        public InspectionResult? RollDeviation
        {
            get { return GetProperty(RollDeviationProperty); }
            set { SetProperty(RollDeviationProperty, value); }
        }

        /// <summary>
        /// 松
        /// </summary>
        [Label("松")]
        public static readonly Domain.Property<InspectionResult?> PineProperty = P<RolledCheck>.Register(e => e.Pine);
        public InspectionResult? Pine
        {
            get { return GetProperty(PineProperty); }
            set { SetProperty(PineProperty, value); }
        }

        /// <summary>
        /// 打皱
        /// </summary>
        [Label("打皱")]
        public static readonly Domain.Property<InspectionResult?> WrinkleProperty = P<RolledCheck>.Register(e => e.Wrinkle);
        public InspectionResult? Wrinkle
        {
            get { return GetProperty(WrinkleProperty); }
            set { SetProperty(WrinkleProperty, value); }
        }

        /// <summary>
        /// 一个卷对应的物料标签
        /// </summary>
        [Label("物料标签")]
        public static readonly Domain.Property<string> ItemLabelCodeProperty = P<RolledCheck>.Register(e => e.ItemLabelCode);
        /// <summary>
        /// Material label code for the single roll. JoinItemLabelNo is a separate string and is not
        /// derived from it.
        /// </summary>
        public string ItemLabelCode
        {
            get { return this.GetProperty(ItemLabelCodeProperty); }
            set { this.SetProperty(ItemLabelCodeProperty, value); }
        }
        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Domain.Property<string> JoinItemLabelNoProperty = P<RolledCheck>.Register(e => e.JoinItemLabelNo);
        /// <summary>
        /// Label number text, kept apart from ItemLabelCode; no joining or splitting is done in
        /// this class.
        /// </summary>
        public string JoinItemLabelNo
        {
            get { return this.GetProperty(JoinItemLabelNoProperty); }
            set { this.SetProperty(JoinItemLabelNoProperty, value); }
        }

        /// <summary>
        /// 背胶报工明细Guid
        /// </summary>
        [Label("背胶报工明细Guid")]
        public static readonly Domain.Property<string> WorkGuidProperty = P<RolledCheck>.Register(e => e.WorkGuid);
        /// <summary>
        /// Back-glue work report line guid stored as a string, so this property performs no GUID
        /// format check.
        /// </summary>
        public string WorkGuid
        {
            get { return this.GetProperty(WorkGuidProperty); }
            set { this.SetProperty(WorkGuidProperty, value); }
        }

        /// <summary>
        /// 短卷卷长
        /// </summary>
        [Label("短卷卷长")]
        public static readonly Domain.Property<decimal?> ShortVolumeLongProperty = P<RolledCheck>.Register(e => e.ShortVolumeLong);
        /// <summary>
        /// Short roll length as decimal?, separate from VolumeLong so both values can be kept.
        /// </summary>
        public decimal? ShortVolumeLong
        {
            get { return GetProperty(ShortVolumeLongProperty); }
            set { SetProperty(ShortVolumeLongProperty, value); }
        }
        /// <summary>
        /// 短卷幅宽
        /// </summary>
        [Label("短卷幅宽")]
        public static readonly Domain.Property<decimal?> ShortVolumeWidthProperty = P<RolledCheck>.Register(e => e.ShortVolumeWidth);
        /// <summary>
        /// Short roll width as decimal?, separate from VolumeWidth.
        /// </summary>
        public decimal? ShortVolumeWidth
        {
            get { return GetProperty(ShortVolumeWidthProperty); }
            set { SetProperty(ShortVolumeWidthProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(1000)]
        public static readonly Domain.Property<string> DefectCodesProperty = P<RolledCheck>.Register(e => e.DefectCodes);
        /// <summary>
        /// Capped by MaxLength(1000). The same cap is set on each defect text field from here
        /// through JoinCategoryDescriptions.
        /// </summary>
        public string DefectCodes
        {
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(1000)]
        public static readonly Domain.Property<string> DefectDescriptionProperty = P<RolledCheck>.Register(e => e.DefectDescription);
        /// <summary>
        /// Free description of defects, capped at 1000 by its attribute.
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }


        /// <summary>
        /// 单元格编码字符串
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(1000)]
        public static readonly Domain.Property<string> JoinDefectCodesProperty = P<RolledCheck>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// Joined string of cell codes. Its label is the same as DefectCodes, so both show the same
        /// caption even though they are separate values.
        /// </summary>
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }

        /// <summary>
        /// 单元格描述字符串
        /// </summary>
        [Label("缺陷代码描述")]
        [MaxLength(1000)]
        public static readonly Domain.Property<string> JoinDefectCodeDescriptionsProperty = P<RolledCheck>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// The Label here is placed on the CLR property as well, repeating the one on its
        /// descriptor field.
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }


        /// <summary>
        /// 缺陷分类名称字符串
        /// </summary>
        [Label("缺陷分类描述")]
        [MaxLength(1000)]
        public static readonly Domain.Property<string> JoinCategoryDescriptionsProperty = P<RolledCheck>.Register(e => e.JoinCategoryDescriptions);
        /// <summary>
        /// Joined category description text, capped at 1000 like the other defect strings.
        /// </summary>
        public string JoinCategoryDescriptions
        {
            get { return GetProperty(JoinCategoryDescriptionsProperty); }
            set { SetProperty(JoinCategoryDescriptionsProperty, value); }
        }


        /// <summary>
        /// 检验员名称
        /// </summary>
        [Label("检验员姓名")]
        public static readonly Domain.Property<string> InspectorNameProperty = P<RolledCheck>.RegisterView(e => e.InspectorName, p => p.Inspector.Name);
        /// <summary>
        /// Read-only view over Inspector.Name; set Inspector or InspectorId to change it.
        /// </summary>
        public string InspectorName
        {
            get { return GetProperty(InspectorNameProperty); }
        }

        /// <summary>
        /// 提交人名称
        /// </summary>
        [Label("提交人姓名")]
        public static readonly Domain.Property<string> SumbitNameProperty = P<RolledCheck>.RegisterView(e => e.SumbitName, p => p.Sumbit.Name);
        /// <summary>
        /// Read-only view over Sumbit.Name. It follows the submitter reference and has no setter.
        /// </summary>
        public string SumbitName
        {
            get { return GetProperty(SumbitNameProperty); }
        }
    }
}
