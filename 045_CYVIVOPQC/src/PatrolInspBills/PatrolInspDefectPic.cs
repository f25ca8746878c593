/*
 * Child entity that holds one defect picture for a patrol inspection detail line. It links a
 * PatrolInspBillAttachment, the picture, to the PatrolInspBillDetail that owns it. Each link is a
 * pair of properties. An id property is registered with RegisterRefId. An entity property is then
 * registered with RegisterRef over that id. The getters and setters go through GetRefId/SetRefId
 * and GetRefEntity/SetRefEntity. The config maps every property to PATROL_DFCT_PIC_DTL and enables
 * phantoms.
 */
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Utils;
using System;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单缺陷图片表
    /// </summary>
    [ObjectModel.Label("缺陷图片")]
    [Serializable]
    [ChildEntity]
    public class PatrolInspDefectPic : InspDefectPicBase
    {
        #region OVERRIDE

        #region PictureId
        /// <summary>
        /// No ReferenceType is given here, so the picture is a plain reference. The detail link
        /// below is the Parent.
        /// </summary>
        public static readonly IRefIdProperty PictureIdProperty =
            P<PatrolInspDefectPic>.RegisterRefId(e => e.PictureId);
        public double PictureId
        {
            get
            {
                // GetRefId returns an untyped value, which is cast to double. Ids in these
                // entities are doubles.
                return (double)GetRefId(PictureIdProperty);
            }
            set
            {
                SetRefId(PictureIdProperty, value);
            }
        }
        #endregion

        #region Picture
        /// <summary>
        /// PictureIdProperty is passed as the id this entity reference resolves through.
        /// </summary>
        public static readonly RefEntityProperty<PatrolInspBillAttachment> PictureProperty =
            P<PatrolInspDefectPic>.RegisterRef(e => e.Picture, PictureIdProperty);
        public PatrolInspBillAttachment Picture
        {
            get
            {
                return GetRefEntity(PictureProperty);
            }
            set
            {
                SetRefEntity(PictureProperty, value);
            }
        }
        #endregion

        #region DetailId
        /// <summary>
        /// ReferenceType.Parent marks the detail line as the owner, matching the ChildEntity
        /// attribute on the class.
        /// </summary>
        public static readonly IRefIdProperty DetailIdProperty =
            P<PatrolInspDefectPic>.RegisterRefId(e => e.DetailId, ReferenceType.Parent);
        public double DetailId
        {
            get
            {
                return (double)GetRefId(DetailIdProperty);
            }
            set
            {
                SetRefId(DetailIdProperty, value);
            }
        }
        #endregion

        #region Detail
        /// <summary>
        /// Resolves the owning detail line through DetailIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<PatrolInspBillDetail> DetailProperty = 
            P<PatrolInspDefectPic>.RegisterRef(e => e.Detail, DetailIdProperty);

        public PatrolInspBillDetail Detail
        {
            get
            {
                return GetRefEntity(DetailProperty);
            }
            set
            {
                SetRefEntity(DetailProperty, value);
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// 巡检单缺陷图片表分配
    /// </summary>
    class PatrolInspDefectPicConfig : CYVIVO.MetaModel.EntityConfig<PatrolInspDefectPic>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including both ref ids, onto
            // PATROL_DFCT_PIC_DTL.
            Meta.MapTable("PATROL_DFCT_PIC_DTL").MapAllProperties();
            // Phantoms are enabled here. PatrolInspVal, the test-value child, disables them.
            Meta.EnablePhantoms();
        }
    }
}
