namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 标记不参与序列化/元数据导出的 CLR 属性（如托管属性对应的引用 Id、引用实体的包装属性）
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class IgnoreAttribute : System.Attribute
    {
    }

    /// <summary>
    /// 标记引用实体属性在 XML 输出时不展开引用（只保留其 Id）
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class XmlReferenceIgnoreAttribute : System.Attribute
    {
    }
}
