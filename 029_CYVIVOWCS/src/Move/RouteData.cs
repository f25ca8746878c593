/*
 * Carries one route: its from and to addresses plus a clear flag.
 */
namespace CYVIVO.WCS.Move
{
    public class RouteData
    {
        public string FromAddr { get; set; }
        public string ToAddr { get; set; }
        public bool IsClear { get; set; }
    }
}
