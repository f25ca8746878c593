/*
 * Keeps one shared listener instance. Its Start method subscribes to CurvedCheckAgainEvent on the
 * application event bus and forwards each event to
 * CurvedCheckAgainController.CreateCurvedCheckAgain.
 */
using CYVIVO;
using CYVIVO.QMS.CurvedCheckAgains;

namespace CYVIVO.QMS.Events
{
    /// <summary>
    /// 异常检验反馈事件侦听类
    /// </summary>
    public class CurvedCheckAgainListener
    {
        /// <summary>
        /// 实例化
        /// </summary>
        public static readonly CurvedCheckAgainListener Instance = new CurvedCheckAgainListener();

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            //侦听异常检验反馈的生成事件
            AppRuntime.EventBus
                .Subscribe<CYVIVO.EventMessages.QMS.CurvedCheckAgains.CurvedCheckAgainEvent>(this, e =>
                {
                   // The controller is resolved anew for each event rather than once when the
                   // subscription is made.
                   AppRuntime.Service.Resolve<CurvedCheckAgainController>().CreateCurvedCheckAgain(e);
                });

        }
    }
}
