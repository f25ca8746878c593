/*
 * Layout controls arrange the generated page parts inside themselves.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 布局控件：把界面的各部分（主视图、命令栏、子视图、环绕视图）排放在自身中
    /// </summary>
    public interface ILayoutControl
    {
        void Arrange(UIComponents components);
    }
}
