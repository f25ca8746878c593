/*
 * Comparison operators for range rules; each label shows which endpoints are included, for example
 * BetweenWithLeftPoint includes only the lower bound.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.JudgeRules
{
    /// <summary>
    /// 范围比较运算符
    /// </summary>
    public enum ScopeCompareType
    {
        [Label("小于（< ）")]
        LessThan = 0,
        [Label("介于（> && <）")]
        BetweenNoPoint = 1,
        [Label("介于（≥ && ≤）")]
        BetweenWithBothPoints =2,
        [Label("介于（≥ && <）")]
        BetweenWithLeftPoint =3,
        [Label("介于（> && ≤）")]
        BetweenWithRightPoint =4,
        [Label("大于（>）")]
        GreaterThan =5,
        /// <summary>
        /// Values 6 and 7 add inclusive forms of LessThan and GreaterThan, so the numeric order
        /// does not follow the operators' meaning.
        /// </summary>
        [Label("小于（≤）")]
        LessThanWithPoint=6,
        [Label("大于（≥）")]
        GreaterThanWithPoint=7
    }
}
