/*
 * Stores and looks up links between users and device ids through API services. SaveUserDevice adds
 * a link only when ExistDevice finds no row with the same device id and user id. The lookup
 * methods return device ids by user code or user id, singly or in batches.
 */
using System;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Rbac.Users;


namespace CYVIVO.Rbac.UserDevices
{
	/// <summary>
	/// 用户设备的控制器
	/// </summary>	
	public class UserDeviceController : DomainController, CYVIVO.Common.Users.IUserDevice
	{
		/// <summary>
		/// 保存实体,如果该用户与设备的关联不存在,则新建
		/// </summary>
		/// <param name="dto"></param>
		[ApiService("保存实体")]
		[return: ApiReturn("返回值没有具体含义，是为了在Android端接收值Result不为null")]
		public virtual string SaveUserDevice([ApiParameter("UserDevice传输实体 <br/>'DeviceId': 设备id,<br/>'UserId': 用户id,<br/>'UserCode': 用户编码")] UserDeviceDTO dto)
		{
			// A null dto is ignored, and the call still returns an empty string.
			if (dto != null)
			{
				//判断是否存在该设备则不做保存操作
				if (!ExistDevice(dto.DeviceId, dto.UserId))
				{
					UserDevice userDevice = new UserDevice()
					{
						DeviceId = dto.DeviceId,
						UserCode = dto.UserCode,
						UserId = dto.UserId,
						PersistenceStatus = PersistenceStatus.New
					};
					RepositoryFactory.Save(userDevice);
				}
			}
			return string.Empty;
		}

		[ApiService("根据用户编码获取对应的设备id")]
		[return: ApiReturn("设备id")]
		public virtual string GetDeviceIdByUserCode([ApiParameter("userCode 用户编码")] string userCode)
		{
			// When a user has several devices only the first row returned is used; no match gives
			// null.
			return Query<UserDevice>()
				.Where(p => p.UserCode == userCode)
				.FirstOrDefault()?.DeviceId;
		}

		[ApiService("根据用户id获取对应的设备id")]
		[return: ApiReturn("设备id")]
		public virtual string GetDeviceIdByUserId([ApiParameter("userId 用户id")] double? userId)
		{
			return Query<UserDevice>()
				.Where(p => p.UserId == userId)
				.FirstOrDefault()?.DeviceId;
		}
		[ApiService("根据一批用户编码 获取一批设备id")]
		[return: ApiReturn("设备id数组")]
		public virtual string[] GetDeviceIdsByUserCodes([ApiParameter("userCodes 用户编码数组")] string[] userCodes)
		{
			// An empty array returns null rather than an empty array; results are not deduplicated
			// and do not line up with the input order.
			if (userCodes.Length > 0)
			{
				return Query<UserDevice>()
					.Where(p => userCodes.Contains(p.UserCode))
					.ToList().Select(a => a.DeviceId).ToArray();
			}

			return null;
		}
		[ApiService("根据一批用户id 获取一批设备id")]
		[return: ApiReturn("设备id数组")]
		public virtual string[] GetDeviceIdsByUserIds([ApiParameter("userIds 用户id数组")] double?[] userIds)
		{
			if (userIds.Length > 0)
			{
				return Query<UserDevice>()
					.Where(p => userIds.Contains(p.UserId))
					.ToList().Select(a => a.DeviceId).ToArray();
			}

			return null;
		}
		/// <summary>
		/// 根据设备id则 判断该设备是否已存在,
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns></returns>
		private bool ExistDevice(string deviceId, double userId)
		{
			//判断账号与设备id的有效性
			if (!string.IsNullOrEmpty(deviceId) && userId > 0)
			{
				//获取该设备与该账号的关联集合
				var userDevices = Query<UserDevice>().Where(p => p.DeviceId == deviceId && p.UserId == userId).ToList();
				if (userDevices != null && userDevices.Count > 0)
				{
					return true;
				}
			}
			// Also reached when deviceId is empty or userId is zero or less, so SaveUserDevice
			// saves such links without a duplicate check.
			return false;
		}
	}

}
