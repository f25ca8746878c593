/*
 * Maps ProductNoteAuxiliaryItem to the PROD_NOTE_AM table, mapping all registered properties to
 * columns, and enables phantoms for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems
{
/// <summary>
/// 辅材指定实体类元数据配置
/// </summary>
internal class ProductNoteAuxiliaryItemConfig : EntityConfig<ProductNoteAuxiliaryItem>
{
	/// <summary>
    /// 设置元数据定义
    /// </summary>
    protected override void ConfigMeta()
    {
        this.Meta.MapTable(@"PROD_NOTE_AM").MapAllProperties();
		
		this.Meta.EnablePhantoms();
    }
}
}
