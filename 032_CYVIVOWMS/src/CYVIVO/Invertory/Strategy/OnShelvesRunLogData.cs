/*
 * Pairs the put-away parameters used for a run with a message string.
 */
namespace CYVIVO.Invertory.Strategy
{
    public class OnShelvesRunLogData
    {
        /// <summary>
        /// 运行上架规则的参数
        /// </summary>
        public OnShelvesParam OnShelvesParam { get; set; }

        public string Message { get; set; }
    }
}
