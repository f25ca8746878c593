/*
 * Defines one stored detail row of a process inspection bill. Each row links to its parent bill
 * through SamplingBillId and records an inspection item, the process and equipment it ran on, up
 * to eight readings, the outcome, a check tag, a note, the basis and a sort position. Every public
 * property reads and writes through a static descriptor registered with
 * P<DataTraceSamplingInspBillDtl>, so the entity has no backing fields of its own.
 * DataTraceSamplingInspBillDtlConfig turns these descriptors into columns through
 * MapAllProperties. The parent link is registered twice, as an ID descriptor and as an entity
 * descriptor built on that ID.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.Common;
    using CYVIVO.Defects.InspectionItems;
    using System;

    /// <summary>
    /// 追溯-检验记录工序明细
    /// </summary>
    [Serializable, RootEntity, Label("追溯-过程检验记录明细")]
    public class DataTraceSamplingInspBillDtl : DataEntity
    {
        #region 属性
        /// <summary>
        /// 过程检验记录
        /// </summary>
        [Label("过程检验记录")]
        public static readonly IRefIdProperty SamplingBillIdProperty = P<DataTraceSamplingInspBillDtl>.RegisterRefId(e => e.SamplingBillId, ReferenceType.Strong);
        /// <summary>
        /// 过程检验记录Id
        /// </summary>
        [Label("过程检验记录")]
        public double SamplingBillId
        {
            // Reads the parent bill ID through the Strong reference descriptor rather than a
            // field, and SamplingBill resolves from this same value.
            get { return GetRefId(SamplingBillIdProperty); }
            // Changing the ID changes which bill this row belongs to, and SamplingBill then
            // reflects the new ID.
            set { SetRefId(SamplingBillIdProperty, value); }
        }
        /// <summary>
        /// Registers the navigation property on top of SamplingBillIdProperty, so the bill entity
        /// and its ID are two views of one reference, not two independent values.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceSamplingInspBill> SamplingBillProperty = P<DataTraceSamplingInspBillDtl>.RegisterRef(e => e.SamplingBill, SamplingBillIdProperty);
        /// <summary>
        /// 过程检验记录
        /// </summary>
        [Label("过程检验记录")]
        public DataTraceSamplingInspBill SamplingBill
        {
            // Resolves the parent bill entity through the descriptor keyed by
            // SamplingBillIdProperty.
            get { return GetRefEntity(SamplingBillProperty); }
            // Assigning a bill goes through the same reference descriptor, so it and
            // SamplingBillId always describe one link.
            set { SetRefEntity(SamplingBillProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> InspectionItemProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.InspectionItem);
        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public string InspectionItem
        {
            // The item is kept as free text, not as a reference ID, so nothing in this mapping
            // ties it to an item record.
            get { return GetProperty(InspectionItemProperty); }
            set { SetProperty(InspectionItemProperty, value); }
        }

        /// <summary>
        /// 检验设备
        /// </summary>
        [Label("检验设备")]
        public static readonly Property<string> EquipAccountCodeProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.EquipAccountCode);
        /// <summary>
        /// 检验设备
        /// </summary>
        [Label("检验设备")]
        public string EquipAccountCode
        {
            // The equipment code and the equipment name are separate strings and nothing here
            // keeps them consistent, so code that writes one should also write the other.
            get { return GetProperty(EquipAccountCodeProperty); }
            set { SetProperty(EquipAccountCodeProperty, value); }
        }

        /// <summary>
        /// 检验设备名称
        /// </summary>
        [Label("检验设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.EquipAccountName);
        /// <summary>
        /// 检验设备名称
        /// </summary>
        [Label("检验设备名称")]
        public string EquipAccountName
        {
            get
            {
                // Returns whatever name was stored, with no lookup from EquipAccountCode.
                return GetProperty(EquipAccountNameProperty);
            }
            set
            {
                SetProperty(EquipAccountNameProperty, value);
            }
        }
        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.ProcessCode);
        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public string ProcessCode
        {
            // The process code and name follow the same pattern as the equipment pair: both are
            // stored independently as text.
            get { return GetProperty(ProcessCodeProperty); }
            set { SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.ProcessName);
        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }
        /// <summary>
        /// 检验数值1
        /// </summary>
        [Label("检验数值1")]
        public static readonly Property<string> Value1Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value1);
        /// <summary>
        /// 检验数值1
        /// </summary>
        [Label("检验数值1")]
        public string Value1
        {
            // Value1 through Value8 are fixed text slots, so a reading keeps its exact written
            // form, for example "12.50" keeps its trailing zero. Any numeric comparison must parse
            // the text first. An item with more than eight readings has no slot for the ninth in
            // this row.
            get { return GetProperty(Value1Property); }
            set { SetProperty(Value1Property, value); }
        }

        /// <summary>
        /// 检验数值2
        /// </summary>
        [Label("检验数值2")]
        public static readonly Property<string> Value2Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value2);
        /// <summary>
        /// 检验数值2
        /// </summary>
        [Label("检验数值2")]
        public string Value2
        {
            get
            {
                return GetProperty(Value2Property);
            }
            set
            {
                SetProperty(Value2Property, value);
            }
        }
        /// <summary>
        /// 检验数值3
        /// </summary>
        [Label("检验数值3")]
        public static readonly Property<string> Value3Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value3);
        /// <summary>
        /// 检验数值3
        /// </summary>
        [Label("检验数值3")]
        public string Value3
        {
            get
            {
                return GetProperty(Value3Property);
            }
            set
            {
                SetProperty(Value3Property, value);
            }
        }
        /// <summary>
        /// 检验数值4
        /// </summary>
        [Label("检验数值4")]
        public static readonly Property<string> Value4Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value4);
        /// <summary>
        /// 检验数值4
        /// </summary>
        [Label("检验数值4")]
        public string Value4
        {
            get
            {
                return GetProperty(Value4Property);
            }
            set
            {
                SetProperty(Value4Property, value);
            }
        }
        /// <summary>
        /// 检验数值5
        /// </summary>
        [Label("检验数值5")]
        public static readonly Property<string> Value5Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value5);
        /// <summary>
        /// 检验数值5
        /// </summary>
        [Label("检验数值5")]
        public string Value5
        {
            get
            {
                return GetProperty(Value5Property);
            }
            set
            {
                SetProperty(Value5Property, value);
            }
        }
        /// <summary>
        /// 检验数值6
        /// </summary>
        [Label("检验数值6")]
        public static readonly Property<string> Value6Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value6);
        /// <summary>
        /// 检验数值6
        /// </summary>
        [Label("检验数值6")]
        public string Value6
        {
            get
            {
                return GetProperty(Value6Property);
            }
            set
            {
                SetProperty(Value6Property, value);
            }
        }
        /// <summary>
        /// 检验数值7
        /// </summary>
        [Label("检验数值7")]
        public static readonly Property<string> Value7Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value7);
        /// <summary>
        /// 检验数值7
        /// </summary>
        [Label("检验数值7")]
        public string Value7
        {
            get
            {
                return GetProperty(Value7Property);
            }
            set
            {
                SetProperty(Value7Property, value);
            }
        }
        /// <summary>
        /// 检验数值8
        /// </summary>
        [Label("检验数值8")]
        public static readonly Property<string> Value8Property = P<DataTraceSamplingInspBillDtl>.Register(e => e.Value8);
        /// <summary>
        /// 检验数值8
        /// </summary>
        [Label("检验数值8")]
        public string Value8
        {
            get
            {
                // Value8 is the last of the eight reading slots on this entity.
                return GetProperty(Value8Property);
            }
            set
            {
                SetProperty(Value8Property, value);
            }
        }
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public InspectionResult? InspectionResult
        {
            // Nullable, so a row can exist with no outcome recorded, and readers must treat null
            // apart from every enum value.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
      
        /// <summary>
        /// 结果类型
        /// </summary>
        [Label("结果类型")]
        public static readonly Property<CheckTag> CheckTagProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.CheckTag);
        /// <summary>
        /// 结果类型
        /// </summary>
        [Label("结果类型")]
        public CheckTag CheckTag
        {
            // Unlike InspectionResult, CheckTag is not nullable, so it cannot express "not set"
            // with null.
            get { return GetProperty(CheckTagProperty); }
            set { SetProperty(CheckTagProperty, value); }
        }

        /// <summary>
        /// 问题描述备注
        /// </summary>
        [Label("问题描述备注")]
        public static readonly Property<string> CommentProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.Comment);
        /// <summary>
        /// 问题描述备注
        /// </summary>
        [Label("问题描述备注")]
        public string Comment
        {
            // Free-text note on the problem found, stored as given.
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        /// <summary>
        /// 检验依据
        /// </summary>
        [Label("检验依据")]
        public static readonly Property<string> InspectionBasisProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.InspectionBasis);
        /// <summary>
        /// 检验依据
        /// </summary>
        [Label("检验依据")]
        public string InspectionBasis
        {
            get
            {
                // The basis is plain text stored with the row, independent of any item record.
                return GetProperty(InspectionBasisProperty);
            }
            set
            {
                SetProperty(InspectionBasisProperty, value);
            }
        }
        /// <summary>
        /// 排序顺序
        /// </summary>
        [Label("排序顺序")]
        public static readonly Property<int> SortIndexProperty = P<DataTraceSamplingInspBillDtl>.Register(e => e.SortIndex);
        /// <summary>
        /// 排序顺序
        /// </summary>
        [Label("排序顺序")]
        public int SortIndex
        {
            get
            {
                // Orders rows within one bill. It is only a stored number: nothing here enforces
                // unique or consecutive values, so two rows may share an index.
                return GetProperty(SortIndexProperty);
            }
            set
            {
                SetProperty(SortIndexProperty, value);
            }
        }
        #endregion
    }
}
