/*
 * Implements the user service: login and card or PIN lookup, password and signature-password
 * upkeep, locking, enabling, inventory-organisation choice, language and theme settings, group
 * lookups, employee linking and bulk user import. Identity data is in User, credential and lock
 * data in UserSecurity, and per-user preferences in UserData, each read through Query and written
 * through RepositoryFactory.Save or direct DB.Update statements. Authentication runs
 * GetUserByCode, then the UserSecurity row, then expiry and change-required checks, then the hash
 * comparison; failures raise the failure counter and can set UnlockTime, which IsLocked and
 * GetLoginUser later read. Changes to passwords, the current organisation or disablement write a
 * fresh id under the user's key in the Redis hash "UserSecurityCheck". SecurityPolicy and the
 * password configuration supply lengths, validity days, failure limits and lock times, and each
 * caller has its own fallback for when no policy row exists.
 */
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.ElectronicSignature;
using CYVIVO.Common.Employees;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Security;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Users.Configs;
using CYVIVO.Rbac.Users.ViewModels;
using CYVIVO.Logging;
using CYVIVO.MetaModel.View;
using CYVIVO.Security;
using CYVIVO.Threading;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CYVIVO.Rbac.Users
{


    /// <summary>
    /// Domain controller behind IUserService. Its methods share no instance state; all state lives
    /// in the database, the Redis hash and AppRuntime.
    /// </summary>
    public class UserController : DomainController, IUserService
    {
        /// <summary>
        /// Process-wide lock that serialises SetCurInvOrg, so the access check, UserData upsert and
        /// AppRuntime update run as one unit within this process.
        /// </summary>
        private static readonly object orgLock = new object();

        /// <summary>
        /// 日志
        /// </summary>
        protected CYVIVO.Logging.ILogger Logger => AppRuntime.Logger;

        public virtual bool IsAdmin(double userId)
        {
            // Delegates the admin decision to RoleController. GetUsers uses it to decide whether
            // to apply the inventory-organisation filter.
            return Resolve<RoleController>().IsAdmin(userId);
        }
        public virtual string GetCode(double userId)
        {
            // Returns null when no user has this id.
            return this.Query<User>().Where(p => p.Id == userId).Select(u => u.Code).FirstOrDefault<string>();
        }

        public virtual bool IsUserExist(double userId, string pwd)
        {
            // Hashes the supplied password with UserPasswordMd5, so a null pwd is hashed as an
            // empty string. The result is true when any UserSecurity row for the user holds that
            // hash.
            if (this.Query<UserSecurity>().Where(p => p.UserId == userId && p.Password == UserPasswordMd5(pwd)).FirstOrDefault() != null)
            {
                return true;
            }
            return false;
        }
        public virtual CYVIVO.Security.LoginUser GetById(double userId)
        {

            // Inner join to Employee, so a user with no linked employee yields null. Left join to
            // UserData, so a missing preference row only leaves Culture and CurInvOrg null. In the
            // projection the second lambda parameter is the employee (source of Name) and the
            // third is the user data (source of CurInvOrg and Language).
            return this.Query<User>()
                .LeftJoin<UserData>((x, y) => x.Id == y.UserId)
                .Join<Employee>((x, y) => x.EmployeeId == y.Id)
                .Where(p => p.Id == userId)
                .Select<Employee, UserData>((x, y, z) => new
                {
                    AuthenticateType = x.AuthenticateType,
                    Code = x.Code,
                    Id = x.Id,
                    EmployeeId = x.EmployeeId,
                    Name = y.Name,
                    State = x.State,
                    CurInvOrg = z.CurInvOrg,
                    Culture = z.Language

                })
                .FirstOrDefault<LoginUser>();
        }

        public virtual CYVIVO.Security.LoginUser GetByCode(string code)
        {

            // Same projection as GetById but keyed by login code, and it does not fill CurInvOrg,
            // so callers get only the culture from UserData.
            return this.Query<User>()
                .LeftJoin<UserData>((x, y) => x.Id == y.UserId)
                .Join<Employee>((x, y) => x.EmployeeId == y.Id)
                .Where(p => p.Code == code)
                .Select<Employee, UserData>((x, y, z) => new
                {
                    AuthenticateType = x.AuthenticateType,
                    Code = x.Code,
                    Id = x.Id,
                    EmployeeId = x.EmployeeId,
                    Name = y.Name,
                    State = x.State,
                    Culture = z.Language
                })
                .FirstOrDefault<LoginUser>();
        }

        public virtual CYVIVO.Security.LoginUser GetByCardNumber(string cardNumber)
        {
            // An empty card number is reported as a wrong user or password rather than as an
            // argument error, so the login caller sees an ordinary authentication failure.
            if (cardNumber.IsNullOrWhiteSpace())
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "卡号不能为空".L10N());
            }

            var user = this.Query<User>().Where(p => p.CardNumber == cardNumber).FirstOrDefault();
            if (user == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "卡号[{0}]不存在".L10nFormat(cardNumber));
            }

            // All state, lock and inventory-organisation checks happen in GetLoginUser.
            return GetLoginUser(user);
        }

        public virtual CYVIVO.Security.LoginUser GetByPin(string code)
        {
            if (code.IsNullOrWhiteSpace())
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号不能为空".L10N());
            }

            // The login code is tried first. Only when no user has that code is the value matched
            // against employee code or phone.
            var user = this.Query<User>().Where(p => p.Code == code).FirstOrDefault();
            if (user == null)
            {
                var list = this.Query<User>().Where(p => p.Employee.Code == code || p.Employee.Phone == code).ToList();
                // A phone or employee code shared by several users is rejected instead of picking
                // one. For example, two matches produce a message with the count 2 and both user
                // codes joined by commas.
                if (list.Count > 1)
                {
                    throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "找到[{0}]个用户[{1}]".L10nFormat(list.Count, list.Select(p => p.Code).Concat(",")));
                }
                user = list.FirstOrDefault();
            }
            if (user == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号[{0}]不存在或密码错误".L10nFormat(code));
            }
            return GetLoginUser(user);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: disabled, no employee link,
        /// locked (UnlockTime in the future), then resigned employee. Only after all pass does it
        /// build the LoginUser and settle the current inventory organisation, which may write
        /// UserData and Redis through SetCurInvOrg.
        /// </summary>
        private LoginUser GetLoginUser(User user)
        {
            if (user.State == State.Disable)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserDisabled, "账号[{0}]被禁用,请联系管理员处理".L10nFormat(user.Code));
            }

            if (user.EmployeeId == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号未与员工关联".L10N());
            }

            if (IsLocked(user))
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserLocked, "账号被锁定".L10N());
            }


            if (user.Employee?.EmployeeStatus == EmployeeStatus.Dimission)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserDisabled, "账号关联的员工[{0}]已离职".L10nFormat(user.Employee?.Name));
            }
            // The user's first assigned organisation serves as the fallback whenever the stored
            // current organisation cannot be used.
            var userInvOrg = GetUserInvOrg(user.Id);

            var culture = GetLanguage(user.Id);
            var curInvOrg = GetCurInvOrgCode(user.Id);


            var loginUser = new LoginUser()
            {
                AuthenticateType = user.AuthenticateType,
                Code = user.Code,
                Id = user.Id,
                EmployeeId = user.EmployeeId,
                Name = user.Employee?.Name,
                State = user.State,
                Culture = culture,
                CurInvOrg = curInvOrg
            };
            // curInvOrg is an organisation code, not an id. It is looked up through
            // IInvOrg.GetById with that code value.
            if (curInvOrg != null)
            {
                var appInvOrg = Resolve<IInvOrg>().GetById(curInvOrg.Value);
                if (appInvOrg == null)//在当前库存组织不存在时,给当前用户设置一个库存组织
                {
                    // Falls back to the first assigned organisation, or to
                    // InvOrgController.InitInvOrg when the user has none. SetCurInvOrg still
                    // requires a UserInInvOrg link to that code and throws a ValidationException
                    // otherwise.
                    var newInvOrg = userInvOrg?.Code ?? InvOrgController.InitInvOrg.Code;
                    SetCurInvOrg(user.Id, newInvOrg);
                    loginUser.CurInvOrg = newInvOrg;
                    return loginUser;
                }
                else if (!HasInvOrg(user.Id, curInvOrg.Value))
                {
                    var newInvOrg = userInvOrg?.Code ?? InvOrgController.InitInvOrg.Code;
                    SetCurInvOrg(user.Id, newInvOrg);
                    loginUser.CurInvOrg = newInvOrg;
                    this.Logger.Warn("切换库存组织,原库存组织[{0}]".FormatArgs(curInvOrg));
                    return loginUser;
                }
            }
            else
            {
                // With no stored current organisation, a user who has at least one assignment gets
                // the first one persisted. A user with none is returned with CurInvOrg null.
                if (userInvOrg != null)
                {
                    this.Logger.Warn("用户[{0}]没添加库存组织,赋空值".FormatArgs(user.Code));
                    loginUser.CurInvOrg = userInvOrg.Code;
                    SetCurInvOrg(user.Id, userInvOrg.Code);
                }

            }
            return loginUser;
        }

        /// <summary>
        /// Each filter is applied only when its criterion is set. Code, card number and the
        /// employee text use substring matching, and the employee text matches either the employee
        /// code or the employee name.
        /// </summary>
        public virtual EntityList GetUsers(UserCriteria criteria)
        {
            var query = this.Query<User>();
            if (criteria.Code.IsNotEmpty())
            {
                query.Where(u => u.Code.Contains(criteria.Code));
            }
            if (criteria.EmployeeId != null)
            {
                query.Where(u => u.EmployeeId == criteria.EmployeeId);
            }
            if(criteria.EmployeeNo.IsNotEmpty())
            {
                query.Where(p => p.Employee.Code.Contains(criteria.EmployeeNo) || p.Employee.Name.Contains(criteria.EmployeeNo));
            }
            query.WhereIf(criteria.State != null, u => u.State == criteria.State);
            query.WhereIf(!criteria.CardNumber.IsNullOrWhiteSpace(), u => u.CardNumber.Contains(criteria.CardNumber));
            // firstQuery is the expression tree behind the fluent query. The organisation
            // condition below is attached to its Where clause.
            var firstQuery = query.ToQuery();

            var queryFactory = QueryFactory.Instance;

            // Administrators see every user. For anyone else the list is narrowed by the current
            // inventory organisation held in AppRuntime.InvOrg.
            if (!IsAdmin(AppRuntime.Identity.UserId))
            {
                // Correlated subquery: joins UserInInvOrg to InvOrg on the organisation id and
                // requires the row's user id to equal the outer user's id and the organisation
                // code to equal AppRuntime.InvOrg.
                var orgQuery = queryFactory.Query(RepositoryFactory.Find<UserInInvOrg>());
                orgQuery.Selection = queryFactory.Literal("1");
                var invOrg = queryFactory.Table(RepositoryFactory.Find<CYVIVO.Rbac.InvOrgs.InvOrg>());
                orgQuery.From = queryFactory.Join(orgQuery.From, invOrg, queryFactory.Constraint(
                    orgQuery.MainTable.FindColumn(UserInInvOrg.InvOrgIdProperty), invOrg.FindColumn(CYVIVO.Domain.Entity.IdProperty)), JoinType.InnerJoin);

                orgQuery.Where = queryFactory.And(queryFactory.Constraint(
                    (IQueryNode)firstQuery.MainTable.FindColumn(CYVIVO.Domain.Entity.IdProperty), orgQuery.MainTable.FindColumn(UserInInvOrg.UserIdProperty)), queryFactory.Constraint((IQueryNode)invOrg.FindColumn(CYVIVO.Rbac.InvOrgs.InvOrg.CodeProperty), (object)AppRuntime.InvOrg)
                    );

                CYVIVO.Domain.Query.IConstraint condition1 = queryFactory.Exists(orgQuery, false);//根据库存组织过滤用户
                //子查询
                var subQuery = queryFactory.Query(RepositoryFactory.Find<UserInInvOrg>());
                subQuery.Selection = queryFactory.Literal("1");
                subQuery.Where = queryFactory.Constraint((IQueryNode)firstQuery.MainTable.FindColumn(CYVIVO.Domain.Entity.IdProperty), subQuery.MainTable.FindColumn(UserInInvOrg.UserIdProperty));
                // Second correlated subquery over UserInInvOrg for the same user with no
                // organisation test. Per its inline comment it admits users who have no
                // organisation assignment at all.
                CYVIVO.Domain.Query.IConstraint condition2 = queryFactory.Exists(subQuery, true);//没有分配库存组织的用户也允许访问

                // The organisation rule is ANDed onto the existing filters. A visible user is
                // either assigned to the current organisation or assigned to none.
                firstQuery.Where = queryFactory.And(firstQuery.Where, queryFactory.Or(condition1, condition2));
            }

            query.OrderBy(criteria.OrderInfoList);
            // Sorting and paging come from the criteria, and view properties are eager-loaded for
            // display.
            return query.ToList<User>(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual UserSecurity GetUserSecurityByUserId(double userId)
        {
            // Returns null when the user has never had a credential row; callers such as
            // SetPassword create one in that case.
            return this.Query<UserSecurity>().Where(u => u.UserId == userId).FirstOrDefault();
        }
        public virtual EntityList<UserSecurity> GetUserSecurityByUserIds(List<double> userIds)
        {
            // Translates into a single IN query over the supplied ids. An empty list yields an
            // empty result.
            return this.Query<UserSecurity>().Where(u => userIds.Contains(u.UserId)).ToList();
        }
        /// <summary>
        /// Builds the signature state for the client. All flags stay false unless the configured
        /// signature type is PasswordSign and a UserSecurity row exists.
        /// </summary>
        public virtual SignUserSecurity GetSignUserSecurity(double userId)
        {
            var signUserSecurity = new SignUserSecurity();
            var electronicConfig = ConfigService.GetConfig(new ElectronicSignatureConfig());
            var electronicType = electronicConfig.ElecSignType;
            //只是按照密码形式进行签名电子签名
            if (electronicType == ElectronicSignatureType.PasswordSign)
            {
                var userSecurity = this.Query<UserSecurity>().Where(p => p.UserId == userId).FirstOrDefault();
                if (userSecurity != null)
                {
                    // A pending forced change of the signature password turns signing on
                    // regardless of the user's EnableSignature flag. An empty stored signature
                    // password additionally marks it as a first login.
                    if (userSecurity.ChangeSignPwdNextTime)
                    {
                        signUserSecurity.EnableSignature = true;
                        if (userSecurity.SignPassword.IsNullOrEmpty())
                        {
                            signUserSecurity.IsFirstLogin = true;
                        }
                    }
                    else
                    {
                        signUserSecurity.EnableSignature = userSecurity.User.EnableSignature;
                    }
                    // Expiry is reported only for enabled signing under enforced expiration, and
                    // only when SignPwdDueTime is set and not in the future.
                    if (signUserSecurity.EnableSignature && userSecurity.EnforcePwdExpiration && userSecurity.SignPwdDueTime != null && userSecurity.SignPwdDueTime <= DateTime.Now)
                    {
                        signUserSecurity.IsSignPwdPue = true;
                    }
                }
            }
            return signUserSecurity;
        }

        public virtual void SetPassword(double id, string pwd)
        {
            // Creates the credential row in memory when it does not exist. SaveRawPwd persists it.
            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                user = new UserSecurity { UserId = id };
            }
            SaveRawPwd(user, pwd);
        }

        /// <summary>
        /// Hashes and stores the login password and recomputes its due date from the policy. It
        /// then stamps ModifyPwdTimeStamp with a direct update, which GetModifyPwdTimeStamp reads,
        /// and records a new Redis stamp for the credential row's id.
        /// </summary>
        public virtual void SaveRawPwd(UserSecurity user, string pwd)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                user.Password = UserPasswordMd5(pwd);

                var policy = GetSecurityPolicy();
                // The due date is now plus PwdValidity days, so a 90-day validity set on the 1st
                // gives a due date 90 days later at the same time of day. A missing policy or
                // validity clears the due date, so the password never expires.
                if (policy != null)
                {
                    if (policy.PwdValidity != null)
                    {
                        var days = policy.PwdValidity.Value;
                        user.PwdDueTime = DateTime.Now.AddDays(days);
                    }
                    else
                    {
                        user.PwdDueTime = null;
                    }
                }
                else
                {
                    user.PwdDueTime = null;
                }

                RepositoryFactory.Save(user);

                // The timestamp is written by a separate UPDATE keyed by the credential row's Id,
                // so it runs after Save has stored the row.
                DB.Update<UserSecurity>().Set(p => p.ModifyPwdTimeStamp, DateTime.Now)
                                          .Where(p => p.Id == user.Id)
                                          .Execute();
                trans.Complete();
                // The Redis key is the UserSecurity row id, while SetCurInvOrg and DisableUser use
                // the user id as the key.
                AppRuntime.Redis.HSet("UserSecurityCheck", user.Id.ToString(), CYVIVO.Snowflakes.SnowflakeHelper.NextIdString());
                // Writes the user code and change time through the logger named "error_logger",
                // when one is returned. user.User must resolve here to read the code.
                LogManager.GetLogger("error_logger")?.Error("用户:" + user.User.Code + " 密码修改时间:" + DateTime.Now.ToString());
            }
        }
        
        /// <summary>
        /// 更新密码
        /// </summary>
        /// <param name="id"></param>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        [ApiService(Name="UpdatePassword",Description="更新密码")]
        public virtual void UpdatePassword(double id, string oldPwd, string newPwd)
        {
            // Without a credential row, the old password is compared in plain text with the
            // configured default password. With a row, it is compared as an MD5 hash.
            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                var defPwd = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User)).DefaultPassword;
                if (defPwd != oldPwd)
                {
                    throw new ValidationException("原始密码不正确！".L10N());
                }
                user = new UserSecurity()
                {
                    UserId = id
                };
            }
            else
            {
                // An empty stored password with a null old password is treated as an empty old
                // password before hashing.
                if (user.Password == "" && oldPwd == null)
                {
                    oldPwd = "";
                }
                if (user.Password != CryptographyHelper.MD5(oldPwd))
                {
                    throw new ValidationException("原始密码不正确！".L10N());
                }
            }
            // Strength rules apply only to users with EnforcePwdPolicy set. When they apply, any
            // violation throws before anything is written.
            if (user.EnforcePwdPolicy)
            {
                ValidatePasswordIntensity(newPwd);
            }

            // The password save and the clearing of ChangePwdNextTime both run inside this scope.
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                SaveRawPwd(user, newPwd);

                //修改密码后一定下次登录不需要修改密码
                DB.Update<UserSecurity>().Set(p => p.ChangePwdNextTime, false)
                                          .Where(p => p.Id == user.Id)
                                          .Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Signature-password counterpart of SaveRawPwd. It uses the same PwdValidity days for
        /// SignPwdDueTime, but does not touch ModifyPwdTimeStamp.
        /// </summary>
        public virtual void SaveSignPwd(UserSecurity user, string pwd)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                user.SignPassword = UserPasswordMd5(pwd);

                var policy = GetSecurityPolicy();
                if (policy != null)
                {
                    if (policy.PwdValidity != null)
                    {
                        var days = policy.PwdValidity.Value;
                        user.SignPwdDueTime = DateTime.Now.AddDays(days);
                    }
                    else
                    {
                        user.SignPwdDueTime = null;
                    }
                }
                else
                {
                    user.SignPwdDueTime = null;
                }

                RepositoryFactory.Save(user);
                trans.Complete();
                AppRuntime.Redis.HSet("UserSecurityCheck", user.Id.ToString(), CYVIVO.Snowflakes.SnowflakeHelper.NextIdString());
                LogManager.GetLogger("error_logger")?.Error("用户:" + user.User.Code + " 签名密码修改时间:" + DateTime.Now.ToString());
            }
        }

        public virtual void UpdateSignPassword(double id, string oldPwd, string newPwd)
        {
            // Same flow as UpdatePassword, applied to the signature password. A missing credential
            // row is still checked against the default login password from configuration.
            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                var defPwd = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User)).DefaultPassword;
                if (defPwd != oldPwd)
                {
                    throw new ValidationException("原始密码不正确！".L10N());
                }
                user = new UserSecurity()
                {
                    UserId = id
                };
            }
            else
            {
                // The empty-string substitution is tested against the stored signature password,
                // not the login password.
                if (user.SignPassword == "" && oldPwd == null)
                {
                    oldPwd = "";
                }
                if (user.SignPassword != CryptographyHelper.MD5(oldPwd))
                {
                    throw new ValidationException("旧密码不正确！".L10N());
                }
            }
            if (user.EnforcePwdPolicy)
            {
                ValidatePasswordIntensity(newPwd);
            }
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                // After saving, ChangeSignPwdNextTime is cleared, so AuthenticateSign no longer
                // demands a change.
                SaveSignPwd(user, newPwd);
                //修改密码后一定下次登录不需要修改密码
                DB.Update<UserSecurity>().Set(p => p.ChangeSignPwdNextTime, false)
                                          .Where(p => p.Id == user.Id)
                                          .Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Filters on the UserSecurity row's own Id, not on UserId. Changing the policy flag also
        /// forces a password change at the next login.
        /// </summary>
        public virtual void UpdateEnforcePwdPolicy(double id, bool enforcePwdPolicy)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<UserSecurity>().Set(p => p.EnforcePwdPolicy, enforcePwdPolicy)
                                         .Set(p => p.ChangePwdNextTime, true)
                                             .Where(p => p.Id == id)
                                             .Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Enabling expiration sets PwdDueTime to now plus the policy's validity days. Disabling
        /// it, or enabling it with no policy validity, clears the due date. Like
        /// UpdateEnforcePwdPolicy, it filters on the UserSecurity row's Id.
        /// </summary>
        public virtual void UpdateEnforcePwdExpiration(double id, bool enforcePwdExpiration)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                var policy = GetSecurityPolicy();
                DateTime? time = null;
                if (enforcePwdExpiration)
                {
                    if (policy?.PwdValidity != null)
                    {
                        time = DateTime.Now.AddDays(policy.PwdValidity.Value);

                    }
                }
                DB.Update<UserSecurity>().Set(p => p.EnforcePwdExpiration, enforcePwdExpiration)
                    .Set(p => p.PwdDueTime, time)
                                             .Where(p => p.Id == id)
                                             .Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Filters on the UserSecurity row's Id and only sets the flag that Authenticate checks.
        /// </summary>
        public virtual void UpdateChangePwdNextTime(double id, bool changePwdNextTime)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<UserSecurity>().Set(p => p.ChangePwdNextTime, changePwdNextTime)
                                             .Where(p => p.Id == id)
                                             .Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Collects every broken rule before throwing, so the message lists all failures at once.
        /// With no policy row, any password is accepted.
        /// </summary>
        private void ValidatePasswordIntensity(string password)
        {
            var policy = this.GetSecurityPolicy();
            if (policy == null)
            {
                return;
            }
            StringBuilder validateInfo = new StringBuilder();
            var passLen = policy.Length;
            var needLetter = policy.NeetLetter;
            var needNumber = policy.NeetNumber;
            var needSymbol = policy.NeetSymbol;
            var caseSensitivity = policy.CaseSensitivity;
            password = password ?? "";
            if (password != null)
            {
                // For example, with a minimum length of 8 and numbers required, "abc" fails two
                // rules and both lines appear in one ValidationException.
                if (passLen != null && password.Length < passLen)
                {
                    validateInfo.AppendLine("最小密码长度为{0}".L10nFormat(passLen));
                }
                // Under case sensitivity the password needs at least one lowercase and one
                // uppercase ASCII letter. Otherwise any single ASCII letter is enough.
                if (needLetter && caseSensitivity)
                {
                    if (!Regex.IsMatch(password, "[a-z]") || !Regex.IsMatch(password, "[A-Z]"))
                    {
                        validateInfo.AppendLine("必须存在大小写字母".L10N());
                    }
                }
                if (needLetter && !caseSensitivity)
                {
                    if (!Regex.IsMatch(password, ".*[a-zA-Z]"))
                    {
                        validateInfo.AppendLine("必须存在字母".L10N());
                    }
                }
                if (needNumber)
                {
                    if (!Regex.IsMatch(password, "([0-9])"))
                    {
                        validateInfo.AppendLine("必须存在数字".L10N());
                    }
                }
                if (needSymbol)
                {
                    // Any character other than an ASCII letter or digit counts as a symbol,
                    // including spaces and non-Latin letters.
                    if (!Regex.IsMatch(password, "[^a-zA-Z0-9]"))
                    {
                        validateInfo.AppendLine("必须存在特殊字符".L10N());
                    }
                }
                if (validateInfo.Length > 0)
                {
                    throw new ValidationException("密码需符合以下规则：\r\n{0}".L10nFormat(validateInfo.ToString()));
                }
            }
        }

        public virtual string ResetPassword(double id)
        {

            // Sets the password to the configured default and forces a change at the next login.
            // The default password itself appears in the returned message.
            var pwd = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User)).DefaultPassword;
            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                user = new UserSecurity { UserId = id };
            }
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                // SaveRawPwd hashes the default, so Authenticate later matches it through the hash
                // comparison.
                SaveRawPwd(user, pwd);

                DB.Update<UserSecurity>().Set(p => p.ChangePwdNextTime, true)
                                             .Where(p => p.Id == user.Id)
                                             .Execute();
                trans.Complete();
            }

            return "密码已重置为{0},下次登录请修改密码".L10nFormat(pwd);
        }

        public virtual string ResetSignPassword(double id)
        {

            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                user = new UserSecurity { UserId = id };
            }
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                // The signature password becomes the hash of an empty string, and
                // ChangeSignPwdNextTime makes the next signing attempt demand a new one.
                SaveSignPwd(user, "");

                DB.Update<UserSecurity>().Set(p => p.ChangeSignPwdNextTime, true)
                                             .Where(p => p.Id == user.Id)
                                             .Execute();
                trans.Complete();
            }

            return "授权密码已重置,下次登录请修改密码".L10N();
        }

        /// <summary>
        /// Same as the parameterless reset, except the caller supplies the new password. It is not
        /// checked against the strength policy.
        /// </summary>
        public virtual string ResetPassword(double id, string pwd)
        {
            var user = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (user == null)
            {
                user = new UserSecurity { UserId = id };
            }
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
            {
                SaveRawPwd(user, pwd);

                DB.Update<UserSecurity>().Set(p => p.ChangePwdNextTime, true)
                                             .Where(p => p.Id == user.Id)
                                             .Execute();
                trans.Complete();
            }

            return "密码已重置为{0},下次登录请修改密码".L10nFormat(pwd);
        }

        public virtual void DisableUser(double id)
        {
            // Disabling also records a new Redis stamp under the user id.
            var user = this.GetById<User>(id);
            if (user == null)
            {
                throw new EntityNotFoundException(typeof(User), id);
            }
            user.State = State.Disable;
            RepositoryFactory.Save(user);
            AppRuntime.Redis.HSet("UserSecurityCheck", id.ToString(), CYVIVO.Snowflakes.SnowflakeHelper.NextIdString());
        }

        public virtual void EnableUser(double id)
        {
            var user = this.GetById<User>(id);
            if (user == null)
            {
                throw new EntityNotFoundException(typeof(User), id);
            }
            user.State = State.Enabled;
            RepositoryFactory.Save(user);
        }

        /// <summary>
        /// Compares only the State column, which is read without loading the whole entity.
        /// </summary>
        public virtual bool IsEnable(double id)
        {
            bool rs = this.Query<User>()
                .Where(p => p.Id == id)
                .Select(p => p.State)
                .FirstOrDefault<State>() == State.Enabled;
            return rs;
        }

        /// <summary>
        /// Processes ids in chunks of 1000 to bound the size of each IN list. For 2500 ids,
        /// Ceiling(2.5) gives 3 passes of 1000, 1000 and 500. An empty list runs no pass and still
        /// completes the transaction.
        /// </summary>
        public virtual void EnableSignUsers(List<double> ids)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                for (var i = 0; i < Math.Ceiling((ids.Count / 1000.0)); i++)
                {
                    var userIds = (ids.Skip(i * 1000).Take(1000)).ToList();
                    DB.Update<User>().Set(p => p.EnableSignature, true).Where(a => userIds.Contains(a.Id)).Execute();
                    // Turning signing on also forces a signature-password change on the next
                    // signature.
                    DB.Update<UserSecurity>().Set(p => p.ChangeSignPwdNextTime, true).Where(a => userIds.Contains(a.UserId)).Execute();
                }

                trans.Complete();
            }
        }

        public virtual void DisableSignUsers(List<double> ids)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                for (var i = 0; i < Math.Ceiling((ids.Count / 1000.0)); i++)
                {
                    var userIds = (ids.Skip(i * 1000).Take(1000)).ToList();
                    // Same chunking as EnableSignUsers. Turning signing off also clears the
                    // pending signature-password change.
                    DB.Update<User>().Set(p => p.EnableSignature, false).Where(a => userIds.Contains(a.Id)).Execute();
                    DB.Update<UserSecurity>().Set(p => p.ChangeSignPwdNextTime, false).Where(a => userIds.Contains(a.UserId)).Execute();
                }
                trans.Complete();
            }
        }

        public virtual void LockUser(double id)
        {
            var user = this.GetById<User>(id);

            if (user == null)
            {
                throw new EntityNotFoundException(typeof(User), id);
            }
            // The lock lasts the policy's LockTime in seconds, or 1800 seconds (30 minutes) when
            // there is no policy or no LockTime. IsLocked compares against this time.
            var time = DateTime.Now.AddSeconds((GetSecurityPolicy()?.LockTime).GetValueOrDefault(1800));
            var userSecurity = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (userSecurity == null)
            {
                userSecurity = new UserSecurity();
                userSecurity.UserId = id;
            }
            userSecurity.UnlockTime = time;
            RepositoryFactory.Save(userSecurity);
        }

        /// <summary>
        /// Clears both the unlock time and the failure counter, so the next failed login starts
        /// counting from zero again.
        /// </summary>
        public virtual void UnlockUser(double id)
        {
            var user = this.GetById<User>(id);
            if (user == null)
            {
                throw new EntityNotFoundException(typeof(User), id);
            }
            var userSecurity = this.Query<UserSecurity>().Where(p => p.UserId == id).FirstOrDefault();
            if (userSecurity == null)
            {
                userSecurity = new UserSecurity();
                userSecurity.UserId = id;
            }
            userSecurity.UnlockTime = null;
            userSecurity.FailedPwdTimes = 0;
            RepositoryFactory.Save(userSecurity);
        }

        /// <summary>
        /// Copies only code, employee, authentication type and state. It writes the new id back
        /// into the passed object and returns that same instance.
        /// </summary>
        public virtual CYVIVO.Security.LoginUser CreateUser(CYVIVO.Security.LoginUser loginUser)
        {
            Check.NotNull(loginUser, "loginUser");
            var user = new User
            {
                Code = loginUser.Code,
                EmployeeId = loginUser.EmployeeId,
                AuthenticateType = loginUser.AuthenticateType,
                State = loginUser.State
            };
            user.GenerateId();
            RepositoryFactory.Save(user);
            loginUser.Id = user.Id;
            return loginUser;
        }

        
        /// <summary>
        /// 设置用户
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="invOrg"></param>
        [ApiService(Name="ChangeInvOrg",Description = "切换用户库存组织Id")]
        public virtual void SetCurInvOrg([ApiParameter("用户Id")] double userId, [ApiParameter("库存组织")] int invOrg)
        {
            // invOrg is an organisation code. The user must have a UserInInvOrg link to an
            // organisation with that code, or a ValidationException is thrown.
            lock (orgLock)
            {
                if (this.Query<UserInInvOrg>().Where(p => p.UserId == userId && p.InvOrg.Code == invOrg).Count() <= 0)
                {
                    throw new ValidationException("用户不能访问组织[{0}]".FormatArgs(invOrg));
                }
                var data = this.Query<UserData>().Where(p => p.UserId == userId).FirstOrDefault();
                if (data == null)
                {
                    data = new UserData { UserId = userId };
                }
                // The UserData row is created on first use. The Redis stamp is written under the
                // user id, and AppRuntime.InvOrg is switched for the current context as well.
                data.CurInvOrg = invOrg;
                RepositoryFactory.Save(data);
                AppRuntime.Redis.HSet("UserSecurityCheck", userId.ToString(), CYVIVO.Snowflakes.SnowflakeHelper.NextIdString());
                AppRuntime.InvOrg = invOrg;
            }
        }
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual CYVIVO.Security.InvOrg GetCurInvOrg(double userId)
        {
            // Returns null when the user has no preference row or no current organisation, and
            // also when the stored code matches no organisation.
            var data = this.Query<UserData>().Where(p => p.UserId == userId).FirstOrDefault();
            if (data?.CurInvOrg == null)
            {
                return null;
            }

            var dataInvorg = this.Query<CYVIVO.Rbac.InvOrgs.InvOrg>().Where(p => p.Code == data.CurInvOrg).
                Select(p => new
                {
                    Id = p.Id,
                    Code = p.Code,
                    Name = p.Name
                }).FirstOrDefault<CYVIVO.Security.InvOrg>();
            return dataInvorg;
        }

        /// <summary>
        /// Returns the first organisation from InvOrgController.GetInvOrgsByUserId, in the order
        /// that method yields them, or null when there are none.
        /// </summary>
        public virtual CYVIVO.Security.InvOrg GetUserInvOrg(double userId)
        {
            var user = this.Resolve<InvOrgController>()
               .GetInvOrgsByUserId(userId)
               .Select(f => new CYVIVO.Security.InvOrg()
               {
                   Id = f.Id,
                   Code = f.Code,
                   Name = f.Name,
               });
            if (user == null)
            {
                return null;
            }
            return user.FirstOrDefault();
        }

        /// <summary>
        /// Reads only the stored code, without checking that the organisation still exists.
        /// GetLoginUser does that check.
        /// </summary>
        [AllowAnonymous]
        public virtual int? GetCurInvOrgCode(double userId)
        {
            var data = this.Query<UserData>().Where(p => p.UserId == userId)
                .Select(p => p.CurInvOrg)
                .FirstOrDefault<int?>();
            return data;
        }
        
        /// <summary>
        /// Marks the entity as New with a generated id or as Modified, so Save knows whether to
        /// insert or update.
        /// </summary>
        public virtual void SetLanguage(double userId, string language)
        {
            var data = this.Query<UserData>().Where(p => p.UserId == userId).FirstOrDefault();
            if (data == null)
            {
                data = new UserData { UserId = userId };
                data.GenerateId();
                data.PersistenceStatus = PersistenceStatus.New;
            }
            else
            {
                data.PersistenceStatus = PersistenceStatus.Modified;
            }
            data.Language = language;
            RepositoryFactory.Save(data);
        }
        
        public virtual string GetLanguage(double userId)
        {
            var data = this.Query<UserData>()
                .Where(p => p.UserId == userId)
                .Select(p => p.Language).FirstOrDefault<string>();
            return data;
        }
        
        /// <summary>
        /// Only the Web and Wpf view types store a theme. For any other type the row is still
        /// saved, but neither theme changes.
        /// </summary>
        public virtual void SetTheme(double userId, string theme, ViewType viewType)
        {
            var data = this.Query<UserData>().Where(p => p.UserId == userId).FirstOrDefault();
            if (data == null)
            {
                data = new UserData { UserId = userId };
            }
            if (viewType == ViewType.Web)
            {
                data.WebTheme = theme;
            }
            else if (viewType == ViewType.Wpf)
            {
                data.WpfTheme = theme;
            }
            RepositoryFactory.Save(data);
        }

        /// <summary>
        /// Any view type other than Web returns the Wpf theme. A missing row returns null.
        /// </summary>
        public virtual string GetTheme(double userId, ViewType viewType)
        {
            var data = this.Query<UserData>().Where(p => p.UserId == userId).FirstOrDefault();
            if (viewType == ViewType.Web)
            {
                return data?.WebTheme;
            }
            else
            {
                return data?.WpfTheme;
            }
        }

        public virtual EntityList<User> GetUserListByUserGroupId(double userGroupId)
        {
            // The join carries the group filter, so only users linked to that group are returned.
            return this.Query<User>().Join<UserInUserGroup>((u, g) => g.UserId == u.Id && g.UserGroupId == userGroupId).ToList<User>();
        }

        public virtual EntityList<UserGroup> GetUserGroupListByUserId(double userId)
        {
            // Reverse of the previous query: groups joined through the link table for one user,
            // with view properties eager-loaded.
            return this.Query<UserGroup>().Join<UserInUserGroup>((u, g) => g.UserGroupId == u.Id && g.UserId == userId).ToList<UserGroup>(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<UserInUserGroup> GetGroupUserListByUserId(double userId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return this.Query<UserInUserGroup>()
                .Where(p => p.UserId == userId)
                .OrderBy(sortInfo)
                .ToList<UserInUserGroup>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<UserInUserGroup> GetGroupUserListByUserGroupId(double userGroupId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return this.Query<UserInUserGroup>()
                .Where(p => p.UserGroupId == userGroupId)
                .OrderBy(sortInfo)
                .ToList<UserInUserGroup>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Unlike the private overload, this one throws EntityNotFoundException for an unknown user
        /// id.
        /// </summary>
        public virtual bool IsLocked(double userId)
        {
            var user = GetById<User>(userId);
            if (user == null)
            {
                throw new EntityNotFoundException(typeof(User), userId);
            }
            return IsLocked(user);
        }

        /// <summary>
        /// A missing row or a null UnlockTime falls back to DateTime.MinValue, which is never in
        /// the future, so the user is unlocked. The lock holds while UnlockTime is at or after now.
        /// </summary>
        private bool IsLocked(User user)
        {
            var unlockTime = this.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault()?.UnlockTime;
            return (unlockTime ?? DateTime.MinValue) >= DateTime.Now;
        }

        public virtual User GetUserByCardNumber(string cardNumber)
        {
            var user = this.Query<User>().Where(p => p.CardNumber == cardNumber).FirstOrDefault();
            return user;
        }

        public virtual User GetUserByCode(string code, EagerLoadOptions elo)
        {
            // Used by SignCheck with view-property loading so that Employee can be read
            // afterwards.
            return this.Query<User>().Where(p => p.Code == code).FirstOrDefault(elo);
        }

        public virtual User GetUserByCode(string code)
        {
            return this.Query<User>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// Normalises null to an empty string before hashing, so null and "" give the same stored
        /// hash.
        /// </summary>
        internal static string UserPasswordMd5(string password)
        {
            return CryptographyHelper.MD5(password ?? "");
        }

        /// <summary>
        /// Order: unknown user, then expired password, then forced change, then password
        /// comparison. Both the expiry and forced-change rejections happen before the password is
        /// compared. Success updates counters asynchronously and returns the loaded User.
        /// </summary>
        public virtual User Authenticate(string userCode, string password)
        {
            var user = GetUserByCode(userCode);
            if (user == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号[{0}]不存在或密码错误".L10nFormat(userCode));
            }
            var security = this.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            if (security == null)
            {
                // A first login creates the credential row with the configured default password
                // stored as it is, without hashing.
                security = new UserSecurity() { UserId = user.Id, Password = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User))?.DefaultPassword };
                RepositoryFactory.Save(security);
            }
            if (security.EnforcePwdExpiration && security.PwdDueTime != null && security.PwdDueTime <= DateTime.Now)
            {
                throw new AuthenticationException(AuthenticationErrorCode.PasswordOutOfDate, "密码已过期,请重新修改密码".L10N());

            }
            // LoginCount of zero means the user has never signed in successfully, which is
            // reported with a distinct first-login error code.
            if (security.ChangePwdNextTime)
            {
                if (security.LoginCount == 0)
                {
                    throw new AuthenticationException(AuthenticationErrorCode.FirstTimePasswordMustBeChange, "首次登录,请先修改密码".L10N());
                }
                throw new AuthenticationException(AuthenticationErrorCode.PasswordChangeRequired, "密码需要修改,请修改密码后进行重新登录".L10N());
            }
            // The input counts as correct when either its hash or the raw input equals the stored
            // value. The raw comparison is what matches a default password stored unhashed at
            // first login.
            if (UserPasswordMd5(password) != security.Password && password != security.Password)
            {
                AppRuntime.Logger.Warn("pwd mismatch, user:" + userCode);
                // With the defaults of 5 allowed failures and 1800 seconds, the fifth consecutive
                // wrong password sets UnlockTime half an hour ahead and changes the message to
                // show the wait.
                security.FailedPwdTimes++;
                var argTest = "账号[{0}]不存在或密码错误".L10nFormat(userCode);
                var policy = GetSecurityPolicy();
                var failedPwdTimes = policy?.FailedPwdTimes ?? 5;
                if (security.FailedPwdTimes >= failedPwdTimes)
                {
                    var lockTime = policy?.LockTime ?? 1800;
                    security.UnlockTime = DateTime.Now.AddSeconds(lockTime);
                    argTest = "密码错误.已超过限制次数,请[{0}]秒后再试".L10nFormat(lockTime);
                }
                using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
                {
                    // User and credential row are saved together before the exception, so the
                    // raised counter and any UnlockTime persist even though the call fails.
                    RepositoryFactory.Save(user);
                    RepositoryFactory.Save(security);
                    trans.Complete();
                }
                throw new AuthenticationException(AuthenticationErrorCode.PasswordIncorrect, argTest);
            }

            // The success bookkeeping runs through AsyncHelper.InvokeSafe and uses the database
            // clock. It records the login time, increments LoginCount, clears the forced-change
            // flag and resets the failure counter.
            AsyncHelper.InvokeSafe(() =>
            {
                var repository = RepositoryFactory.Find<UserSecurity>();
                var now = repository.GetDbTime();
                using (var trans = DbAccesserFactory.TransactionScope(repository, System.Data.IsolationLevel.Unspecified))
                {

                    DB.Update<UserSecurity>()
                          .Set(p => p.LastLoginTime, now)
                          .Set(p => p.LoginCount, p => p.LoginCount + 1)
                          .Set(p => p.ChangePwdNextTime, false)
                          .Set(p => p.FailedPwdTimes, 0)
                          .Where(p => p.Id == security.Id)
                          .Execute();

                    trans.Complete();
                }
            });

            return user;
        }

        /// <summary>
        /// Mirrors Authenticate for the signature password. It uses SignPwdDueTime and
        /// ChangeSignPwdNextTime but shares FailedPwdTimes and UnlockTime with login, so wrong
        /// signature passwords count towards the same lock.
        /// </summary>
        public virtual User AuthenticateSign(string userCode, string password)
        {
            var user = GetUserByCode(userCode);
            if (user == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "用户[{0}]不存在".L10nFormat(userCode));
            }
            var security = this.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            if (security == null)
            {
                // The created row gets the default login password, not a signature password, so
                // SignPassword stays empty.
                security = new UserSecurity() { UserId = user.Id, Password = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User))?.DefaultPassword };
                RepositoryFactory.Save(security);
            }
            if (security.EnforcePwdExpiration && security.SignPwdDueTime != null && security.SignPwdDueTime <= DateTime.Now)
            {
                throw new AuthenticationException(AuthenticationErrorCode.PasswordOutOfDate, "签名密码已过期,请重新修改密码".L10N());

            }
            if (security.ChangeSignPwdNextTime)
            {
                if (security.LoginCount == 0)
                {
                    throw new AuthenticationException(AuthenticationErrorCode.FirstTimePasswordMustBeChange, "首次登录,请先修改签名密码".L10N());
                }
                throw new AuthenticationException(AuthenticationErrorCode.PasswordChangeRequired, "签名密码需要修改,请修改签名密码后进行操作".L10N());
            }
            // Only the hashed input is compared here, not the raw input.
            if (UserPasswordMd5(password) != security.SignPassword)
            {
                AppRuntime.Logger.Warn("signPwd mismatch, user:" + userCode);
                security.FailedPwdTimes++;
                var argTest = "签名密码错误.".L10N();
                var policy = GetSecurityPolicy();
                var failedPwdTimes = policy?.FailedPwdTimes ?? 5;
                if (security.FailedPwdTimes >= failedPwdTimes)
                {
                    var lockTime = policy?.LockTime ?? 1800;
                    security.UnlockTime = DateTime.Now.AddSeconds(lockTime);
                    // The lock notice is appended to the wrong-password message rather than
                    // replacing it.
                    argTest += "已超过限制次数,请[{0}]秒后再试".L10nFormat(lockTime);
                }
                using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<UserSecurity>(), System.Data.IsolationLevel.Unspecified))
                {
                    RepositoryFactory.Save(user);
                    RepositoryFactory.Save(security);
                    trans.Complete();
                }
                throw new AuthenticationException(AuthenticationErrorCode.PasswordIncorrect, argTest);
            }

            // On success it clears ChangeSignPwdNextTime and the shared failure counter, and also
            // increments LoginCount.
            AsyncHelper.InvokeSafe(() =>
            {
                var repository = RepositoryFactory.Find<UserSecurity>();
                var now = repository.GetDbTime();
                using (var trans = DbAccesserFactory.TransactionScope(repository, System.Data.IsolationLevel.Unspecified))
                {
                    DB.Update<UserSecurity>()
                        .Set(p => p.LastLoginTime, now)
                        .Set(p => p.LoginCount, p => p.LoginCount + 1)
                        .Set(p => p.ChangeSignPwdNextTime, false)
                        .Set(p => p.FailedPwdTimes, 0)
                        .Where(p => p.Id == security.Id)
                        .Execute();

                    trans.Complete();
                }
            });

            return user;
        }

        /// <summary>
        /// 电子签名验证密码
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public virtual User SignCheck(string userCode, string password)
        {
            // Pre-checks disablement, the signature flag, the employee link and the lock. It then
            // verifies the password against the login password for FaceSign or against the
            // signature password otherwise. Any failure surfaces as an AuthenticationException.
            var electronicConfig = ConfigService.GetConfig(new ElectronicSignatureConfig());
            var electronicType = electronicConfig.ElecSignType;

            // Loads the user through a resolved controller instance with view properties, so
            // user.Employee is available to the check below.
            var user = Resolve<UserController>().GetUserByCode(userCode, new EagerLoadOptions().LoadWithViewProperty());
            if (user != null && user.State == State.Disable)
            {

                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "用户[{0}]已被禁用".L10nFormat(userCode));

            }
            // A missing user is reported with the same "signature not enabled" message as a user
            // whose EnableSignature flag is off.
            if (user == null || (user != null && !user.EnableSignature))
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "用户[{0}]没有启用签名".L10nFormat(userCode));
            }
            if (user.Employee == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserOrPasswordIncorrect, "账号未与员工关联".L10N());
            }
            if (IsLocked(user))
            {
                throw new AuthenticationException(AuthenticationErrorCode.UserLocked, "账号被锁定".L10N());
            }
            // Both branches are called for their exceptions and their counter updates. The
            // returned value is the user loaded above.
            if (electronicType == ElectronicSignatureType.FaceSign)
            {
                Authenticate(userCode, password);
            }
            else
            {
                AuthenticateSign(userCode, password);
            }
            return user;

        }

        public virtual EntityList<UserGroupInRole> GetRoleListByUserGroupId(double userGroupId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return this.Query<UserGroupInRole>()
                .Where(p => p.UserGroupId == userGroupId)
                .OrderBy(sortInfo)
                .ToList<UserGroupInRole>(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual SecurityPolicy GetSecurityPolicy()
        {
            // Only the first SecurityPolicy row is used. Null means no policy, and each caller
            // applies its own defaults.
            return this.Query<SecurityPolicy>().FirstOrDefault();
        }

        #region Employee

        /// <summary>
        /// The link is kept on both sides: User.EmployeeId and Employee.UserId. Either side already
        /// being linked aborts the call, and both writes run in one transaction.
        /// </summary>
        public virtual void LinkEmployee(double userId, double employeeId)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                var user = GetById<User>(userId);
                if (user == null)
                {
                    throw new EntityNotFoundException(typeof(User), userId);
                }
                var employee = GetById<CYVIVO.Common.Employees.Employee>(employeeId);
                if (employee == null)
                {
                    throw new EntityNotFoundException(typeof(CYVIVO.Common.Employees.Employee), employeeId);
                }
                if (employee.UserId != null)
                {
                    throw new ValidationException("被关联员工已存在关联用户[{0}]，请先取消关联".L10nFormat(employee.User?.Code));
                }
                if (user.EmployeeId != null)
                {
                    throw new ValidationException("用户[{0}]已经关联了员工[{1}],请先取消关联".L10nFormat(user.Code, user.Employee.Code));
                }
                user.EmployeeId = employee.Id;
                RepositoryFactory.Save(user);
                DB.Update<CYVIVO.Common.Employees.Employee>().Set(p => p.UserId, user.Id).Where(p => p.Id == employee.Id).Execute();
                trans.Complete();
            }
        }

        /// <summary>
        /// Clears both sides of the link. An already unlinked user gets a message asking the caller
        /// to refresh the query.
        /// </summary>
        public virtual void UnlinkEmployee(double userId)
        {
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                var user = GetById<User>(userId);
                if (user == null)
                {
                    throw new EntityNotFoundException(typeof(User), userId);
                }
                if (user.EmployeeId == null)
                {
                    throw new ValidationException("用户：【{0}】已被解除关联员工，请重新点击查询！".FormatArgs(user.Code));
                }

                var employee = GetById<CYVIVO.Common.Employees.Employee>(user.EmployeeId);
                if (employee == null)
                {
                    throw new EntityNotFoundException(typeof(CYVIVO.Common.Employees.Employee), user.EmployeeId);
                }
                user.EmployeeId = null;
                RepositoryFactory.Save(user);
                DB.Update<CYVIVO.Common.Employees.Employee>().Set(p => p.UserId, (double?)null).Where(p => p.Id == employee.Id).Execute();
                trans.Complete();
            }
        }
        #endregion

        /// <summary>
        /// Creates one enabled Native user per entry, saves the employee through IEmployee, links
        /// the two, and assigns each user to the current inventory organisation, or to code 1 when
        /// AppRuntime.InvOrg is unset. An empty list returns before any transaction opens.
        /// </summary>
        public virtual void InportUserAndEmployeeInfo(List<EmployeeInfo> employeeInfos)
        {
            if (!employeeInfos.Any())
            {
                return;
            }
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                var initInvOrg = Resolve<InvOrgController>().GetByCode(AppRuntime.InvOrg.GetValueOrDefault(1));
                foreach (var employee in employeeInfos)
                {
                    var user = new User();
                    user.GenerateId();
                    user.Code = employee.UserCode;
                    user.State = State.Enabled;
                    user.AuthenticateType = "Native";
                    // The new user id is placed on the employee record before it is saved, so the
                    // employee is stored already pointing at its user.
                    employee.UserId = user.Id;

                    var employeeId = Resolve<IEmployee>().SaveEmployeeInfos(employee);
                    user.EmployeeId = employeeId;
                    RepositoryFactory.Save(user);

                    RepositoryFactory.Save(new UserInInvOrg { UserId = user.Id, InvOrgId = initInvOrg.Id });
                }
                trans.Complete();
            }
        }

        public virtual DateTime GetModifyPwdTimeStamp(double userId)
        {
            // Returns default(DateTime) when the user has no credential row.
            return this.Query<UserSecurity>().Where(p => p.UserId == userId).Select(p => p.ModifyPwdTimeStamp).FirstOrDefault<DateTime>();
        }

        public virtual EntityList<User> GetUserList(List<double> userIds)
        {
            var userQuery = this.Query<User>().Where(p => userIds.Contains(p.Id));
            var option = new CYVIVO.Domain.EagerLoadOptions();
            option.LoadWith(User.EmployeeProperty);
            // A single page of Int32.MaxValue rows loads all matches at once, with Employee
            // eager-loaded.
            PagingInfo page = new PagingInfo { PageNumber = 1, PageSize = Int32.MaxValue };
            return userQuery.ToList(page, option);
        }

        public virtual bool HasInvOrg(double userId, int invOrg)
        {
            // invOrg is matched against the organisation code, not its id.
            return this.Query<UserInInvOrg>().Where(p => p.UserId == userId && p.InvOrg.Code == invOrg).Count() > 0;
        }

        public virtual int UserCountByCardNumber(string cardNumber)
        {
            if (cardNumber.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException("卡号不能为空");
            }
            return this.Query<User>().Where(p => p.CardNumber == cardNumber).Count();
        }

        
        #region 产生随机密码
        /// <summary>
        /// Generation rules come entirely from the policy passed in, which may be null when no
        /// SecurityPolicy row exists.
        /// </summary>
        public virtual string GetAutoRandomPassWord(SecurityPolicy policy)
        {
            return RandomPasswordGenerator.GenerateRandomPassword(policy);
        }
        #endregion

        #region 判断是否开启用户自动生成密码
        public virtual bool GetIsRandomPswConfig()
        {
            var passWordConfig = ConfigService.GetConfig<PasswordConfigValue>(new PasswordConfig(), typeof(User));
            return passWordConfig.IsAutoPwd;
        }
        #endregion

        #region 保存用户信息，并获取保存成功后的用户和密码信息
        /// <summary>
        /// Only entries still in the New state get a generated password, and only when automatic
        /// passwords are enabled. Passwords are generated before saving so the New state is still
        /// visible. They are hashed through SaveRawPwd after the users are saved, and the plain
        /// values are returned for display.
        /// </summary>
        public virtual EntityList<UserPassWordViewModel> SaveAndGetUserPassWordViewModels(EntityList list)
        {
            var users = new EntityList<UserPassWordViewModel>();
            var models = list as EntityList<User>;
            bool IsRandomConfig = GetIsRandomPswConfig();
            var policy = GetSecurityPolicy();
            using (var trans = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<User>(), System.Data.IsolationLevel.Unspecified))
            {
                models.Where(p => p.PersistenceStatus == PersistenceStatus.New).ForEach(p =>
                {
                    if (IsRandomConfig)
                    {
                        var passWord = GetAutoRandomPassWord(policy);
                        // UserName and UserCode both take the user's Code.
                        var userPassWordModel = new UserPassWordViewModel { UserId = p.Id, UserName = p.Code, UserCode = p.Code, PassWord = passWord };
                        users.Add(userPassWordModel);
                    }
                });
                RepositoryFactory.Save(models);
                users.ForEach(p =>
                {
                    var user = GetUserSecurityByUserId(p.UserId);
                    SaveRawPwd(user, p.PassWord);
                });
                trans.Complete();
            }

            return users;
        }
        #endregion
        #region 无操作多长时间自动屏保
        /// <summary>
        /// Reads "SetScreensaver" as minutes and returns milliseconds, for example 5 becomes
        /// 300000. A missing or blank value returns 0. A non-numeric value makes Convert.ToInt32
        /// throw a FormatException.
        /// </summary>
        public virtual int EnableScreensaver()
        {
            var configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile(GetJsonConfigName(), optional: true)
                .Build();
            var screenSaver = configuration["SetScreensaver"];
            if (string.IsNullOrWhiteSpace(screenSaver))
            {
                return 0;
            }
            return Convert.ToInt32(screenSaver) * 60 * 1000;
        }

        /// <summary>
        /// An environment named in ASPNETCORE_ENVIRONMENT other than Production uses
        /// appsettings.{env}.json when that file exists relative to the current directory. For
        /// example, Staging picks appsettings.Staging.json; otherwise appsettings.json is used.
        /// </summary>
        public static string GetJsonConfigName()
        {
            var aspnet_env = System.Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
            // 测试环境满足条件
            if (aspnet_env != null && aspnet_env != "Production")
            {
                var testJson = $"appsettings.{aspnet_env}.json";
                // 如果存在测试环境的 Json文件
                if (System.IO.File.Exists(testJson))
                {
                    return testJson;
                }
            }
            // 否则取默认 Json 文件
            return "appsettings.json";
        }
        #endregion
    }

}
