/*
 * Follows one CurvedCheckAgain record through submit and then confirm. It checks the
 * ICurvedCheckAgain finish query before and after those steps. The constructor sets a fixed
 * principal and inventory organisation, and Dispose puts the saved pair back so the shared
 * AppRuntime state returns to what it was.
 */
using System;
using System.Collections.Generic;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.QMS.CurvedCheckAgains;
using CYVIVO.Security;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 质量：曲丝复检单提交、确认后，经容器取用的复检接口报该转移明细已复检完毕
    /// </summary>
    [Collection("DataTests")]
    public class QmsCurvedCheckAgainTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the principal and
        /// organisation before they are overwritten.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public QmsCurvedCheckAgainTests()
        {
            PartTables.Migrate(typeof(CurvedCheckAgain));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        [Fact]
        public void A_confirmed_re_inspection_of_a_batch_is_reported_finished()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var inspector = new CYVIVO.Common.Employees.Employee { Code = "I" + tag, Name = "检验员" + tag };
            RF.Save(inspector);
            // 指定批次发起的复检：转移单号为空，明细行号为批次 Id
            var check = new CurvedCheckAgain { CheckNo = "C" + tag, CheckTime = DateTime.Now, OnhandMoveNo = "", OnhandMoveLineNo = tag, InspectorId = inspector.Id,
                InspectionStatus = InspectionStatusEnum.WaitInspection, ShrinkageRate = "" };
            RF.Save(check);
            var recheck = AppRuntime.Service.Resolve<ICurvedCheckAgain>();
            // Before submit and confirm, the query for the same empty move number and line tag
            // reports unfinished.
            Assert.False(recheck.IsFinishCurvedCheckAgain("", tag));

            var controller = AppRuntime.Service.Resolve<CurvedCheckAgainController>();
            // The test checks only after both calls, in this order. It does not show whether
            // submit alone would be reported as finished.
            controller.Submits(new List<double> { check.Id }, "3%", null);
            controller.Confirm(new List<double> { check.Id }, "A");

            Assert.True(recheck.IsFinishCurvedCheckAgain("", tag));
        }
    }
}
