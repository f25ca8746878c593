/*
 * Portal child entity of PtAsn that carries ASN scheduling data. AsnScheduleTelNumRule validates
 * its Phone, and PtAsnSubmitted creates one when an ASN has none. Its view property exposes the
 * parent ASN's AsnSource.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Portal.Receipt
{
    [Serializable]
    [ChildEntity]
    [Label("ASN预约信息")]
    //子实体
    public class PtAsnSchedule : AsnSchedule
    {
        #region Override ORM Properties
        [Label("ASN管理")]
        public static readonly IRefIdProperty AsnIdProperty = P<PtAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Implicit);
        /// <summary>
        /// Nullable and read with GetRefNullableId; PtAsnSubmitted sets both Asn and this id before
        /// it saves a new schedule.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<PtAsn> PtAsnProperty = P<PtAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public PtAsn Asn
        {
            get { return GetRefEntity<PtAsn>(PtAsnProperty); }
            set { SetRefEntity(PtAsnProperty, value); }
        }
        #endregion

        #region Override View Properties
        [Label("来源")]
        public static readonly Property<int> AsnAsnSourceProperty = P<PtAsnSchedule>.RegisterView(e => e.AsnAsnSource, p => p.Asn.AsnSource);
        public int AsnAsnSource
        {
            get { return GetProperty(AsnAsnSourceProperty); }
        }

        #endregion
    }
}
