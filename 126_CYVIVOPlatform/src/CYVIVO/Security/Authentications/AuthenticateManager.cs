/*
 * Chooses an authentication provider for each user and runs the sign-in checks. Providers are
 * registered in a case-insensitive dictionary under the name from their
 * AuthenticationModeAttribute. The password path looks up the user through an IUserService
 * resolved from AppRuntime.Service, picks the provider named by the user's AuthenticateType,
 * confirms it is enabled, and lets it validate the password. Ticket and card-number paths follow
 * the same pattern. Failures are AuthenticationException values with an error code and a localized
 * message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Security.Authentications
{
    /// <summary>
    /// 身份验证方式：标记验证提供者的名称（用户的验证方式）与显示名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AuthenticationModeAttribute : Attribute
    {
        /// <summary>
        /// Name is the registry key, Label is the display text, and Order sorts EnumToDictionary;
        /// Description is not read in this file.
        /// </summary>
        public AuthenticationModeAttribute(string name, string label, int order)
        {
            this.Name = name;
            this.Label = label;
            this.Order = order;
        }

        public string Name { get; }

        public string Label { get; }

        public int Order { get; }

        public string Description { get; set; }
    }

    /// <summary>
    /// 身份验证的提供者
    /// </summary>
    public abstract class AuthenticateProvider
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        public virtual bool IsEnable => true;

        /// <summary>
        /// 验证账号与密码，失败时抛出 <see cref="AuthenticationException"/>
        /// </summary>
        public abstract void Authenticate(string userName, string password);

        /// <summary>
        /// 验证票据，返回票据对应的账号；失败时抛出 <see cref="AuthenticationException"/>
        /// </summary>
        public virtual string Authenticate(string ticket)
            => throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "验证方式不支持票据登录".L10N());
    }

    /// <summary>
    /// 身份验证管理：按用户的验证方式选择提供者
    /// </summary>
    public class AuthenticateManager
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "native" and "Native" select the same registration.
        /// </summary>
        private readonly ConcurrentDictionary<string, Registration> _providers =
            new ConcurrentDictionary<string, Registration>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keeps the provider together with its mode attribute so that the label and order stay
        /// available for display and sorting.
        /// </summary>
        private class Registration
        {
            public AuthenticateProvider Provider;
            public AuthenticationModeAttribute Mode;
        }

        /// <summary>
        /// 当前的验证管理
        /// </summary>
        public static AuthenticateManager Current { get; set; } = new AuthenticateManager();

        /// <summary>
        /// 用户没有指定验证方式时使用的提供者名称
        /// </summary>
        public string DefautlUniqueIdentifier { get; set; } = "Native";

        /// <summary>
        /// 登记提供者，名称取自它的 <see cref="AuthenticationModeAttribute"/>，没有时为类型名
        /// </summary>
        public void RegisterProvider<T>() where T : AuthenticateProvider, new()
            => this.RegisterProvider(new T());

        public void RegisterProvider(AuthenticateProvider provider)
        {
            if (provider == null) throw new ArgumentNullException(nameof(provider));
            // Without the attribute, the class name is used as both name and label, with order 0.
            var mode = provider.GetType().GetCustomAttribute<AuthenticationModeAttribute>()
                ?? new AuthenticationModeAttribute(provider.GetType().Name, provider.GetType().Name, 0);
            // Registering a second provider under the same name replaces the first; the last
            // registration wins.
            _providers[mode.Name] = new Registration { Provider = provider, Mode = mode };
        }

        /// <summary>
        /// 按名称找提供者
        /// </summary>
        public AuthenticateProvider GetProvider(string name)
        {
            // A blank name falls back to DefautlUniqueIdentifier, which is "Native" by default. If
            // that default is null, the lookup is skipped and the "not registered" error is
            // thrown.
            if (name.IsNullOrWhiteSpace()) name = this.DefautlUniqueIdentifier;
            if (name != null && _providers.TryGetValue(name, out var registration)) return registration.Provider;
            throw new AuthenticationException(AuthenticationErrorCode.Error, "验证方式[{0}]没有登记".L10nFormat(name));
        }

        /// <summary>
        /// 验证方式的显示名；未登记时返回名称本身
        /// </summary>
        public string GetProviderName(string name)
        {
            if (name.IsNullOrWhiteSpace()) name = this.DefautlUniqueIdentifier;
            // Unregistered names are returned as given, without localization, so this never
            // throws.
            return name != null && _providers.TryGetValue(name, out var registration) ? registration.Mode.Label.L10N() : name;
        }

        /// <summary>
        /// 已登记的验证方式：名称 → 显示名，按顺序
        /// </summary>
        public Dictionary<string, string> EnumToDictionary()
            => _providers.Values.OrderBy(r => r.Mode.Order).ThenBy(r => r.Mode.Name)
                .ToDictionary(r => r.Mode.Name, r => r.Mode.Label.L10N());

        /// <summary>
        /// 以账号和密码验证用户，返回登录用户
        /// </summary>
        public LoginUser Authenticate(string userCode, string password)
        {
            // Rejects a blank account before any user lookup or provider call.
            if (userCode.IsNullOrWhiteSpace())
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号不能为空".L10N());
            var users = UserService;
            // An unknown account gets the same error code, UserOrPasswordIncorrect, and a message
            // that reads "does not exist or password incorrect".
            var user = users.GetByCode(userCode)
                ?? throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号[{0}]不存在或密码错误".L10nFormat(userCode));
            var provider = this.GetProvider(user.AuthenticateType);
            if (!provider.IsEnable)
                throw new AuthenticationException(AuthenticationErrorCode.Disable, "验证方式[{0}]未启用".L10nFormat(this.GetProviderName(user.AuthenticateType)));
            // The provider signals failure by throwing. Nothing here catches it, so the exception
            // goes straight to the caller.
            provider.Authenticate(userCode, password);
            // The user is read again after the provider succeeds; if that second lookup returns
            // null, the earlier copy is returned instead.
            return users.GetByCode(userCode) ?? user;
        }

        /// <summary>
        /// 以指定验证方式的票据验证用户，返回登录用户
        /// </summary>
        public LoginUser AuthenticateByTicket(string mode, string ticket)
        {
            var provider = this.GetProvider(mode);
            if (!provider.IsEnable)
                throw new AuthenticationException(AuthenticationErrorCode.Disable, "验证方式[{0}]未启用".L10nFormat(this.GetProviderName(mode)));
            // The base AuthenticateProvider always throws InvalidTicket here, so only providers
            // that override this method support ticket login.
            var userCode = provider.Authenticate(ticket);
            // An empty user code from the provider counts as an invalid ticket rather than as an
            // unknown user.
            if (userCode.IsNullOrWhiteSpace())
                throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "ticket无效".L10N());
            // An unknown user raises NotFound here, unlike the password path, which reports
            // UserOrPasswordIncorrect.
            return UserService.GetByCode(userCode)
                ?? throw new AuthenticationException(AuthenticationErrorCode.NotFound, "账号[{0}]不存在".L10nFormat(userCode));
        }

        /// <summary>
        /// 以卡号验证用户，返回登录用户
        /// </summary>
        public LoginUser AuthenticateByCardNumber(string cardNumber)
        {
            if (cardNumber.IsNullOrWhiteSpace())
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "卡号不能为空".L10N());
            // The card path uses no provider: finding the card's user is the whole check.
            return UserService.GetByCardNumber(cardNumber)
                ?? throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "卡号[{0}]不存在".L10nFormat(cardNumber));
        }

        /// <summary>
        /// Resolved on every access. Authenticate keeps it in a local so that both of its lookups
        /// use the same instance.
        /// </summary>
        private static IUserService UserService => AppRuntime.Service.Resolve<IUserService>();
    }
}
