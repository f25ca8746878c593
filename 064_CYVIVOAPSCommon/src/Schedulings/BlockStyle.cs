/*
 * Task block styles Normal, Flat, Fillet and Part at 0 to 3; 绿单行 and 蓝多行 alias Normal and Flat.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    public enum BlockStyle
    {
        [Label("Normal")]
        Normal = 0,

        [Label("Flat")]
        Flat = 1,

        [Label("Fillet")]
        Fillet = 2,
        /// <summary>拆分：直角、不透明的任务块</summary>
        [Label("拆分")]
        Part = 3,
        绿单行 = Normal,
        蓝多行 = Flat
    }
}
