namespace CYVIVO.Setting
{
    /// <summary>
    /// 当前用户的个人设置：按键与来源保存、读取与删除
    /// </summary>
    public interface IUserSettingService
    {
        /// <summary>
        /// 读取设置，没有时返回默认值
        /// </summary>
        T GetUserSetting<T>(string key, string source = null);

        /// <summary>
        /// 保存设置，已有同键同来源的设置时覆盖
        /// </summary>
        bool AddUserSetting(string key, object value, string source = null);

        /// <summary>
        /// 删除设置，没有可删的设置时返回 false
        /// </summary>
        bool DeleteUserSetting(string key, string source = null);
    }
}
