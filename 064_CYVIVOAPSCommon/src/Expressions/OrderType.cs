/*
 * Asc 1 and Desc 2 with upper-case aliases; value 0 has no name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Expressions
{
    public enum OrderType
    {
        [Label("升序")]
        Asc = 1,

        [Label("降序")]
        Desc = 2,
        ASC = Asc,
        DESC = Desc
    }
}
