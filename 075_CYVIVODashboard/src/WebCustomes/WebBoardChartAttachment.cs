/*
 * Defines the file attachments that belong to a web board chart, along with their metadata config
 * and their repository. The config adds a "WebBoardChartAttachment" discriminator on top of the
 * base attachment mapping. The controller reads the discriminator entry from this metadata as the
 * upload folder prefix. Deleting a row first removes the stored file through DashboardController.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Serialization;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Discriminator;

namespace CYVIVO.Dashboard.WebCustomes
{
	#region 实体

	/// <summary>
	/// 看板图表 上传附件 实体类型。
	/// </summary>
	[Serializable][ChildEntity][DisplayMember("FileName")]
	[Label("图表上传附件")]
	public class WebBoardChartAttachment : Attachment<WebBoardChart>
	{
    }

	#endregion 实体

	#region 配置

	internal class WebBoardChartAttachmentConfig : AttachmentEntityConfig<WebBoardChartAttachment>
	{
		protected override void ConfigMeta()
		{
			base.ConfigMeta();
            Meta.EnableDiscriminator("WebBoardChartAttachment");

        }
	}

	#endregion 配置

	#region 仓储

	/// <summary>
	/// 看板图表 上传附件 仓储类型。
	/// </summary>
	public class WebBoardChartAttachmentRepository : AttachmentRepository<WebBoardChartAttachment>
	{
		#region 公共方法

        protected override void Delete(Entity entity)
        {
            // The file is deleted before the row, so if DeleteFile throws, the row stays.
            AppRuntime.Service.Resolve<DashboardController>().DeleteAttachmentFile(entity as WebBoardChartAttachment);
            base.Delete(entity);
        }

        protected override bool AllowUpdate
        {
            get
            {
                return true;
            }
        }

        #endregion 公共方法
    }

	#endregion 仓储
}
