/// <summary>
/// 平台常量：运行时生成的动态程序集名 = 模块程序集名 + DynamicAssemblySuffix
/// </summary>
public static class Define
{
    /// <summary>动态程序集名的后缀</summary>
    public const string DynamicAssemblySuffix = ".Dynamic";
}
