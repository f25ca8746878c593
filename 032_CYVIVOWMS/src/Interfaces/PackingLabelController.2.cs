using CYVIVO.Api;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 标签绑定
    /// </summary>
    public class PackingLabelController : DomainController
    {
        /// <summary>
        /// 获取标签信息
        /// </summary>
        [ApiService("标签补打：扫描标签")]
        [return: ApiReturn("返回标签数据:LabelModel")]
        public virtual LabelModel ShowLabelByNo([ApiParameter("标签条码")] string labelNo)
        {
            // Rejects null or empty input before querying, so the user is asked to scan instead of
            // being told the label does not exist.
            if(labelNo.IsNullOrEmpty())
                throw new ValidationException("请输入或扫描标签!".L10N());

            // View properties are loaded so that the item code, name, unit and specification come
            // back with the label.
            var labelItem = this.Query<PackingLabelEx>().Where(p => p.No == labelNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (labelItem == null)
                throw new ValidationException("扫描的标签不存在！".L10N());

            LabelModel labelModel = new LabelModel()
            {
                 LabelId= labelItem.Id,
                 LabelNo = labelItem.No,
                 ItemId = (double)labelItem.ItemId.Value,
                 ItemCode = labelItem.ItemCode,
                 ItemName = labelItem.ItemName,
                 ItemManager = labelItem.Item?.ItemManagerName,
                 ItemUnitName = labelItem.ItemUnitName,
                 Qty = labelItem.Qty,
                 ItemSpecificationModel = labelItem.ItemSpecificationModel
            };

            return labelModel;
        }


    }
}
