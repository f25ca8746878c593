/*
 * Holds one image-name constant whose value matches its own name.
 */
namespace CYVIVO
{
    /// <summary>
    /// 命令的常用图标名（<see cref="CommandAttribute.ImageName"/>）
    /// </summary>
    public static class CommandImageNames
    {
        public const string AddEntity = "AddEntity";
    }
}
