namespace CYVIVO.Modules
{
    /// <summary>
    /// 桌面客户端的模块（界面模块）：客户端启动时（ClientApp）与领域模块一起找到并初始化，在领域模块之后。
    /// 在 Initialize 中登记界面（IApp.ModuleOperations 时把菜单项的 WPFModuleMeta 加入 CommonModel.Modules）、
    /// 编辑器（IApp.AllModulesIntialized 时登记到 BlockUIFactory.PropertyEditorFactory）与登录、切换组织的处理。
    /// </summary>
    public abstract class UIModule : DomainModule
    {
        /// <summary>
        /// 界面模块在领域模块之后初始化
        /// </summary>
        protected override int SetupLevel => 100;
    }
}
