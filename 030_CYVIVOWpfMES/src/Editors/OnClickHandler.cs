/*
 * Declares a delegate type for callbacks that take no arguments and return nothing.
 */
namespace CYVIVO.Wpf.MES.Editors
{
    public delegate void OnClickHandler();
}
