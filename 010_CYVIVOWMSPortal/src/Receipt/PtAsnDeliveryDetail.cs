/*
 * Extends the ASN delivery detail with a link to its owning portal ASN. The link is stored as a
 * numeric id registered as a master reference, and the Asn navigation property is registered
 * against that same id property, so the entity and its id are tied together.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
	/// <summary>
	/// ASN送货明细
	/// </summary>
	[System.Serializable]
	[Label("送货明细")]
    [CYVIVO.ChildEntity]
    public class PtAsnDeliveryDetail : AsnDeliveryDetail
	{
		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		public PtAsnDeliveryDetail()
		{

		}
		#endregion


		#region 属性
		#region AsnId
		/// <summary>
		/// 属性AsnId的数据容器
		/// </summary>
        [Label("ASN管理")]
		public static readonly IRefIdProperty AsnIdProperty = P<PtAsnDeliveryDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Master);

		/// <summary>
		/// 属性编号id; 属性AsnId的访问器
		/// </summary>
        public double AsnId
        {
            // The stored reference id is cast to double on read, matching the double type given
            // when AsnIdProperty was registered.
            get { return (double)this.GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }
		#endregion
		#region PtAsn
		/// <summary>
		/// 属性PtAsn的数据容器
		/// </summary>
		public static readonly RefEntityProperty<PtAsn> PtAsnProperty = P<PtAsnDeliveryDetail>.RegisterRef<PtAsn>(e => e.Asn, AsnIdProperty);
        
        /// <summary>
		/// 属性PtAsn; 属性Asn的访问器
		/// </summary>
        
        public PtAsn Asn
        {
            // Reads and writes the PtAsn entity through PtAsnProperty, whose key is AsnIdProperty.
            get { return this.GetRefEntity<PtAsn>(PtAsnProperty); }
            set { this.SetRefEntity(PtAsnProperty, value); }
        }
		#endregion
		#endregion
	}
}
