/*
 * Records login and logout events by building a UserLoginLog entity and handing it to AsyncLog,
 * which saves it inside AsyncHelper.InvokeSafe. A login entry copies the client details from the
 * LoginInfo passed in, while a logout entry carries only the operation kind. The timestamp comes
 * from the database time at the moment of saving, not from the caller's clock.
 */
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Threading;

namespace CYVIVO.Rbac.Security
{
    /// <summary>
    /// Keeps no state; each call builds and writes one independent log row.
    /// </summary>
    internal class UserLoginLogActor : IUserLoginLogActor
    {
        public void NotifyLogin(LoginInfo userLoginInfo)
        {
            AsyncLog(new UserLoginLog()
            {
                LoginOperation = LoginOperation.Login
                ,
                OperatingSystem = userLoginInfo.OperatingSystem
                ,
                SystemVersion = userLoginInfo.SystemVersion
                ,
                DeviceName = userLoginInfo.DeviceName
                ,
                Ram = userLoginInfo.Ram
                ,
                Ip = userLoginInfo.IpAdress
                ,
                Mac = userLoginInfo.Mac
                ,
                SoftVersion = userLoginInfo.SoftVersion
                ,
                Remarks = userLoginInfo.Remarks
                ,
                CpuModel = userLoginInfo.CpuModel
                ,
                SystemType = userLoginInfo.SystemType
                ,
                DisplayMetrics = userLoginInfo.DisplayMetrics
                ,
                Model = userLoginInfo.Model
                ,
                LoginId = userLoginInfo.LoginId
                ,
                LoginName = userLoginInfo.LoginName
            });
        }

        public void NotifyLogout()
        {
            // Logout sets no user or device fields, so those columns keep their default values.
            AsyncLog(new UserLoginLog()
            {
                LoginOperation = LoginOperation.Logout
            });
        }

        private static void AsyncLog(UserLoginLog userLoginLog)
        {
            AsyncHelper.InvokeSafe(() =>
            {
                EntityRepository rep = RepositoryFactory.Find(typeof(UserLoginLog));
                // Taking the time from the database puts all entries on one clock, whichever
                // client or server wrote them.
                userLoginLog.LoginDate = rep.GetDbTime();
                RepositoryFactory.Save(userLoginLog);
            }, null);
        }
    }
}
