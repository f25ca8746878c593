/*
 * A view model that pairs a user's id, code and name with a password string for display or entry.
 * It has no table mapping or rules of its own. Each value is kept in the property store under its
 * registered property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Users.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("用户和密码视图")]
    public class UserPassWordViewModel : ViewModel
    {
        /// <summary>
        /// The id is a double, the same type as UserSecurity.UserId and the User key it refers to.
        /// </summary>
        [Label("用户ID")]
        public static readonly Property<double> UserIdProperty = P<UserPassWordViewModel>.Register(e => e.UserId);
        /// <summary>
        /// 获取或设置 用户ID 属性值。
        /// </summary>
        public double UserId
        {
            // Reads and writes go through GetProperty and SetProperty, so the framework sees
            // changes the same way as on the entities.
            get { return GetProperty<double>(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<UserPassWordViewModel>.Register(e => e.UserCode);
        /// <summary>
        /// 获取或设置 用户编码 属性值。
        /// </summary>
        public string UserCode
        {
            get { return GetProperty<string>(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }
        [Label("用户名称")]
        public static readonly Property<string> UserNameProperty = P<UserPassWordViewModel>.Register(e => e.UserName);
        /// <summary>
        /// 获取或设置 用户名称 属性值。
        /// </summary>
        public string UserName
        {
            get { return GetProperty<string>(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }
        /// <summary>
        /// PassWord is a plain string property with no length or required attribute, unlike the
        /// Password field on UserSecurity.
        /// </summary>
        [Label("用户密码")]
        public static readonly Property<string> PassWordProperty = P<UserPassWordViewModel>.Register(e => e.PassWord);
        /// <summary>
        /// 获取或设置 用户密码 属性值。
        /// </summary>
        public string PassWord
        {
            get { return GetProperty<string>(PassWordProperty); }
            set { SetProperty(PassWordProperty, value); }
        }

    }
}
