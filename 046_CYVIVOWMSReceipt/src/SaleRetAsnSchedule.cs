/*
 * SaleRetAsnSchedule is a child entity of SaleRetAsn that links to its parent through a nullable
 * AsnId. It also exposes the parent's PrepareState as a read-only view property.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt {
    [Label("ASN(销售退货)预约信息")]
    [ChildEntity, Serializable]
    public class SaleRetAsnSchedule : BaseAsnSchedule {
        #region Property
        public static readonly IRefIdProperty AsnIdProperty = P<SaleRetAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.InParent);

        public static readonly RefEntityProperty<SaleRetAsn> AsnProperty = P<SaleRetAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// The parent id is nullable here, read and written through the nullable ref-id accessors.
        /// </summary>
        public Double? AsnId {
            get { return (Double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }

        public SaleRetAsn Asn {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<SaleRetAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        public GoodsPrepareState AsnPrepareState {
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        #endregion

    }
}
