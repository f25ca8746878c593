/*
 * View model carrying the fields used for PC QR-code login. These are the user name, employee
 * name, password, a separate LDAP password and a login type, all plain strings. Each value is a
 * registered managed property read and written through GetProperty/SetProperty. The class is
 * marked serializable and as a root entity. It contains no validation or behaviour of its own, so
 * any checking of these values happens wherever the object is consumed.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.Users;
using System.Collections.Concurrent;
using CYVIVO.Common.Users;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Users
{
     [Serializable]
    /// <summary>
    /// PC扫码登录信息
    /// </summary>
    [RootEntity]
    public class QRLoginInfo : ViewModel
    {
        #region 属性

        /// <summary>
        /// 用户名
        /// </summary>
        [Label("用户名")]
        public static readonly Property<string> UserNameProperty = P<QRLoginInfo>.Register(e => e.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }
        /// <summary>
        /// 姓名
        /// </summary>
        [Label("员工姓名")]
        public static readonly Property<string> EmployeeNameProperty = P<QRLoginInfo>.Register(e => e.EmployeeName);
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
            set { SetProperty(EmployeeNameProperty, value); }
        }
        
        /// <summary>
        /// 密码
        /// </summary>
        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<QRLoginInfo>.Register(e => e.Password);
        /// <summary>
        /// The password is held as an ordinary string property, with no masking or transformation
        /// in this class.
        /// </summary>
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }

        /// <summary>
        /// LDAP密码
        /// </summary>
        [Label("LDAP密码")]
        public static readonly Property<string> LPasswordProperty = P<QRLoginInfo>.Register(e => e.LPassword);
        /// <summary>
        /// LPassword is kept apart from Password so that both the native and LDAP credentials can
        /// travel in one object.
        /// </summary>
        public string LPassword
        {
            get { return GetProperty(LPasswordProperty); }
            set { SetProperty(LPasswordProperty, value); }
        }
       
        /// <summary>
        /// 验证类型
        /// </summary>
        [Label("验证类型")]
        public static readonly Property<string> LoginTypeProperty = P<QRLoginInfo>.Register(e => e.LoginType);
        /// <summary>
        /// LoginType is free text, and nothing here restricts it to a known set of values.
        /// </summary>
        public string LoginType
        {
            get { return GetProperty(LoginTypeProperty); }
            set { SetProperty(LoginTypeProperty, value); }
        }
        #endregion
    }
}
