/*
 * Two directions, FORWARD 1 and CONVERSE 2, plus WorkOrder 3; every other name aliases the first
 * two. No member is 0, so default(AssignDirection) has no name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Expressions
{
    public enum AssignDirection
    {
        /// <summary>
        /// 正向
        /// </summary>
        [Label("正向")]
        FORWARD = 1,

        /// <summary>
        /// 逆向
        /// </summary>
        [Label("逆向")]
        CONVERSE = 2,

        Forward = FORWARD,
        Backward = CONVERSE,
        Reverse = CONVERSE,
        Front = FORWARD,
        Back = CONVERSE,
        WorkOrder = 3,
        FromLeft = FORWARD,
        LeftToRight = FORWARD,
        SuggestStart = FORWARD,
        FormRight = CONVERSE,
        SuggestEnd = CONVERSE,
    }
}
