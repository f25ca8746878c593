/*
 * FirstInspDefectPic is a child entity that links a defect picture to its owning
 * FirstInspBillDetail and to the FirstInspBillAttachment holding the image. Each link is a pair:
 * an Id property registered with RegisterRefId, and an entity property registered with RegisterRef
 * over that Id. Both members of a pair read and write the same reference through the framework's
 * ref-id accessors. The config maps the entity to table FIRST_DFCT_PIC_DTL.
 */
using System;
using System.Xml.Serialization;
using Property = CYVIVO.Domain.P<CYVIVO.PQC.FirstInspBills.FirstInspDefectPic>;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.FirstInspBills
{
    [Serializable]
    [Label("缺陷图片")]
    [ChildEntity]
    public class FirstInspDefectPic : InspDefectPicBase
    {
        #region 扩展的属性

        /// <summary>
        /// PictureId is a plain reference, while DetailId below is registered as the parent
        /// reference.
        /// </summary>
        public static readonly IRefIdProperty PictureIdProperty =
            Property.RegisterRefId<double>(e => e.PictureId);
        public double PictureId
        {
            get { return (double)GetRefId(PictureIdProperty); }
            set { SetRefId(PictureIdProperty, value); }
        }

        public static readonly RefEntityProperty<FirstInspBillAttachment> PictureProperty =
            Property.RegisterRef<FirstInspBillAttachment>(e => e.Picture, PictureIdProperty);
        public FirstInspBillAttachment Picture
        {
            get { return GetRefEntity<FirstInspBillAttachment>(PictureProperty); }
            set { SetRefEntity(PictureProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Parent marks the detail row as this picture's owner, in line with the
        /// ChildEntity attribute on the class.
        /// </summary>
        public static readonly IRefIdProperty DetailIdProperty =
            Property.RegisterRefId<double>(e => e.DetailId, ReferenceType.Parent);
        
        public double DetailId
        {
            get { return (double)GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<FirstInspBillDetail> DetailProperty =
            Property.RegisterRef<FirstInspBillDetail>(e => e.Detail, DetailIdProperty);

        public FirstInspBillDetail Detail
        {
            get { return GetRefEntity<FirstInspBillDetail>(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }
        #endregion
    }


    internal class FirstInspDefectPicConfig : EntityConfig<FirstInspDefectPic>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FIRST_DFCT_PIC_DTL").MapAllProperties();
            // Phantoms are enabled for defect pictures, whereas FirstInspValConfig disables them
            // for test values.
            Meta.EnablePhantoms();
        }
    }
}
