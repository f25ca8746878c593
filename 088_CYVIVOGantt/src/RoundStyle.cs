/*
 * Selects which sides of a rounded rectangle receive rounded corners.
 */
namespace CYVIVO.Gantt
{
    /// <summary>
    /// 圆角矩形取圆角的边
    /// </summary>
    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom
    }
}
