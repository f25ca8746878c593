/*
 * Rejects server and client requests when the license check fails, throwing SecurityException with
 * the reason; the server message adds the client address and machine data from
 * PlatformInfo.GetUUData(0).
 */
using System;
using System.IO;
using CYVIVO;
using CYVIVO.Security;

namespace App.Licensing
{
    /// <summary>
    /// 许可证管理：服务器与客户端在处理请求前审核授权
    /// </summary>
    internal static class LicenseManager
    {
        /// <summary>
        /// 审核服务器的授权，没有有效的许可证时拒绝请求
        /// </summary>
        public static void CheckServer(string clientIPAddress)
        {
            if (!IsLicensed(out var reason))
                throw new SecurityException("服务器未授权({0})，拒绝来自[{1}]的请求。本机信息:\r\n{2}".FormatArgs(reason, clientIPAddress, PlatformInfo.GetUUData(0)));
        }

        /// <summary>
        /// 审核客户端的授权
        /// </summary>
        public static void CheckClient()
        {
            if (!IsLicensed(out var reason))
                throw new SecurityException("客户端未授权({0})".FormatArgs(reason));
        }

        /// <summary>
        /// 许可证由发行方签发并签名；本程序不带发行方的验证密钥，所以任何许可证都无法通过验证
        /// </summary>
        private static bool IsLicensed(out string reason)
        {
            // The path is the License.File setting, default CYVIVO.lic, under the application base
            // directory.
            var file = Path.Combine(AppContext.BaseDirectory, AppRuntime.Config.Get("License.File", "CYVIVO.lic"));
            reason = File.Exists(file) ? "许可证无法验证:" + file : "找不到许可证:" + file;
            // Always false, so both checks always throw; the reason only tells a missing file from
            // one that cannot be verified.
            return false;
        }
    }
}
