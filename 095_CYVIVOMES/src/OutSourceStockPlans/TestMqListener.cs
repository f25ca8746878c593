/*
 * Exposes one shared TestMqListener through the static Instance, whose Start returns at once when
 * AppRuntime.IsOnClient() is true, and defines TestMqMessage, which carries an optional InvOrg
 * value.
 */
using CYVIVO;
using System.Threading;


namespace CYVIVO.MES.OutSourceStockPlans
{
    public class TestMqListener
    {
        public static TestMqListener Instance { get; } = new TestMqListener();

        public void Start()
        {
            if (AppRuntime.IsOnClient())
                return;
        }

        readonly CancellationTokenSource cancelToken = new CancellationTokenSource();

    }

    public class TestMqMessage
    {
        public int? InvOrg { get; set; }
    }

}
