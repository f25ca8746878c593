/*
 * Keeps one process-wide CookieContainer and gives it to every CookieHttpClientHandler, so cookies
 * set by one ERP response are sent on later requests made through fresh handlers.
 */
using System.IO.Pipes;
using System.Net;
using System.Net.Http;

namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http
{
    public static class StaticCookieStore
    {
        // 声明一个静态的CookieContainer对象
        private static readonly CookieContainer _cookieContainer = new CookieContainer();

        // 使用"lock"关键字创建一个灵活的线程安全机制
        private static readonly object _lock = new object();

        public static CookieContainer CookieContainer
        {
            get
            {
                // 保证直到一个线程完成它的访问操作后，其他线程才被允许访问该段代码
                lock (_lock)
                {
                    // The lock guards only reading the reference; the container itself is used
                    // outside it by every handler.
                    return _cookieContainer;
                }
            }
        }
    }

    internal class CookieHttpClientHandler : HttpClientHandler
    {
        public CookieHttpClientHandler()
        {
            // Sharing the static container lets cookies outlive each handler, which
            // HttpWebRequestExecutor disposes after a single request.
            this.CookieContainer = StaticCookieStore.CookieContainer;
            this.UseCookies = true;
            this.AllowAutoRedirect = true;
        }
    }
}
