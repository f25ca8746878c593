/*
 * Declares an empty public class in the WPF MDA configuration namespace.
 */
namespace CYVIVO.Wpf.Mda.Config
{
	public class WpfMdaConfigKeys
	{
	}
}
