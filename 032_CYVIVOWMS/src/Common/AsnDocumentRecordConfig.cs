/*
 * Maps AsnDocumentRecord to the ASN_DOCUMENT_RECORD table, maps every property and turns on
 * phantom properties.
 */
namespace CYVIVO.WMS.Common
{
	using CYVIVO.MetaModel;
    /// <summary>
	/// ASN文档集操作记录实体映射配置。
	/// </summary>
	internal class AsnDocumentRecordConfig : EntityConfig<AsnDocumentRecord>
    {
        /// <summary>
		/// 配置实体Meta数据。
		/// </summary>
		protected override void ConfigMeta()
        {
			this.Meta.MapTable("ASN_DOCUMENT_RECORD").MapAllProperties();
			// 应用（开启）虚拟属性。
			this.Meta.EnablePhantoms();
		}
	}
}
