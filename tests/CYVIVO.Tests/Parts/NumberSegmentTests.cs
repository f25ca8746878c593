/*
 * Checks that number-segment initialisation registers the Date algorithm only once. It swaps in a
 * test app that holds two modules and runs the init twice against the migrated NumberSegment
 * table. It then restores the previous app and counts the rows for that algorithm.
 */
using System.Linq;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 072 的编码算法初始化：各模块程序集中的编码算法各登记一次（模块同在一个程序集时也不重复），再次初始化不新增
    /// </summary>
    [Collection("DataTests")]
    public class NumberSegmentTests
    {
        [Fact]
        public void Each_algorithm_is_registered_once_though_the_modules_share_an_assembly()
        {
            PartTables.Migrate(typeof(NumberSegment));
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.MES.Module());
            app.Modules.Add(new CYVIVO.WCS.Module());
            var previous = AppRuntime.App;
            // The controller resolved below reads its modules from this app. The finally puts the
            // previous app back so later tests in the collection are not affected.
            AppRuntime.App = app;
            try
            {
                var ctl = AppRuntime.Service.Resolve<NumberRuleController>();
                ctl.InitNumberSegment();
                // The second call must add nothing, because any duplicate row would make
                // Assert.Single fail.
                ctl.InitNumberSegment();
            }
            finally { AppRuntime.App = previous; }

            var algorithm = typeof(CYVIVO.Common.Algorithm.Date).FullName;
            Assert.Single(RF.Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithm).ToList());
        }
    }
}
