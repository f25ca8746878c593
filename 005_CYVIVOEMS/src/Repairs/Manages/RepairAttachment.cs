/*
 * Attachment type for files uploaded during the repair work itself, owned by a Repair, plus its
 * repository and a config that adds a discriminator to the base attachment mapping.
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
    [Label("维修上传附件")]
    public class RepairAttachment : Attachment<Repair>
    { }

    #region 持久化对象
    /// <summary>
    /// 附件持久化对象
    /// </summary>
    [DataProvider(typeof(EmsEntityDataProvider))]
    public class RepairAttachmentRepository : AttachmentRepository<RepairAttachment>
    { }
    #endregion


    #region 元数据适配器
    internal class RepairAttachmentConfig : AttachmentEntityConfig<RepairAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Differs from EMS_REPAIR_APPLY on RepairApplyAttachment, so rows of the two kinds on
            // the same Repair are told apart.
            Meta.EnableDiscriminator("EMS_REPAIR_FIX");
        }
    }
    #endregion
}
