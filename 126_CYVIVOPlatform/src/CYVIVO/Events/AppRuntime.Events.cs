using CYVIVO.Events;

namespace CYVIVO
{
    public static partial class AppRuntime
    {
        /// <summary>
        /// 进程内事件总线
        /// </summary>
        public static EventBus EventBus { get; } = new EventBus();
    }
}
