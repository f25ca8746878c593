/*
 * Defines the pallet (disk) child entity of an outsourced-return ASN. It holds a cascading
 * reference to its OutRetAsn and a normal reference to one OutRetAsnDetail. It also exposes that
 * detail's line number and ASN number as read-only view properties. Each pair of id and entity
 * properties is linked through the id property that the reference is registered with.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 外协退料收货的码盘明细
    /// </summary>
    [Serializable,ChildEntity]
    [ObjectModel.LabelAttribute("码盘信息（外协退料）"), DisplayMember("Lpn")]
    public class OutRetAsnDisk : BaseAsnDisk
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public OutRetAsnDisk()
        {
        }
        #endregion    

        #region  OutRetAsn

        /// <summary>
        /// ASN单号
        /// </summary>
        [ObjectModel.LabelAttribute("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<OutRetAsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Cascade);
        
        /// <summary>
        /// ASN单号
        /// </summary>
        public double AsnId
        {
            // The id is registered as double and unboxed here. It is never nullable for this
            // reference.
            get { return (double)GetRefId(AsnIdProperty); }
            // Setting the id changes which OutRetAsn the Asn property resolves to.
            set { SetRefId(AsnIdProperty, value); }
        }
        
        /// <summary>
        /// ASN单号
        /// </summary>
        public static readonly RefEntityProperty<OutRetAsn> AsnProperty = P<OutRetAsnDisk>.RegisterRef<OutRetAsn>(e => e.Asn, AsnIdProperty);
        
        /// <summary>
        /// ASN单号
        /// </summary>
        public OutRetAsn Asn
        {
            // Resolves the parent through AsnIdProperty.
            get { return GetRefEntity<OutRetAsn>(AsnProperty); }
            // Setting the entity goes through the framework, which keeps it in step with AsnId.
            set { SetRefEntity(AsnProperty, value); }
        }
        
        /// <summary>
        /// 行号
        /// </summary>
        [ObjectModel.LabelAttribute("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<OutRetAsnDisk>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.Normal);
        
        /// <summary>
        /// 行号
        /// </summary>
        public double AsnDetailId
        {
            // Registered with ReferenceType.Normal, unlike the Cascade reference to the ASN.
            get { return (double)GetRefId(AsnDetailIdProperty); }
            // Changes which detail AsnDetail, AsnDetailLineNo and AsnDetailAsnNo resolve to.
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        
        /// <summary>
        /// 行号
        /// </summary>
        public static readonly RefEntityProperty<OutRetAsnDetail> AsnDetailProperty = P<OutRetAsnDisk>.RegisterRef<OutRetAsnDetail>(e => e.AsnDetail, AsnDetailIdProperty);
        
        /// <summary>
        /// 行号
        /// </summary>
        public OutRetAsnDetail AsnDetail
        {
            // Resolves through AsnDetailIdProperty.
            get { return GetRefEntity<OutRetAsnDetail>(AsnDetailProperty); }
            // Assigning the detail entity goes through SetRefEntity for AsnDetailProperty.
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [ObjectModel.LabelAttribute("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<OutRetAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        
        /// <summary>
        /// 行号
        /// </summary>
        public string AsnDetailLineNo
        { 
            // Read-only, because it comes from AsnDetail.LineNo.
            get { return GetProperty(AsnDetailLineNoProperty); }
        }
        
        /// <summary>
        /// ASN单号
        /// </summary>
        [ObjectModel.LabelAttribute("ASN单号")]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<OutRetAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnDetailAsnNo
        { 
            // Goes through the detail's own Asn, not this disk's Asn property.
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }

        #endregion
    }
}
