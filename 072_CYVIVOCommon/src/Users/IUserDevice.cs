namespace CYVIVO.Common.Users
{
    /// <summary>
    /// 用户登录设备（APP 推送时按用户取设备）
    /// </summary>
    public interface IUserDevice
    {
        /// <summary>
        /// 按一组用户Id取它们的设备Id
        /// </summary>
        string[] GetDeviceIdsByUserIds(double?[] userIds);
    }
}
