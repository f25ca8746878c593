using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.Rbac.UserDevices
{
	/// <summary>
	/// 保存用户Id与DeviceId的传输实体
	/// </summary>
	public class UserDeviceDTO
	{
		/// <summary>
		/// 设备ID
		/// </summary>
		public string DeviceId { get; set; }
		/// <summary>
		/// 用户Id
		/// </summary>
		public double UserId { get; set; }

		/// <summary>
		/// 用户编码
		/// </summary>
		public string UserCode { get; set; }
	}
}
