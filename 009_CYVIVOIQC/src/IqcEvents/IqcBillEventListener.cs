/*
 * Validates each goods-received event and turns it into an incoming inspection bill. Start
 * subscribes a handler on the shared event bus. The handler always runs CheckParams before
 * resolving the bill controller, so any ValidationException stops CreateIqcBill from running.
 * Nothing is handled until Start has been called.
 */
using System;
using CYVIVO.Data;
using CYVIVO.EventMessages;
using CYVIVO.Domain.Validation;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Services;

namespace CYVIVO.IQC.IqcEvents
{
    public class IqcBillEventListener
    {
        /// <summary>
        /// Shared default instance; the setter lets other code replace it.
        /// </summary>
        public static IqcBillEventListener Instance { get; set; } = new IqcBillEventListener();
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<ReceiveGoodsEvent>(this, (e) =>
            {
                CheckParams(e);
                AppRuntime.Service.Resolve<IqcBillEventsController>().CreateIqcBill(e);
            });
        }

        private void CheckParams(ReceiveGoodsEvent billEvent)
        {
            if (billEvent == null)
                throw new ValidationException("报检参数不能为空".L10N());
            // The inspection-mode lookup runs before the field checks, so a missing mode
            // configuration is reported even when event fields are also empty.
            InspectionMode inspMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes();
            if (inspMode == null)
            {
                throw new ValidationException("请配置类型为来料检验，名称为正常的检验方式".L10N());
            }
            if (billEvent.AsnNo.IsNullOrEmpty())
                throw new ValidationException("送货单号不能为空".L10N());
            // Ids are checked only against 0, so zero means unset and negative ids pass.
            if (billEvent.InspectionId == 0)
                throw new ValidationException("送货单[{0}]的报检日志Id不能为空".L10nFormat(billEvent.AsnNo));
            if (billEvent.ItemId == 0)
                throw new ValidationException("送货单[{0}]的物料不能为空".L10nFormat(billEvent.AsnNo));
            if (billEvent.SupplierId == 0)
                throw new ValidationException("送货单[{0}]的供应商不能为空".L10nFormat(billEvent.AsnNo));
            // Rejects both zero and negative quantities.
            if (billEvent.Qty <= 0)
                throw new ValidationException("送货单[{0}]的数量必须大于0".L10nFormat(billEvent.AsnNo));
        }
    }
}
