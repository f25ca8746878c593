/*
 * Child entity holding one inspection item line of a resident inspection bill, extending the
 * shared bill detail base. It owns a lazily loaded list of measured values, exposed to the base
 * class as its check value list, and holds a strong reference to its parent bill. JoinCheckValues
 * carries the failing measured values as text and is excluded from table mapping.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单项目明细
    /// </summary>
    [Serializable, Label("驻厂检验单项目明细"), ChildEntity]
    [DisplayMember("InspectItemName")]
    public class ResidentBillDetail : BillDetailBase
    {
        #region 查询属性
        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly ListProperty<EntityList<ResidentValue>> ValueListProperty = P<ResidentBillDetail>.RegisterList<EntityList<ResidentValue>>(e => e.ValueList);
        /// <summary>
        /// The measured values are loaded only on first read, so a detail fetched without them does
        /// not query its value rows until ValueList is touched.
        /// </summary>
        public EntityList<ResidentValue> ValueList
        {
            get { return GetLazyList(ValueListProperty); }
        }
        /// <summary>
        /// Gives base class logic that works on CheckValueList this detail's measured values.
        /// </summary>
        public override EntityList CheckValueList => ValueList;

        /// <summary>
        /// 驻厂检验单
        /// </summary>
        [Label("驻厂检验单")]
        public static readonly IRefIdProperty ResidentBillIdProperty = P<ResidentBillDetail>.RegisterRefId<double>(e => e.ResidentBillId, ReferenceType.Strong);
        /// <summary>
        /// A strong reference ties the detail to its parent bill rather than just pointing at it.
        /// </summary>
        public double ResidentBillId
        {
            get { return GetRefId<double>(ResidentBillIdProperty); }
            set { SetRefId(ResidentBillIdProperty, value); }
        }
        public static readonly RefEntityProperty<ResidentBill> ResidentBillProperty = P<ResidentBillDetail>.RegisterRef<ResidentBill>(e => e.ResidentBill, ResidentBillIdProperty);
        public ResidentBill ResidentBill
        {
            get { return GetRefEntity(ResidentBillProperty); }
            set { SetRefEntity(ResidentBillProperty, value); }
        }

        /// <summary>
        /// 汇总不合格检验值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<ResidentBillDetail>.Register<string>(e => e.JoinCheckValues);
        /// <summary>
        /// Left out of the table mapping, so its value is only what code assigns after loading and
        /// is never persisted.
        /// </summary>
        public string JoinCheckValues
        {
            get { return GetProperty(JoinCheckValuessProperty); }
            set { this.SetProperty(JoinCheckValuessProperty, value); }
        }

        #endregion
    }
}
