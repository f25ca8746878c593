/*
 * FirstInspVal is a child entity that stores one test value of a FirstInspBillDetail and is
 * displayed by its Index. It keeps the parent link as FirstInspBillDetailId with a
 * FirstInspBillDetail entity over that Id. It also exposes the same Id through DetailId, which
 * overrides the member of TestValueBase that code typed against the base reads. The config maps it
 * to PQC_FIRST_INSP_VAL.
 */
using System;
using System.Xml.Serialization;
using Property = CYVIVO.Domain.P<CYVIVO.PQC.FirstInspBills.FirstInspVal>;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.FirstInspBills
{
    [Serializable]
    [Label("首次检验测试值")]
    [ChildEntity]
    [DisplayMember(nameof(Index))]
    public class FirstInspVal : TestValueBase
    {
        #region 扩展的属性

        [Label("检验项目")]
        public static readonly IRefIdProperty FirstInspBillDetailIdProperty =
            Property.RegisterRefId<double>(e => e.FirstInspBillDetailId, ReferenceType.Parent);
        public double FirstInspBillDetailId
        {
            get { return (double)GetRefId(FirstInspBillDetailIdProperty); }
            set { SetRefId(FirstInspBillDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<FirstInspBillDetail> FirstInspBillDetailProperty =
            Property.RegisterRef<FirstInspBillDetail>(e => e.FirstInspBillDetail, FirstInspBillDetailIdProperty);

        public FirstInspBillDetail FirstInspBillDetail
        {
            get { return GetRefEntity<FirstInspBillDetail>(FirstInspBillDetailProperty); }
            set { SetRefEntity(FirstInspBillDetailProperty, value); }
        }

        /// <summary>
        /// The override reads the registered read-only property instead of returning
        /// FirstInspBillDetailId directly.
        /// </summary>
        public override double DetailId => GetProperty(DetailIdProperty);
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty =
           Property.RegisterReadOnly<double>(e => e.DetailId, e => e.GetDetailId(), FirstInspBillDetailIdProperty);

        private double GetDetailId()
        {
            return FirstInspBillDetailId;
        }

        #endregion
    }


    internal class FirstInspValConfig : EntityConfig<FirstInspVal>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_FIRST_INSP_VAL").MapAllProperties();
            // Phantoms are disabled for test values, unlike FirstInspDefectPic.
            Meta.DisablePhantoms();
        }
    }
}
