/*
 * Icon name constants for command attributes. Each value is the same text as its field name.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 命令的图标名（CommandAttribute.ImageName；按名称在应用程序的资源中找，见 IconManager）
    /// </summary>
    public static class CommandIcons
    {
        public const string AddLabel = "AddLabel";
        public const string DeleteEntity = "DeleteEntity";
        public const string Design = "Design";
        public const string DocumentLabel = "DocumentLabel";
        public const string PrintData = "PrintData";
    }
}
