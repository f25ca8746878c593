/*
 * Maps ColorLot to the COLOR_LOT table, mapping every registered property to a column, and enables
 * phantoms for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionNotes.ProductLots
{
/// <summary>
/// 颜色批次流水实体类元数据配置
/// </summary>
internal class ColorLotConfig : EntityConfig<ColorLot>
{
	/// <summary>
    /// 设置元数据定义
    /// </summary>
    protected override void ConfigMeta()
    {
        this.Meta.MapTable(@"COLOR_LOT").MapAllProperties();
		
		this.Meta.EnablePhantoms();
    }
}
}
