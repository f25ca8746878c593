/*
 * Stores one per-user setting as a root entity in SYS_USER_SETTING. Each row holds the owning user
 * id, a required key, an optional source that scopes the key, and the value serialized as a
 * string. UserSettingController looks a row up by current user, key and source, and
 * UserSettingService_DB writes Vaule as JSON and reads it back.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Setting
{
    [Serializable]
    [RootEntity]
    [Label("用户配置表")]
    [DisplayMember("Key")]
    public class UserSetting : DataEntity
    {
        #region 属性
        /// <summary>
        /// 用户Id
        /// </summary>
        [Label("用户Id")]
        [Required]
        public static readonly Property<Double> UserIdProperty = P<UserSetting>.Register(e => e.UserId);
        /// <summary>
        /// Filled from AppRuntime.Identity.UserId when UserSettingService_DB creates a row, and
        /// used by the controller to limit lookups to the current user.
        /// </summary>
        public Double UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// 关键字
        /// </summary>
        [Label("关键字")]
        [Required]
        public static readonly Property<String> KeyProperty = P<UserSetting>.Register(e => e.Key);
        public String Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        [MaxLength(512)]
        public static readonly Property<String> SourceProperty = P<UserSetting>.Register(e => e.Source);
        public String Source
        {
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 序列化后的值
        /// </summary>
        [Label("序列化后的值")]
        [Required]
        [MaxLength(4000)]
        public static readonly Property<String> VauleProperty = P<UserSetting>.Register(e => e.Vaule);
        /// <summary>
        /// JSON text of the setting, capped at 4000 characters by both the attribute and the column
        /// mapping.
        /// </summary>
        public String Vaule
        {
            get { return GetProperty(VauleProperty); }
            set { SetProperty(VauleProperty, value); }
        }
        #endregion
    }
}
