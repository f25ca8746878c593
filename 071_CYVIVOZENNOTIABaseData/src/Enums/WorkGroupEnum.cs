/*
 * Defines three groups, A, B and C, numbered 0 to 2, each labelled with its own letter.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 班组
    /// </summary>
    public  enum WorkGroupEnum
    {
        [Label("A")]
        A = 0,

        [Label("B")]
        B = 1,

        [Label("C")]
        C = 2,
       
    }
}
