/*
 * Defines the user-to-device link entity and its table mapping. Each row pairs a device id with a
 * user id and user code. The user-to-device link is looked up by user id (as the class summary
 * says, for message push). UserDeviceConfig maps every registered property onto the
 * SYS_USER_DEVICE table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.UserDevices
{
    /// <summary>
    /// 用户与移动设备关联表，用于消息推送根据用户Id查找设备id
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("用户与移动设备关联表，用于消息推送根据用户Id查找设备id")]
    public class UserDevice : DataEntity
    {
        /// <summary>
        /// 设备id属性
        /// </summary>
        [Label("设备id")]
        public static readonly Property<string> DeviceIdProperty = P<UserDevice>.Register(e => e.DeviceId);
        /// <summary>
        /// 获取或设置 设备id 属性值。
        /// </summary>
        public string DeviceId
        {
            // Values live in the entity's property store, keyed by the static registered property
            // rather than a backing field, so the framework's mapping and change tracking can see
            // them.
            get { return this.GetProperty(DeviceIdProperty); }
            set { this.SetProperty(DeviceIdProperty, value); }
        }

        /// <summary>
        /// 用户id属性
        /// </summary>
        [Label("用户id")]
        public static readonly Property<double> UserIdProperty = P<UserDevice>.Register(e => e.UserId);
        /// <summary>
        /// 获取或设置 用户id 属性值。
        /// </summary>
        public double UserId
        {
            // UserId is a double, the same key type UserSecurity uses through Entity<double>, but
            // it is a plain value here and not a reference property.
            get { return this.GetProperty(UserIdProperty); }
            set { this.SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// 用户编码属性
        /// </summary>
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<UserDevice>.Register(e => e.UserCode);
        /// <summary>
        /// 获取或设置 用户编码 属性值。
        /// </summary>
        public string UserCode
        {
            get { return this.GetProperty(UserCodeProperty); }
            set { this.SetProperty(UserCodeProperty, value); }
        }
    }

    /// <summary>
    /// UserDevice 配置，用于客户自定义配置实体信息。
    /// </summary>
    internal class UserDeviceConfig : EntityConfig<UserDevice>
    {
        /// <summary>
        /// 重载 ConfigMeta 实现自定义的实体配置。
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps DeviceId, UserId and UserCode to columns of SYS_USER_DEVICE
            // without per-column settings.
            Meta.MapTable("SYS_USER_DEVICE").MapAllProperties().EnablePhantoms();
        }

    }
}
