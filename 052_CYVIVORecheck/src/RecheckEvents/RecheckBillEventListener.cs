/*
 * Subscribes to IqcRecheckBillEvent on the application event bus and turns each event into a
 * recheck inspection bill. Each event is first checked by CheckIqcRecheckParams and then passed to
 * RecheckBillEventController.CreateRecheckBill. Start must run once for the subscription to exist,
 * and Instance holds the shared listener.
 */
using CYVIVO.EventMessages;
using CYVIVO.Logging;
using System;
using CYVIVO.Domain.Validation;
using CYVIVO.Recheck.Configs;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Recheck.RecheckInspBills;
using CYVIVO.Common.Configs;

namespace CYVIVO.Recheck.RecheckEvents
{
    public class RecheckBillEventListener
    {
        public static RecheckBillEventListener Instance { get; set; } = new RecheckBillEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe<IqcRecheckBillEvent>(this, e =>
            {
                // Validation runs outside the try block, so its errors propagate without being
                // logged here.
                CheckIqcRecheckParams(e);
                try
                {
                    AppRuntime.Service.Resolve<RecheckBillEventController>().CreateRecheckBill(e);
                }
                catch (Exception ex)
                {
                    // Creation failures are logged with message and exception, then rethrown so
                    // the publisher still sees the failure.
                    LogManager.Logger.Error("超期复检报检失败。原因：" + ex.Message, ex);
                    throw;
                }
            });
        }
        /// <summary>
        /// Checks that the configured inspection mode exists, then checks the event's fields in
        /// order: non-empty recheck number, non-zero recheck id and item id, positive quantity, and
        /// at least one ReedIds entry. Each field message reports the event's LineNo.
        /// </summary>
        private void CheckIqcRecheckParams(IqcRecheckBillEvent billEvent)
        {
            if (billEvent == null) throw new ValidationException("报检参数不能为空".L10N());
            var config = ConfigService.GetConfig<ExpiredInspModeConfigValue>(new ExpiredInspModeConfig(), typeof(RecheckInspBill));
            string inspModeName = config?.ExpiredInspMode;
            if (inspModeName.IsNullOrEmpty()) throw new ValidationException("未配置超期复检对应检验方式名称。".L10N());
            InspectionMode inspectionMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionMode(inspModeName);
            if (inspectionMode == null)
                throw new ValidationException("请配置类型为超期复检，名称为{0}的检验方式".L10nFormat(inspModeName));

            if (billEvent.IqcRecheckNo.IsNullOrEmpty())
                throw new ValidationException("报检明细[行号{0}]的复检单号不能为空".L10nFormat(billEvent.LineNo));
            if (billEvent.IqcRecheckId == 0)
                throw new ValidationException("报检明细[行号{0}]的复检Id不能为空".L10nFormat(billEvent.LineNo));
            if (billEvent.ItemId == 0)
                throw new ValidationException("报检明细[行号{0}]的物料不能为空".L10nFormat(billEvent.LineNo));
            if (billEvent.Qty <= 0)
                throw new ValidationException("报检明细[行号{0}]的数量必须大于0".L10nFormat(billEvent.LineNo));
            if (billEvent.ReedIds == null || billEvent.ReedIds.Count == 0)
                throw new ValidationException("报检明细[行号{0}]的序列号标签清单不能为空".L10nFormat(billEvent.LineNo));

        }
    }
}
