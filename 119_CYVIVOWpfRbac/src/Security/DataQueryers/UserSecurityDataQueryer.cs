/*
 * Answers signature and account-security queries for the client and checks whether a given user
 * may sign an operation. When constructed, CommandTypeManager scans every loaded module's assembly
 * for concrete, non-generic IClientCommand types and keys them by full type name in a static
 * dictionary. UserSecurityDataQueryer holds one static instance of it and uses it in SignCheck to
 * find the command named in the signature data. The other query methods forward to ISignature,
 * UserController or IUserAgreement resolved from AppRuntime.Service, and results travel back as
 * the serializable UserInfo and SignConfigData.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Common.UserAgreement;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Signature;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.Security.DataQueryers
{

    public class CommandTypeManager
    {
        /// <summary>
        /// Shared by all instances and keyed by Type.FullName, so a later type with the same full
        /// name overwrites an earlier one instead of throwing.
        /// </summary>
        private static Dictionary<string, Type> _commands = new Dictionary<string, Type>();
        /// <summary>
        /// Every construction rescans all modules and refills the static map; the queryer creates
        /// its instance once, in a static field.
        /// </summary>
        public CommandTypeManager()
        {
            InitCommands();
        }
        public static void InitCommands()
        {
            foreach (var i in AppRuntime.GetAllModules())
            {
                foreach (var type in i.Assembly.GetTypesSafely())
                {
                    if (!type.IsGenericType && !type.IsAbstract && typeof(IClientCommand).IsAssignableFrom(type))
                    {
                        var name = type.FullName;
                        _commands[name] = type;
                    }
                }
            }
        }

        public IClientCommand GetCommand(string name)
        {
            if (!_commands.TryGetValue(name, out var type))
            {
                throw new PlatformException("找不到命令{0}".FormatArgs(name));
            }
            // Each call creates a new instance through Activator.CreateInstance, which needs a
            // public parameterless constructor on the registered type.
            return Activator.CreateInstance(type) as IClientCommand;
        }
    }

    [AllowAnonymous]
    public class UserSecurityDataQueryer
    {
        private static CommandTypeManager _commandTypeManage = new CommandTypeManager();
        /// <summary>
        /// 检查当前用户登录是否，需要签名
        /// </summary>
        /// <returns></returns>
        public bool IsCheckByLogin()
        {
            return AppRuntime.Service.Resolve<ISignature>().IsSignByLogin();
        }

        /// <summary>
        /// 查询用户密码强度
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public SignUserSecurity GetSignUserSecurity(double userId)
        {
            return AppRuntime.Service.Resolve<UserController>().GetSignUserSecurity(userId);
        }

        /// <summary>
        /// 是否要签名
        /// </summary>
        /// <param name="signatureData"></param>
        /// <returns></returns>
        public SignConfigData CheckIsNeedToSign(SignatureData signatureData)
        {
            // IsSignByLogin is looked up only when signing is required; otherwise both flags stay
            // false.
            SignConfigData signConfigData = new SignConfigData();
            signConfigData.IsNeedToSign = AppRuntime.Service.Resolve<ISignature>().CheckIsNeedToSign(signatureData);
            if (signConfigData.IsNeedToSign)
            {
                signConfigData.IsSignByLogin = AppRuntime.Service.Resolve<ISignature>().IsSignByLogin();
            }
            return signConfigData;
        }

        /// <summary>
        /// 数字签名操作检查
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="password"></param>
        /// <param name="signatureData"></param>
        /// <returns></returns>
        public UserInfo SignCheck(string userCode, string password, SignatureData signatureData)
        {
            UserInfo userinfo = new UserInfo();
            User user = AppRuntime.Service.Resolve<UserController>().SignCheck(userCode, password);
            // A signer who authenticates as the currently logged-in identity is rejected when
            // ISignature says this signature may not be signed by its initiator.
            if (user != null && AppRuntime.Identity.UserId == user.Id && !AppRuntime.Service.Resolve<ISignature>().CheckCanSignByMe(signatureData))
            {
                throw new AuthenticationException(AuthenticationErrorCode.Error, "不允许发起人签名".L10N());
            }
            // Authorization order: having no roles at all rejects, and any admin role accepts at
            // once. Otherwise the role ids must hold the permission for this parent type, entity
            // type, command and platform; failing that, the named command type must be marked
            // anonymous.
            EntityList<Role> roleList = AppRuntime.Service.Resolve<RoleController>().GetRoleListByUserId(user.Id);
            //判断签名人是否有授权
            if (roleList != null && roleList.Count > 0)
            {
                if (!roleList.Any(f => f.IsAdmin))
                {
                    var roleIds = roleList.Select(a => a.Id).ToList();
                    if (signatureData.ParentType.IsNullOrEmpty())
                    {
                        // Fills ParentType from EntityType on the caller's own SignatureData
                        // object, so the caller sees the change after this method returns.
                        signatureData.ParentType = signatureData.EntityType;
                    }
                    if (!AppRuntime.Service.Resolve<RoleController>().GetPermissionAllowRoleBySign(roleIds, signatureData.ParentType, signatureData.EntityType, signatureData.CommandName, (global::CYVIVO.Common.Platform.Platform)signatureData.Platform))
                    {
                        if (signatureData.Cmd.IsNullOrEmpty())
                        {
                            throw new AuthenticationException(AuthenticationErrorCode.Error, "签名人没有命令权限".L10N());
                        }
                        // GetCommand throws PlatformException for an unknown name, so a Cmd naming
                        // no loaded command type fails here. A found command passes only if its
                        // class carries AllowAnonymousAttribute directly (inherit is false) or
                        // implements IAllowAnonymous.
                        var command = _commandTypeManage.GetCommand(signatureData.Cmd)?.GetType();
                        if (command != null &&
                            !command.IsDefined(typeof(AllowAnonymousAttribute), false) &&
                            !typeof(IAllowAnonymous).IsAssignableFrom(command))
                        {
                            throw new AuthenticationException(AuthenticationErrorCode.Error, "签名人没有命令权限".L10N());
                        }
                    }
                }
            }
            else
            {
                throw new AuthenticationException(AuthenticationErrorCode.Error, "签名人没有命令权限".L10N());
            }
            // Id is the linked employee's id, not the user's. Name combines the employee name and
            // the user code; for example, name Ann and code A01 give "Ann[A01]".
            userinfo.Id = user.EmployeeId.Value;
            userinfo.Name = string.Format("{0}[{1}]", user.Employee.Name, user.Code);
            return userinfo;
        }

        public object GetEnableUserAgreement()
        {
            return AppRuntime.Service.Resolve<IUserAgreement>().GetEnableUserAgreement();
        }
    }

    [Serializable]
    public class UserInfo
    {
        public double Id { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class SignConfigData
    {
        /// <summary>
        /// 是否需要签名
        /// </summary>
        public bool IsNeedToSign { get; set; }

        /// <summary>
        /// 是否通过登录实现签名
        /// </summary>
        public bool IsSignByLogin { get; set; }
    }
}
