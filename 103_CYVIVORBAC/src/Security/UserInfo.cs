using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Services;
using System.Security.Cryptography;
using System.Security.Principal;

namespace CYVIVO.Rbac.Security
{
	public class UserInfo
	{
		/// <summary>
		/// 用户Id
		/// </summary>
		public double UserId { get; set; }
		/// <summary>
		///员工id
		/// </summary>
		public double EmployeeId { get; set; }
		/// <summary>
		///用户编码
		/// </summary>
		public string UserCode { get; set; }
		/// <summary>
		///用户姓名
		/// </summary>
		public string UserName { get; set; }
		/// <summary>
		///库存组织Code
		/// </summary>
		public int? InvOrg { get; set; }
	}
}
