/*
 * Child line of an overdue recheck bill. Each detail points to one parent RecheckInspBill through
 * a parent reference id and loads its own list of RecheckInspVal test values. It hands that same
 * list to the shared bill-detail base through CheckValueList. ResponsibilityCode is a read-only
 * view of the linked responsibility's code. JoinCheckValues holds joined failing values, and the
 * table mapping leaves it unstored.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;

namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 超期复检明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("InspectItemName")]
    [Label("超期复检明细")]
    public partial class RecheckInspBillDetail : BillDetailBase
    {
        #region Property

        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly ListProperty<EntityList<RecheckInspVal>> ValueListProperty = P<RecheckInspBillDetail>.RegisterList<EntityList<RecheckInspVal>>(e => e.ValueList);

        /// <summary>
        /// 测试值列表
        /// </summary>
        public EntityList<RecheckInspVal> ValueList
        {
            // Read through GetLazyList. The value printout, the value-count validation rule and
            // the index-numbering submit event all walk this list.
            get { return GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// 检验测试值列表
        /// </summary>
        public override EntityList CheckValueList
        {
            // Lets base-class logic that only knows the untyped EntityList reach the same test
            // values as ValueList.
            get { return ValueList; }
        }

        /// <summary>
        /// 超期复检单
        /// </summary>
        [Label("超期复检单")]
        public static readonly IRefIdProperty RecheckInspBillIdProperty = P<RecheckInspBillDetail>.RegisterRefId<double>(e => e.RecheckInspBillId, ReferenceType.Parent);

        /// <summary>
        /// 超期复检单Id
        /// </summary>
        public double RecheckInspBillId
        {
            // The id is registered with double as its type and as a Parent reference, so the
            // stored id is cast back to double here.
            get { return (double)GetRefId(RecheckInspBillIdProperty); }
            set { SetRefId(RecheckInspBillIdProperty, value); }
        }

        /// <summary>
        /// Pairs the entity reference with RecheckInspBillIdProperty, so the parent object and its
        /// id stay tied to each other.
        /// </summary>
        public static readonly RefEntityProperty<RecheckInspBill> RecheckInspBillProperty = P<RecheckInspBillDetail>.RegisterRef(e => e.RecheckInspBill, RecheckInspBillIdProperty);

        /// <summary>
        /// 超期复检单
        /// </summary>
        public RecheckInspBill RecheckInspBill
        {
            get { return GetRefEntity(RecheckInspBillProperty); }
            set { SetRefEntity(RecheckInspBillProperty, value); }
        }

        /// <summary>
        /// 缺陷责任编码
        /// </summary>
        [Label("缺陷责任编码")]
        public static readonly Property<string> ResponsibilityCodeProperty = P<RecheckInspBillDetail>.RegisterView(e => e.ResponsibilityCode, p => p.Responsibility.Code);

        /// <summary>
        /// 缺陷责任编码
        /// </summary>
        public string ResponsibilityCode
        {
            // There is no setter; the value comes from the Responsibility.Code path given at
            // registration.
            get { return GetProperty(ResponsibilityCodeProperty); }
        }


        /// <summary>
        /// 多个不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<RecheckInspBillDetail>.Register(e => e.JoinCheckValues);

        /// <summary>
        /// 多个不合格测量值
        /// </summary>
        public string JoinCheckValues
        {
            // The registered field name has a doubled s. RecheckInspBillDetailConfig excludes this
            // property from the mapped columns, so its value is not stored.
            get { return GetProperty(JoinCheckValuessProperty); }
            set { this.SetProperty(JoinCheckValuessProperty, value); }
        }
        #endregion
    }
}
