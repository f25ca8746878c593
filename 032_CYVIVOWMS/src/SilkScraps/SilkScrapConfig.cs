/*
 * Maps the scrap-order header to the SilkScrap table with every registered property as a column,
 * and turns on phantom support for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// 草丝报废单元信息
    /// </summary>
    class SilkScrapConfig : EntityConfig<SilkScrap>
    {
        /// <summary>
        /// 重写ConfigMeta
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SilkScrap").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
