/*
 * SaleRetAsnDisk is a child entity of SaleRetAsn. It refers to its parent ASN through AsnId and to
 * one of that ASN's detail lines through AsnDetailId. Each reference is a registered id property
 * paired with an entity property. Two read-only view properties expose the detail's line number
 * and ASN number by following the AsnDetail reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt {
    [DisplayMember("Lpn")]
    [Label("码盘信息（销售退货）")]
    [ChildEntity, Serializable]
    public class SaleRetAsnDisk:BaseAsnDisk {
        #region Property
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<SaleRetAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.InParent);

        public static readonly RefEntityProperty<SaleRetAsn> AsnProperty = P<SaleRetAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// The id is cast to a non-nullable Double, unlike the nullable parent id on
        /// SaleRetAsnSchedule.
        /// </summary>
        public Double AsnId {
            get { return (Double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        public SaleRetAsn Asn {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<SaleRetAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.WithInAggregation);

        public static readonly RefEntityProperty<SaleRetAsnDetail> AsnDetailProperty = P<SaleRetAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);

        public Double AsnDetailId {
            get { return (Double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }

        public SaleRetAsnDetail AsnDetail {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<SaleRetAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);

        public string AsnDetailLineNo {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }

        [MaxLength(80), Label("ASN单号")]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<SaleRetAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);

        public string AsnDetailAsnNo {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }
        #endregion
    }
}
