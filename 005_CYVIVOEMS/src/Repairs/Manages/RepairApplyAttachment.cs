/*
 * Attachment type for files uploaded with a repair application, owned by a Repair, with its
 * repository and metadata config adding a discriminator to the base attachment mapping.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 附件
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("申请上传附件列表")]
    public class RepairApplyAttachment : Attachment<Repair>
    { }

    #region 持久化对象
    /// <summary>
    /// 附件持久化对象
    /// </summary>
    [DataProvider(typeof(EmsEntityDataProvider))]
    public class RepairApplyAttachmentRepository : AttachmentRepository<RepairApplyAttachment>
    { }
    #endregion


    #region 元数据适配器
    internal class RepairApplyAttachmentConfig : AttachmentEntityConfig<RepairApplyAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // This value differs from the EMS_REPAIR_FIX used by RepairAttachment, which keeps the
            // two attachment lists of one Repair apart.
            Meta.EnableDiscriminator("EMS_REPAIR_APPLY");
        }
    }
    #endregion
}
