/*
 * On Add or Update submits of a PackingRequireBill, runs Remark1, Remark2 and Remark3 each through
 * WebUtility.HtmlDecode and writes a value back only when decoding changed it; a null entity or
 * null args return at once.
 */
using System.ComponentModel;
using System.Net;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Events
{
    /// <summary>
    /// 装箱需求单保存前事件：把备注字段反转义 HTML 实体，避免 &amp; 等转义符入库
    /// </summary>
    [DisplayName("装箱需求单保存前事件")]
    [Description("备注字段反转义 HTML 实体，避免 &amp; 等转义符入库")]
    public class PackingRequireBillSubmitting : OnSubmitting<PackingRequireBill>
    {
        protected override void Invoke(PackingRequireBill entity, EntitySubmittingEventArgs e)
        {
            if (e == null || entity == null)
                return;

            // 仅新增/更新触发，删除无需处理
            if (e.Action != SubmitAction.Add && e.Action != SubmitAction.Update)
                return;

            DecodeHtml(entity, PackingRequireBill.Remark1Property);
            DecodeHtml(entity, PackingRequireBill.Remark2Property);
            DecodeHtml(entity, PackingRequireBill.Remark3Property);
        }

        private static void DecodeHtml(PackingRequireBill entity, Property<string> property)
        {
            var value = entity.GetProperty(property);
            // Null, empty or '&'-free values can hold no entity, so decoding is skipped for them.
            if (string.IsNullOrEmpty(value) || value.IndexOf('&') < 0)
                return;

            // Decodes a single level only, so "&amp;amp;" becomes "&amp;".
            var decoded = WebUtility.HtmlDecode(value);
            // Writing back only on change leaves plain values alone: "A &amp; B" decodes to "A &
            // B" and is set, while "A & B" decodes to itself and is skipped.
            if (decoded != value)
                entity.SetProperty(property, decoded);
        }
    }
}
