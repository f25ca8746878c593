/*
 * Listener for uncollected quantity, started through one asynchronous Start method.
 */
using CYVIVO.Domain;
using System.Threading.Tasks;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 未收数量触发器
    /// </summary>
    public interface ICollectedListener
    {
        Task Start();
    }

}
