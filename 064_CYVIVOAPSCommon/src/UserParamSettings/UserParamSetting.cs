/*
 * Defines a stored root entity for per-user settings, grouped by category, where each row is a
 * code and value pair with a description, together with its table mapping. The user is stored as a
 * plain numeric id rather than a reference, and UserParamSettingController filters rows by that id
 * and by category. The config maps every property to one table and widens the Value column to 4000
 * characters so longer values fit.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.UserParamSettings
{
    /// <summary>
    /// 用户参数设置：每个用户按分类（UserParamType）保存的键值配置，如甘特图显示范围、菜单勾选等。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("用户参数设置")]
    public partial class UserParamSetting : DataEntity
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        [Label("用户")]
        public static readonly Property<double> IdentityIdProperty = P<UserParamSetting>.Register(e => e.IdentityId);
        /// <summary>
        /// A plain double with no reference property behind it, so no user entity is linked or
        /// loaded through it.
        /// </summary>
        public double IdentityId
        {
            get { return GetProperty(IdentityIdProperty); }
            set { SetProperty(IdentityIdProperty, value); }
        }

        /// <summary>
        /// 分类
        /// </summary>
        [Label("分类")]
        public static readonly Property<UserParamType> TypeProperty = P<UserParamSetting>.Register(e => e.Type);
        public UserParamType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 参数编码（分类内唯一）
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<UserParamSetting>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<UserParamSetting>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<UserParamSetting>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
    }

    internal class UserParamSettingConfig : EntityConfig<UserParamSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_USER_PARAM_SETTING").MapAllProperties();
            // Only the Value column gets this length. Code and Description keep whatever length
            // the mapping gives by default.
            Meta.Property(UserParamSetting.ValueProperty).ColumnMeta.HasLength(4000);
        }
    }
}
