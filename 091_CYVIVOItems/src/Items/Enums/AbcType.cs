/*
 * Three ABC classes, A to C, valued 0 to 2, with display labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// ABC分类
    /// </summary>
    public enum AbcType
    {
        [Label("A")]
        A = 0,
        [Label("B")]
        B = 1,
        [Label("C")]
        C = 2,
    }
}
