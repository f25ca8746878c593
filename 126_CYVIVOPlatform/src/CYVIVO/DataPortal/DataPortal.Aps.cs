/*
 * Exposes the server's local clock through a domain controller, so that clients read the server's
 * time rather than their own.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 应用服务器主机信息：客户端以服务器时间为准
    /// </summary>
    public class HostController : CYVIVO.DomainController
    {
        /// <summary>
        /// 服务器当前时间（服务器本地时间）
        /// </summary>
        public virtual System.DateTime GetHostTime()
        {
            return System.DateTime.Now;
        }
    }
}
