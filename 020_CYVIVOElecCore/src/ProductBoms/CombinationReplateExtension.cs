/*
 * Adds a string extension property named Gssp to CombinationReplate, exposed through the GetGssp
 * and SetGssp extension methods. The config class then sets that property's column length to MAX.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Elec.Core.ProductBoms
{
    [CompiledPropertyDeclarer]
    public static class CombinationReplateExtension
    {
        [Label("点位")]
        public static readonly Property<string> GsspProperty = P<CombinationReplate>.RegisterExtension<string>("Gssp", typeof(CombinationReplateExtension));
        public static string GetGssp(this CombinationReplate me)
        {
            return me.GetProperty(GsspProperty);
        }
        public static void SetGssp(this CombinationReplate me, string value)
        {
            me.SetProperty(GsspProperty, value);
        }
    }

    internal class CombinationReplateExtensionConfig : EntityConfig<CombinationReplate>
    {
        protected override void ConfigMeta()
        {
            // Setting the length to MAX means the stored Gssp text has no fixed column length
            // limit.
            this.Meta.Property(CombinationReplateExtension.GsspProperty).ColumnMeta.HasLength("MAX");
        }
    }
}
