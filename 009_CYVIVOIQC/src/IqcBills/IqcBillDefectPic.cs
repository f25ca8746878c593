/*
 * Defines the child record that links one defect picture to one incoming inspection bill detail,
 * and maps it to a table. PictureId and DetailId are non-nullable id properties. Each is paired
 * with a reference property that yields the IqcAttachment or IqcBillDetail it points to. The
 * detail reference is registered as Reinforcing, while the picture reference is Normal. The config
 * maps every property to IQC_DFCT_PIC_DTL and enables phantoms for this entity.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.CSM.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 检验缺陷图片表
    /// </summary>
    [ChildEntity]
    [Serializable, Label("缺陷图片")]
    public class IqcBillDefectPic : InspDefectPicBase
    {
        /// <summary>
        /// 图片ID
        /// </summary>
        public static readonly IRefIdProperty PictureIdProperty =
            P<IqcBillDefectPic>.RegisterRefId(e => e.PictureId, ReferenceType.Normal);
        /// <summary>
        /// 图片ID
        /// </summary>
        public Double PictureId
        {
            // The result of GetRefId is cast to a non-nullable double, so this property never
            // yields null.
            get { return (double)GetRefId(PictureIdProperty); }
            set { SetRefId(PictureIdProperty, value); }
        }

        /// <summary>
        /// Backed by PictureIdProperty, so the Picture entity and PictureId describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<IqcAttachment> PictureProperty =
            P<IqcBillDefectPic>.RegisterRef(e => e.Picture, PictureIdProperty);
        /// <summary>
        /// 图片ID
        /// </summary>
        public IqcAttachment Picture
        {
            get { return GetRefEntity(PictureProperty); }
            set { SetRefEntity(PictureProperty, value); }
        }

        /// <summary>
        /// 来料检验单明细ID
        /// </summary>
        public static readonly IRefIdProperty DetailIdProperty =
            P<IqcBillDefectPic>.RegisterRefId(e => e.DetailId, ReferenceType.Reinforcing);
        /// <summary>
        /// 来料检验单明细ID
        /// </summary>
        public Double DetailId
        {
            // Read and written the same way as PictureId, but registered as a Reinforcing
            // reference rather than a Normal one.
            get { return (double)GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }

        /// <summary>
        /// 来料检验单明细引用属性
        /// </summary>
        public static readonly RefEntityProperty<IqcBillDetail> DetailProperty =
            P<IqcBillDefectPic>.RegisterRef(e => e.Detail, DetailIdProperty);
        /// <summary>
        /// 来料检验单明细属性
        /// </summary>
        public IqcBillDetail Detail
        {
            // Resolved through DetailIdProperty, so it points to the same detail as DetailId.
            get { return GetRefEntity(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }

    }

    /// <summary>
    /// 来料检验单明细缺陷图片配置类
    /// </summary>
    class IqcBillDefectPicConfig : EntityConfig<IqcBillDefectPic>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("IQC_DFCT_PIC_DTL").MapAllProperties();
            // Phantoms are enabled here, whereas IqcBillDetailConfig disables them for the detail
            // table that owns these pictures.
            this.Meta.EnablePhantoms();
        }
    }
}
