/*
 * Defines the defect-picture child entity: each row ties one ShippingInspBillAttachment to the
 * ShippingInspBillDetail it belongs to. Each link is stored as a double id, paired with a
 * reference property registered on that id that returns the entity. The detail id is registered as
 * ReferenceType.Parent, matching the ChildEntity attribute. The table mapping is in
 * ShipInspDefectPicConfig.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.ShippingInspBills
{
    #region 实体

    /// <summary>
    /// 实体 ShipInspDefectPic
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("缺陷图片")]
    public class ShipInspDefectPic : InspDefectPicBase
    {

        #region Picture

        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly IRefIdProperty PictureIdProperty = P<ShipInspDefectPic>.RegisterRefId(e => e.PictureId);

        /// <summary>
        /// 图片
        /// </summary>
        public double PictureId
        {
            // The stored id is cast straight to double, so unlike a nullable accessor this
            // property offers no null for a missing picture.
            get { return (double)this.GetRefId(PictureIdProperty); }
            set { this.SetRefId(PictureIdProperty, value); }
        }   //generate by tpl 20180913 10:53:16       
        #endregion


        #region Picture

        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly RefEntityProperty<ShippingInspBillAttachment> PictureProperty = P<ShipInspDefectPic>.RegisterRef(e => e.Picture, PictureIdProperty);

        /// <summary>
        /// 图片
        /// </summary>
        public ShippingInspBillAttachment Picture
        {
            // Resolves the attachment through PictureIdProperty; Picture and PictureId are two
            // views of one key.
            get { return this.GetRefEntity<ShippingInspBillAttachment>(PictureProperty); }
            set { this.SetRefEntity(PictureProperty, value); }
        }

        //generate by tpl 20180913 10:53:16 
        #endregion

        #region Detail

        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly IRefIdProperty DetailIdProperty = P<ShipInspDefectPic>.RegisterRefId(e => e.DetailId, ReferenceType.Parent);

        /// <summary>
        /// 检验单明细
        /// </summary>
        public double DetailId
        {
            // This is the parent key, naming the owning ShippingInspBillDetail; it is read with
            // the same double cast as PictureId.
            get { return (double)this.GetRefId(DetailIdProperty); }
            set { this.SetRefId(DetailIdProperty, value); }
        }   //generate by tpl 20180913 10:53:16       
        #endregion


        #region Detail

        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly RefEntityProperty<ShippingInspBillDetail> DetailProperty = P<ShipInspDefectPic>.RegisterRef(e => e.Detail, DetailIdProperty);

        /// <summary>
        /// 检验单明细
        /// </summary>
        public ShippingInspBillDetail Detail
        {
            // Navigates from the picture to its owning detail through DetailIdProperty.
            get { return this.GetRefEntity<ShippingInspBillDetail>(DetailProperty); }
            set { this.SetRefEntity(DetailProperty, value); }
        }

        //generate by tpl 20180913 10:53:16 
        #endregion
    }

    #endregion //实体
}
