using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.PQC.ViewModels;
using CYVIVO.QMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 的成品检验单与抽检单：自动填充定量值、不合格报表按检验项目筛选、整单结果判定
    /// </summary>
    [Collection("DataTests")]
    public class FinSamplingInspTests
    {
        [Fact]
        public void Auto_fill_never_gives_an_excluded_lower_limit()
        {
            // 下限 >1（不含），上限 <1.2，精度 2
            for (int i = 0; i < 200; i++)
                Assert.True(FinInspBillController.GetRandomNumber(1.2m, 1m, CompareType.GreaterThan, CompareType.LessThan, 2, 0) > 1m);
        }
    }
}
