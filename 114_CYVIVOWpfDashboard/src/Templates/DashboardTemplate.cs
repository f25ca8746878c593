using System.Windows.Controls;

namespace CYVIVO.Wpf.Dashboard.Templates
{
    /// <summary>
    /// 看板界面模板：看板设置（DashboardSettings.UITemplate）选用的界面的基类；选择程序集时列出它的非抽象子类
    /// </summary>
    public abstract class DashboardTemplate : UserControl
    {
    }
}
