/*
 * Defines the shared base entity for inspection bills, holding inspection start and end times,
 * type, inspector, result, status and bill number. Each public property is backed by a static
 * managed-property field registered through P<BillCore>, and its accessors go through GetProperty
 * and SetProperty with that field as key rather than through a C# backing field. The inspector is
 * kept as a nullable numeric reference id together with an employee reference property registered
 * against that id.
 */
using System;
using System.Reflection;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Core.Inspections;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Receipt;
using CYVIVO.MES;
using CYVIVO.ProductIntfc;
using CYVIVO.CSM;
using CYVIVO.ProductIntfc;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单据基类。如果检验单据的基本属性发生变化，修改此类
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.LabelAttribute("检验单据基类")]
    [RootEntity]
    public class BillCore : DataEntity
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can create a BillCore; concrete
        /// inspection bills derive from it.
        /// </summary>
        protected BillCore()
            : base()
        {

        }

        /// <summary>
        /// 检验开始时间
        /// </summary>
        [Label("检验开始时间")]
        public static readonly Property<DateTime?> InspectDateBeginProperty = P<BillCore>.Register(e => e.InspectDateBegin);
        /// <summary>
        /// 检验开始时间
        /// </summary>
        public DateTime? InspectDateBegin
        {
            // The value is read from the entity's managed-property store keyed by the static
            // field, so metadata such as the Label attribute belongs to the field and not to the
            // CLR property.
            get { return this.GetProperty(InspectDateBeginProperty); }
            set { this.SetProperty(InspectDateBeginProperty, value); }
        }
        /// <summary>
        /// 检验完成时间
        /// </summary>
        [Label("检验完成时间")]
        public static readonly Property<DateTime?> InspectDateEndProperty = P<BillCore>.Register(e => e.InspectDateEnd);
        /// <summary>
        /// 检验完成时间
        /// </summary>
        public DateTime? InspectDateEnd
        {
            get { return this.GetProperty(InspectDateEndProperty); }
            set { this.SetProperty(InspectDateEndProperty, value); }
        }
        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<BillCore>.Register(e => e.InspectionType);
        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public new static readonly IRefIdProperty InspectorIdProperty = P<BillCore>.RegisterRefId(e => e.InspectorId, ReferenceType.Normal);
        /// <summary>
        /// 检验员
        /// </summary>
        public new Double? InspectorId
        {
            // GetRefNullableId returns the id untyped, so it is cast to Double?; a missing
            // inspector gives null, not zero.
            get { return (Double?)this.GetRefNullableId(InspectorIdProperty); }
            set { this.SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Resources.Employees.Employee> InspectorProperty = P<BillCore>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public new CYVIVO.Resources.Employees.Employee Inspector
        {
            // InspectorProperty was registered with InspectorIdProperty as its id field, so this
            // accessor works on the same reference that InspectorId exposes as a bare id.
            get { return this.GetRefEntity(InspectorProperty); }
            set { this.SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<BillCore>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验结果显示文本（打印用）
        /// </summary>
        public string InspectionResultDisplay
        {
            // A null result gives null so printing shows nothing; Qualified gives "合格", and every
            // other enum value gives "不合格", so any new non-qualified result value also prints as
            // "不合格".
            get { return InspectionResult == null ? null : InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? "合格" : "不合格"; }
        }


        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<BillCore>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus InspectionStatus
        {
            // The status and the result are stored separately, so a bill can hold a status before
            // any result is set.
            get { return this.GetProperty(InspectionStatusProperty); }
            set { this.SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        [Required]
        [NotDuplicate]
        public static readonly Property<String> NoProperty = P<BillCore>.Register(e => e.No);
        /// <summary>
        /// 检验单号
        /// </summary>
        public new String No
        {
            // The Required and NotDuplicate rules come from the attributes on NoProperty, and the
            // new modifier hides any inherited No member, so code holding the base type sees that
            // member and not this one.
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
    }

}
