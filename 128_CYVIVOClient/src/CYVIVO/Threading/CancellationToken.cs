/*
 * Wraps a CancellationTokenSource so that cancellation can be reset. Clearing it starts a new
 * round with a new source, and the implicit conversion always hands out the current round's
 * framework token.
 */
namespace CYVIVO.Threading
{
    /// <summary>
    /// 可重复使用的取消标记：IsCancellationRequested 可设可清；传给取 System.Threading.CancellationToken 的方法时，
    /// 给出当前一轮的框架标记（设置取消时它被取消，清除后换成新的一轮）
    /// </summary>
    public class CancellationToken
    {
        private System.Threading.CancellationTokenSource _source = new System.Threading.CancellationTokenSource();

        /// <summary>是否已请求取消</summary>
        public bool IsCancellationRequested
        {
            get => _source.IsCancellationRequested;
            set
            {
                // Setting the current value again does nothing, so Cancel is not repeated and an
                // uncancelled source is never replaced.
                if (value == _source.IsCancellationRequested) return;
                // Tokens handed out before a reset stay cancelled. Only tokens taken afterwards
                // come from the new source.
                if (value) _source.Cancel();
                else _source = new System.Threading.CancellationTokenSource();
            }
        }

        public static implicit operator System.Threading.CancellationToken(CancellationToken token) => token._source.Token;
    }
}
