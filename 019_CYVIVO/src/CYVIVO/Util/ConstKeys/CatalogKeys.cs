namespace CYVIVO.Util.ConstKeys
{
    /// <summary>
    /// These are constants, so callers compile the values in, and changing one means rebuilding the
    /// assemblies that use it.
    /// </summary>
    public class CatalogKeys
    {
        /// <summary>
        /// 设备分类
        /// </summary>
        public const string EquipType = "EQUIP_TYPE";
        /// <summary>
        /// 随工附件
        /// </summary>
        public const string AttachmentItemtype = "ATTACHMENT_ITEMTYPE";
    }
}
