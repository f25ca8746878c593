/*
 * Formats a nullable decimal without trailing zeros, so 2.50 becomes "2.5" and null becomes an
 * empty string.
 */
namespace CYVIVO.QMS.Common
{
    public static class StringExtensions
    {
        public static string DecimalToString(this decimal? value)
        {
            if (value != null)
                return value.Value.ToString("0.########");
            return string.Empty;
        }
    }
}
