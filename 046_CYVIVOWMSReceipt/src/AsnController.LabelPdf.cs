/*
 * Renders packing labels as one-page PDFs and keeps each as a Base64 string in LabelPdfStringList,
 * one entry per call. AddLabelPdfStringList turns a label into six text lines, LabelPdf wraps them
 * in a minimal PDF with a hand-built cross-reference table, and PdfText makes each line fit a PDF
 * literal string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 本次生成的标签 PDF（Base64，每个标签一页 100mm×50mm）
        /// </summary>
        public List<string> LabelPdfStringList { get; } = new List<string>();

        /// <summary>
        /// 生成标签的 PDF（标签号、箱号、物料、数量、批次、ASN单号）并加入 LabelPdfStringList
        /// </summary>
        private void AddLabelPdfStringList(PackingLabelEx label)
        {
            // Qty uses invariant culture with up to four decimals, so 12.50 prints as "12.5".
            var lines = new List<string>
            {
                "No: " + label.No,
                "PackageNo: " + label.PackageNo,
                "Item: " + label.ItemCode,
                "Qty: " + label.Qty.ToString("0.####", CultureInfo.InvariantCulture),
                "Lot: " + label.Lot,
                "ASN: " + label.AsnNo,
            };
            LabelPdfStringList.Add(Convert.ToBase64String(LabelPdf(lines)));
        }

        /// <summary>
        /// 单页文本 PDF（Helvetica，非 ASCII 字符以 ? 代替）
        /// </summary>
        private static byte[] LabelPdf(IEnumerable<string> lines)
        {
            // Text starts at 10,126 points in 10-point Helvetica with 12-point leading. T* moves
            // down one line after each line.
            var text = new StringBuilder("BT /F1 10 Tf 12 TL 10 126 Td\n");
            foreach (var line in lines) text.Append('(').Append(PdfText(line)).Append(") Tj T*\n");
            text.Append("ET");
            var content = text.ToString();
            // Object numbers are array position plus one, so the "2 0 R", "4 0 R" and "5 0 R"
            // references rely on this order. 283 by 142 points is about 100 by 50 mm.
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 283 142] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                // Character counts equal byte offsets only because PdfText leaves every character
                // ASCII.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string PdfText(string value)
        {
            var sb = new StringBuilder();
            foreach (var c in value ?? string.Empty)
            {
                // Backslash and parentheses delimit PDF literal strings, so they are escaped.
                // Control and non-ASCII characters become '?', so Chinese text prints as question
                // marks.
                if (c == '\\' || c == '(' || c == ')') sb.Append('\\').Append(c);
                else if (c < 32 || c > 126) sb.Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
