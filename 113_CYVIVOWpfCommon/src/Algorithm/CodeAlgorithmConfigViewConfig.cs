/*
 * Declares the WPF view layouts for four algorithm config types, with one WPFViewConfig subclass
 * for each type. Only the details views of DateConfig, FixedSegmentConfig and SequenceConfig place
 * any property. Every other view hook, and every hook of CodeAlgorithmConfig, has an empty body
 * and adds nothing to its view.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Algorithm
{
    public class CodeAlgorithmConfigViewConfig : WPFViewConfig<CodeAlgorithmConfig>
    {
        protected override void ConfigView()
        {

        }

        protected override void ConfigListView()
        {

        }

        protected override void ConfigDetailsView()
        {
           
        }

        protected override void ConfigSelectionView()
        {

        }

        protected override void ConfigQueryView()
        {

        }
    }

    public class DateConfigViewConfig : WPFViewConfig<DateConfig>
    {
        protected override void ConfigView()
        {

        }

        protected override void ConfigListView()
        {

        }

        protected override void ConfigDetailsView()
        {
            // DateFormat is the only field placed in this details view.
            View.Property(p => p.DateFormat);
        }

        protected override void ConfigSelectionView()
        {

        }
        
        protected override void ConfigQueryView()
        {

        }
    }

    public class FixedSegmentConfigViewConfig : WPFViewConfig<FixedSegmentConfig>
    {
        protected override void ConfigView()
        {
        }

        protected override void ConfigListView()
        {

        }

        protected override void ConfigDetailsView()
        {
            // ContString is the only property placed in this details view.
            View.Property(p => p.ContString);
        }

        protected override void ConfigSelectionView()
        {

        }

        protected override void ConfigQueryView()
        {

        }
    }

    public class SequenceConfigViewConfig : WPFViewConfig<SequenceConfig>
    {
        protected override void ConfigView()
        {

        }

        protected override void ConfigListView()
        {

        }

        protected override void ConfigDetailsView()
        {
            // StartValue is declared before Step, and these two are the only sequence fields
            // placed here.
            View.Property(p => p.StartValue);
            View.Property(p => p.Step);
        }

        protected override void ConfigSelectionView()
        {

        }
        
        protected override void ConfigQueryView()
        {

        }
    }
}
