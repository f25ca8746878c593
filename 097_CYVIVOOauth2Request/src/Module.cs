using CYVIVO.Modules;

namespace CYVIVO.Oauth2Request
{
    /// <summary>
    /// 模块装载
    /// </summary>
    public class Module : DomainModule
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="app">应用</param>
        public override void Initialize(IApp app)
        {
        }

    }
}
