/*
 * Hands out two shared boxed booleans, so storing true or false as object allocates nothing; a
 * nullable without a value boxes to null.
 */
namespace CYVIVO.Utils
{
    /// <summary>
    /// 布尔值的共用装箱对象：存入 object 字典时不必每次装箱
    /// </summary>
    public static class BooleanBoxes
    {
        public static readonly object TrueBox = true;
        public static readonly object FalseBox = false;

        public static object Box(bool value) => value ? TrueBox : FalseBox;

        public static object Box(bool? value) => value.HasValue ? Box(value.Value) : null;
    }
}
