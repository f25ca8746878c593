/*
 * Configuration record for sending mail through a mail server. It holds the host, port,
 * credentials, sender address and display name, and an SSL switch, each stored as a registered
 * framework property on a ConfigValue. Port, user name, password and sender address carry
 * Required, while host, display name and SSL do not. Display builds a one-line readable summary of
 * these settings and leaves the password out.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.EventFollows.Configs
{
    /// <summary>
    ///     邮件服务发送配置项
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("邮件服务发送配置项")]
    public class SendEmailServerConfigValue : ConfigValue
    {
        #region 服务器
        /// <summary>
        ///     服务器
        /// </summary>
        [Label("服务器")]
        public static readonly Property<string> HostProperty = P<SendEmailServerConfigValue>.Register(e => e.Host);

        /// <summary>
        ///     服务器
        /// </summary>
        public string Host
        {
            // Host has no Required attribute, unlike the port, the credentials and the sender
            // address.
            get { return GetProperty(HostProperty); }
            set { SetProperty(HostProperty, value); }
        }
        #endregion

        #region 端口
        /// <summary>
        ///     端口
        /// </summary>
        [Label("端口")]
        [Required]
        public static readonly Property<int> PortProperty = P<SendEmailServerConfigValue>.Register(e => e.Port);

        /// <summary>
        ///     端口
        /// </summary>
        public int Port
        {
            // The port is kept as an int, so Display prints it as a number with no further
            // formatting.
            get { return GetProperty(PortProperty); }
            set { SetProperty(PortProperty, value); }
        }
        #endregion

        #region 用户名
        /// <summary>
        ///     用户名
        /// </summary>
        [Label("用户名")]
        [Required]
        public static readonly Property<string> UserNameProperty = P<SendEmailServerConfigValue>.Register(e => e.UserName);

        /// <summary>
        ///     用户名
        /// </summary>
        public string UserName
        {
            // Required, and paired with Password as the sending account's credentials.
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }
        #endregion

        #region 密码
        /// <summary>
        ///     密码
        /// </summary>
        [Label("密码")]
        [Required]
        public static readonly Property<string> PasswordProperty = P<SendEmailServerConfigValue>.Register(e => e.Password);

        /// <summary>
        ///     密码
        /// </summary>
        public string Password
        {
            // Stored as a plain string like the other settings, and Display leaves it out of the
            // summary.
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }
        #endregion

        #region 发送邮箱显示名称
        /// <summary>
        ///     发送邮箱显示名称
        /// </summary>
        [Label("发送邮箱名称")]
        public static readonly Property<string> SendFromDisplayNameProperty = P<SendEmailServerConfigValue>.Register(e => e.SendFromDisplayName);

        /// <summary>
        ///     发送邮箱显示名称
        /// </summary>
        public string SendFromDisplayName
        {
            // Optional text shown as the sender name; Display prints it after the sender address.
            get { return GetProperty(SendFromDisplayNameProperty); }
            set { SetProperty(SendFromDisplayNameProperty, value); }
        }
        #endregion

        #region 发件邮箱
        /// <summary>
        ///     发件邮箱
        /// </summary>
        [Label("发件邮箱")]
        [Required]
        public static readonly Property<string> SendFromProperty = P<SendEmailServerConfigValue>.Register(e => e.SendFrom);

        /// <summary>
        ///     发送邮箱
        /// </summary>
        public string SendFrom
        {
            // Required sender address; Display labels it 发送邮箱.
            get { return GetProperty(SendFromProperty); }
            set { SetProperty(SendFromProperty, value); }
        }
        #endregion
        #region 启用SSL
        /// <summary>
        ///     启用SSL
        /// </summary>
        [Label("启用SSL")]
        public static readonly Property<bool> EnableSSLProperty = P<SendEmailServerConfigValue>.Register(e => e.EnableSSL);

        /// <summary>
        ///     启用SSL
        /// </summary>
        public bool EnableSSL
        {
            // A bool, so Display prints it as True or False.
            get { return GetProperty(EnableSSLProperty); }
            set { SetProperty(EnableSSLProperty, value); }
        }
        #endregion
        /// <summary>
        /// 显示内容
        /// </summary>
        public override string Display()
        {
            // Interpolates every setting except Password, in the order host, port, user name,
            // sender address, display name and SSL. For example, with Port 465 and EnableSSL true
            // the text contains 端口:465 and ends with 启用SSLTrue, because the bool is printed
            // directly after its label with no separator.
            return $"服务器:{Host},端口:{Port},用户名：{UserName},发送邮箱：{SendFrom},发送邮箱名称：{SendFromDisplayName},启用SSL{EnableSSL}";
        }

    }
}
