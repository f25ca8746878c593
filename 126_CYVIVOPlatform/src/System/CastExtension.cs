namespace System
{
    /// <summary>
    /// 对象的类型转换（客户端的编辑器取当前对象时用）
    /// </summary>
    public static class CastExtension
    {
        /// <summary>把对象转为 <typeparamref name="T"/>（类型不符时抛出 InvalidCastException）</summary>
        public static T CastTo<T>(this object obj) => (T)obj;
    }
}
