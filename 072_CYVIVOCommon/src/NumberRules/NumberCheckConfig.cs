/*
 * Maps NumberCheck to the NUMBER_CHECK table with all properties, sets the AlgorithmClass column
 * to 200 to match its MaxLength, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    /// 校验码
    /// </summary>
    internal class NumberCheckConfig : EntityConfig<NumberCheck>
    {
        /// <summary>
        /// 配置信息
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("NUMBER_CHECK").MapAllProperties();
            this.Meta.Property(NumberCheck.AlgorithmClassProperty).ColumnMeta.HasLength(200);
            Meta.EnablePhantoms();
        }
    }
}
