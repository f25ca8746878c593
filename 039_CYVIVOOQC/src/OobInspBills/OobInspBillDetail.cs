/*
 * Defines the outbound inspection detail as a child entity of its bill. Its test values load
 * lazily and are also exposed through the base class's CheckValueList. The owning bill is held
 * both as a master reference id and as a reference entity registered on that id. Three read-only
 * view properties copy codes and a description from the sampling step and responsibility
 * references. The config maps all properties to one table except the three joined string fields,
 * which have no column, and it sets wider lengths for five text columns.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;

namespace CYVIVO.OQC.OobInspBills
{
    [Serializable]
    [ChildEntity]
    [DisplayMember("InspectItemName")]
    [Label("出货检验明细")]
    public partial class OobInspBillDetail : BillDetailBase
    {
        #region ValueList

        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly ListProperty<EntityList<OobInspVal>> ValueListProperty =
            P<OobInspBillDetail>.RegisterList(e => e.ValueList);

        /// <summary>
        /// 测试值
        /// </summary>
        public EntityList<OobInspVal> ValueList
        {
            get
            {
                // The list is fetched on first access rather than with the detail; rules and
                // printing read it through ValueList or CheckValueList.
                return GetLazyList(ValueListProperty);
            }
        }

        /// <inheritdoc />
        public override EntityList CheckValueList
        {
            get
            {
                // Returns the same typed list, so base-class code working with an untyped
                // EntityList sees the same test values.
                return ValueList;
            }
        }

        #endregion ValueList

        #region AccessoryList

        #region OobInspBillId

        /// <summary>
        /// 出货检验单
        /// </summary>
        [Label("出货检验单")]
        public static readonly IRefIdProperty OobInspBillIdProperty =
            P<OobInspBillDetail>.RegisterRefId(e => e.OobInspBillId, ReferenceType.Master);

        /// <summary>
        /// 出货检验单
        /// </summary>
        public double OobInspBillId
        {
            get
            {
                // The id is held as a double and cast back from the stored reference value on
                // every read.
                return (double)GetRefId(OobInspBillIdProperty);
            }
            set
            {
                // Setting the id rebinds the OobInspBill reference registered on this same id
                // property.
                SetRefId(OobInspBillIdProperty, value);
            }
        }

        #endregion OobInspBillId

        #region OobInspBill

        /// <summary>
        /// 出货检验单
        /// </summary>
        public static readonly RefEntityProperty<OobInspBill> OobInspBillProperty =
            P<OobInspBillDetail>.RegisterRef(e => e.OobInspBill, OobInspBillIdProperty);

        /// <summary>
        /// 出货检验单
        /// </summary>
        public OobInspBill OobInspBill
        {
            get
            {
                // Resolves the bill through OobInspBillIdProperty, so this and OobInspBillId
                // always describe the same bill.
                return GetRefEntity(OobInspBillProperty);
            }
            set
            {
                // Assigning the entity also sets OobInspBillId through the shared reference
                // registration.
                SetRefEntity(OobInspBillProperty, value);
            }
        }

        #endregion OobInspBill

        #region SamplingStepCode

        /// <summary>
        /// 抽样过程
        /// </summary>
        [Label("抽样过程")]
        public static readonly Property<string> SamplingStepCodeProperty =
            P<OobInspBillDetail>.RegisterView(e => e.SamplingStepCode, p => p.SamplingStep.Code);

        /// <summary>
        /// 抽样过程
        /// </summary>
        public string SamplingStepCode
        {
            get
            {
                // Read-only view value taken from the path SamplingStep.Code; it has no setter and
                // follows the sampling step reference.
                return GetProperty(SamplingStepCodeProperty);
            }
        }

        #endregion SamplingStepCode

        #region ResponsibilityDescription

        /// <summary>
        /// 缺陷责任描述
        /// </summary>
        [Label("缺陷责任描述")]
        public static readonly Property<string> ResponsibilityDescriptionProperty =
            P<OobInspBillDetail>.RegisterView(e => e.ResponsibilityDescription, p => p.Responsibility.Description);

        /// <summary>
        /// 缺陷责任描述
        /// </summary>
        public string ResponsibilityDescription
        {
            get
            {
                // View value from Responsibility.Description; it changes only when the
                // Responsibility reference changes.
                return GetProperty(ResponsibilityDescriptionProperty);
            }
        }

        #endregion ResponsibilityDescription

        #region ResponsibilityCode

        /// <summary>
        /// 缺陷责任编码
        /// </summary>
        [Label("缺陷责任编码")]
        public static readonly Property<string> ResponsibilityCodeProperty =
            P<OobInspBillDetail>.RegisterView(e => e.ResponsibilityCode, p => p.Responsibility.Code);

        /// <summary>
        /// 缺陷责任编码
        /// </summary>
        public string ResponsibilityCode
        {
            get
            {
                // View value from Responsibility.Code, paired with ResponsibilityDescription
                // above.
                return GetProperty(ResponsibilityCodeProperty);
            }
        }

        #endregion ResponsibilityCode

        #region JoinCheckValues

        /// <summary>
        /// 不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty =
            P<OobInspBillDetail>.Register(e => e.JoinCheckValues);

        /// <summary>
        /// 不合格测量值
        /// </summary>
        public string JoinCheckValues
        {
            get
            {
                // Plain managed property with no table column, because the config excludes it from
                // mapping, so the value is not stored with the row.
                return GetProperty(JoinCheckValuessProperty);
            }
            set
            {
                // Holds whatever joined text callers assign; nothing in this entity builds it from
                // ValueList.
                SetProperty(JoinCheckValuessProperty, value);
            }
        }

        #endregion JoinCheckValues

        #endregion AccessoryList

        /// <summary>
        /// 构造函数
        /// </summary>
        public OobInspBillDetail()
        { }
    }

    /// <summary>
    /// Table mapping applied to the detail entity's metadata.
    /// </summary>
    internal class OobInspBillDetailConfig : EntityConfig<OobInspBillDetail>
    {
        protected override void ConfigMeta()
        {
            // The two joined defect fields and JoinCheckValues are excluded, so every other
            // registered property, the view properties included, goes through the mapping to
            // OQC_OOB_INSP_BILL_DTL.
            Meta.MapTable("OQC_OOB_INSP_BILL_DTL").MapAllPropertiesExcept(BillDetailBase.JoinDefectCodesProperty, BillDetailBase.JoinDefectCodeDescriptionsProperty, OobInspBillDetail.JoinCheckValuessProperty);
            
            // Only these five inherited columns get a length here; all other columns keep whatever
            // length the base configuration gives them.
            Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);//提高缺陷描述长度：2000
            Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);//提高备注长度：400
            Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);//提高检验依据长度：2000
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);//提高要求及规格长度：2000
            Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);//提高缺陷编码长度：4000
            Meta.DisablePhantoms();
        }
    }
}
