/*
 * Sets up the WPF view for a barcode converter config value: Format is shown first, and Regex is
 * visible only while the computed IsRegex property is true.
 */
using CYVIVO.Common.CollectBarcodeConverters;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Common.Configs
{
   public class CollectBarcodeConverterConfigValueViewConfig : WPFViewConfig<CollectBarcodeConverterConfigValue>
   {
      /// <summary>
      /// IsRegex is a read-only extension property computed by GetIsRegex and registered together
      /// with FormatProperty, which is the property it is derived from.
      /// </summary>
      public static readonly Property<bool> IsRegexProperty = P<CollectBarcodeConverterConfigValue>.RegisterExtensionReadOnly("IsRegex", typeof(CollectBarcodeConverterConfigValueViewConfig), GetIsRegex, CollectBarcodeConverterConfigValue.FormatProperty);

      public static bool GetIsRegex(CollectBarcodeConverterConfigValue me)
      {
         return me.Format == BarcodeFormat.Regex;
      }

      protected override void ConfigView()
      {
         using ( View.OrderProperties(1) )
         {
            View.Property(p => p.Format).Show();
            View.Property(p => p.Regex).Show().Visibility(IsRegexProperty);
         }
      }
   }
}
