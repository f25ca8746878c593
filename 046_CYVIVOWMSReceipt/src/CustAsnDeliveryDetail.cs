using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Inventory;
using System;

namespace CYVIVO.WMS.Receipt
{
    [ChildEntity]
    [Label("送货明细（客供入库）")]
    [Serializable]
    public class CustAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region Asn

        /// <summary>
        /// The primary-parent reference ties each line to its owning notice, so a line cannot exist
        /// apart from one.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<CustAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.PrimaryParent);
        public double AsnId
        {
            get { return GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<CustAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        public AsnState AsnState => GetProperty(AsnStateProperty);

        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<CustAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState => GetProperty(AsnPrepareStateProperty);
        #endregion

    }
}
