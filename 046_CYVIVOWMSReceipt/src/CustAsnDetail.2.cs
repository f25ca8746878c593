using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.LES;
using System.Xml.Serialization;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库收货明细
    /// </summary>
    [Serializable, ChildEntity, Label("客供入库明细")]
    public class CustAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// ASN单ID
        /// </summary>
        [Label("ASN单ID")]
        public static readonly IRefIdProperty AsnIdProperty =
            P<CustAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        /// <summary>
        /// Owning ASN id; the cast assumes a non-null id.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// Parent ASN; the save handler reads its supplier and its detail list through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
    }
}
