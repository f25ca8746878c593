using CYVIVO.Configuration;

namespace CYVIVO.Common.Configs {
	/// <summary>
	/// 配置项名称约定
	/// </summary>
	[ConfigKey]
	public class CommonConfigKeys {
		/// <summary>
		/// 附件上传地址
		/// </summary>
		public const string PathAttachment = "path.attachment";
		/// <summary>
		/// 身份验证授权的UserId（如果支持多租户平台，SSO用户）
		/// </summary>
		public const string SysUserId = "Sys.UserId";
		/// <summary>
		/// 身份验证授权后缓存的EmployeeId（如果支持多租户平台，SSO用户）
		/// 每次域环境设定身份的时候，必须先从Sys.EmployeeId中获取身份EmployeeId，然后从缓存中获取
		/// </summary>
		public const string SysEmployeeId = "Sys.EmployeeId";
		/// <summary>
		/// 附件下载地址
		/// </summary>
		public const string ClientAttachmentDownloadUrl = "client.attachmentDownloadUrl";
		/// <summary>
		/// 附件上传分类
		/// </summary>
		public const string PathAttachmentType = "path.attachmentType";
		/// <summary>
		/// 上传类型dll或者amd
		/// </summary>
		public const string PathUploadType = "path.uploadType";
		/// <summary>
		/// ftp根目录
		/// </summary>
		public const string FtpPath = "ftp.path";
		/// <summary>
		/// 用户名
		/// </summary>
		public const string FtpUserName = "ftp.userName";
		/// <summary>
		/// 密码
		/// </summary>
		public const string FtpPassword = "ftp.password";
	}
}
