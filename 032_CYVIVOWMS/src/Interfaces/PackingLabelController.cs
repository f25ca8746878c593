/*
 * Serves packing-label lookups for scanning clients and anonymous API callers. The two scan
 * methods check a barcode, load the label with view properties and map it to a LabelModel; the
 * second also attaches the item's files, with URLs built from a configured prefix.
 * GetLabelListByNo signs in with a username and password, sets the ambient principal and inventory
 * organisation, then runs a joined label query, and GetLabelByNo takes the first row. The
 * GetLabels overloads and GetLabel fetch PackingLabelEx entities by label numbers or by ASN number
 * and item.
 */
using CYVIVO.WMS.Interfaces.Datas;
using System;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands.Datas;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using System.Collections.Generic;
using CYVIVO.Common.Attachments;
using CYVIVO.Instances.PackingLabel;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Util.Auth;
using SNState = CYVIVO.WMS.Common.SNState;
using InPackingLabelSn = CYVIVO.WMS.Common.PackingLabelSn;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 标签控制类
    /// </summary>
    public partial class PackingLabelController : DomainController
    {
        /// <summary>
        /// 扫描标签
        /// </summary>
        /// <param name="labelNo">标签条码</param>
        /// <returns>返回标签基本信息</returns>
        [ApiService("标签补打：扫描标签")]
        [return: ApiReturn("返回标签数据:LabelModel")]
        public virtual LabelModel ShowLabelByNo([ApiParameter("标签条码")] string labelNo)
        {
            // A null or empty barcode is rejected before any query runs.
            if (labelNo.IsNullOrEmpty())
                throw new ValidationException("请输入或扫描标签!".L10N());

            // Matches the label number exactly, and the eager-load options request the view
            // properties that the mapping below reads.
            var label = Query<PackingLabelEx>().Where(p => p.No == labelNo)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty()) ;
            if (label == null)
                throw new ValidationException("扫描的标签不存在！".L10N());

            // Item?.ItemManagerName leaves ItemManager null when the related item is absent, and
            // the other fields are copied straight from the label.
            LabelModel model = new LabelModel()
            {
                LabelId = label.Id,
                LabelNo = label.No,
                ItemId = label.ItemId.Value,
                ItemCode = label.ItemCode,
                ItemName = label.ItemName,
                ItemManager = label.Item?.ItemManagerName,
                ItemUnitName = label.ItemUnitName,
                Qty = label.Qty,
                ItemSpecificationModel = label.ItemSpecificationModel
            };
            return model;
        }

        /// <summary>
        /// 扫描标签
        /// </summary>
        /// <param name="labelNo">标签条码</param>
        /// <returns>返回标签基本信息</returns>
        [ApiService("图片拍照：扫描标签")]
        [return: ApiReturn("返回标签数据:LabelModel")]
        public virtual LabelModel ShowLabelWithAttchmentByNo([ApiParameter("标签条码")] string labelNo)
        {
            if (labelNo.IsNullOrEmpty())
                throw new ValidationException("请输入或扫描标签!".L10N());

            // Same lookup and mapping as ShowLabelByNo; only the attachment step below differs.
            var label = Query<PackingLabelEx>().Where(p => p.No == labelNo)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (label == null)
                throw new ValidationException("扫描的标签不存在！".L10N());

            LabelModel model = new LabelModel()
            {
                LabelId = label.Id,
                LabelNo = label.No,
                ItemId = label.ItemId.Value,
                ItemCode = label.ItemCode,
                ItemName = label.ItemName,
                ItemManager = label.Item?.ItemManagerName,
                ItemUnitName = label.ItemUnitName,
                Qty = label.Qty,
                ItemSpecificationModel = label.ItemSpecificationModel
            };

            // Attachments are filtered by the item id, not the label, so every label of the same
            // item shows the same files.
            var itemAttachments = Query<ItemAttachment>().Where(t => t.OwnerId == model.ItemId).ToList();
            string feishu = AppConfig.Config.Get<string>("FeiShu:AccessFeishuDevUrlPre");
            model.Attachments = itemAttachments.Select(t =>
            {
                AttachmentData data = new AttachmentData();
                data.Id = t.Id;
                // Leading slashes are trimmed so prefix and path join without a doubled slash; for
                // example, prefix "x/" and path "/img/a.jpg" give "x/img/a.jpg".
                data.Src = feishu + t.FilePath.TrimStart('/');
                data.FileName = t.FileName;
                return data;
            }).ToList();

            return model;
        }

        /// <summary>
        /// 根据条码获取标签信息
        /// </summary>
        /// <param name="no">条码</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        [ApiService("获取标签信息")]
        [AllowAnonymous]
        public virtual IEnumerable<PackingLabelModel> GetLabelListByNo(string no,string username, string password)
        {
            // The credentials are checked first, and the user returned becomes the ambient
            // principal, with its current inventory organisation set on AppRuntime before the
            // query runs.
            LoginUser user = AuthenticateManager.Current.Authenticate(username, password);
            //设置AppContext
            CYVIVO.Context.AppContext.CurrentPrincipal = new OutputPrincipal(user.Name, user.EmployeeId.GetValueOrDefault(), user.Id);
            AppRuntime.InvOrg = user.CurInvOrg;
            // Left joins keep labels that have no serial-number row or item; serial rows are
            // matched on label number, and items on ItemId.
            var labels = Query<PackingLabel>()
                .LeftJoin<InPackingLabelSn>((a, b) => a.No == b.Sn)
                .LeftJoin<Item>((a, c) => a.ItemId == c.Id)
                .Where(t => t.No.Contains(string.Format("%{0}%",no)))
                .Select<InPackingLabelSn, Item>((a, b, c) => new
                {
                    Id = a.Id,
                    ItemCode = c.Code,
                    ItemName = c.Name,
                    ItemSpecificationModel = c.SpecificationModel,
                    Qty = a.Qty,
                    Status = (int)b.SNState
                }).ToList<PackingLabelModel>(null) ?? throw new ValidationException("标签条码不存在");
            // StatusStr is filled after the query by casting the stored int back to SNState and
            // taking its label text.
            labels.ForEach(label => label.StatusStr = ((SNState)label.Status).ToLabel());
            return labels;
        }

        /// <summary>
        /// 根据条码获取标签信息
        /// </summary>
        /// <param name="no">条码</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        [ApiService("获取标签信息")]
        [AllowAnonymous]
        public virtual PackingLabelModel GetLabelByNo(string no, string username, string password)
        {
            // Keeps only the first match of the substring search and throws when there is none;
            // sign-in and context setup happen inside GetLabelListByNo.
            return GetLabelListByNo(no, username, password).FirstOrDefault()??throw new ValidationException("标签条码不存在");
        }

        /// <summary>
        /// 按标签号取标签
        /// </summary>
        /// <param name="nos">标签号</param>
        public virtual EntityList<PackingLabelEx> GetLabels(List<string> nos)
        {
            // Null or empty input returns a new empty list without querying.
            if (nos == null || !nos.Any()) return new EntityList<PackingLabelEx>();
            // Duplicates are removed first, and SplitContains then calls the lambda with parts of
            // the number list, each part becoming a Contains filter on No.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(nos.Distinct().ToList(), part =>
            {
                var list = part.ToList();
                return Query<PackingLabelEx>().Where(p => list.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 取某ASN单某物料的标签
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="itemId">物料</param>
        public virtual EntityList<PackingLabelEx> GetLabels(string asnNo, double itemId)
        {
            // Returns all labels for the ASN and item, loaded with view properties.
            return Query<PackingLabelEx>().Where(p => p.AsnNo == asnNo && p.ItemId == itemId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取某ASN单某物料的一个标签，没有时为 null
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="itemId">物料</param>
        public virtual PackingLabelEx GetLabel(string asnNo, double itemId)
        {
            // Unlike the list overload, this passes no eager-load options and sets no ordering, so
            // which matching label comes back is not fixed.
            return Query<PackingLabelEx>().Where(p => p.AsnNo == asnNo && p.ItemId == itemId).FirstOrDefault();
        }
    }
}
