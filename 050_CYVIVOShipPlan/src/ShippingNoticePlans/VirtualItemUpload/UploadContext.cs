/*
 * Carries one plan through the upload steps. The latest ERP response decides success, a missing
 * response counts as success, and the response's error messages are joined with full-width
 * semicolons.
 */
using CYVIVO.Domain;
using System;
using System.Linq;

namespace CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload
{
    class UploadContext
    {
        public bool IsSuccess => Response?.Result?.ResponseStatus?.IsSuccess ?? true;
        public string ErrorMsg => String.Join("；", Response?.Result?.ResponseStatus?.Errors?.Select(t => t.Message) ?? Enumerable.Empty<string>());

        public ErpResponse Response { get; set; }

        public ShippingNoticePlan Data { get; set; }
    }
}
