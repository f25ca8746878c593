/*
 * Task sub-resource record that starts as a new, enabled row to insert. The factory also assigns a
 * fresh GUID string as the ID, and MarkChanged moves only unchanged rows to Modified.
 */
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    [Serializable]
    public class ProductionTaskSubRes : BaseTaskSubRes
    {
        public ProductionTaskSubRes()
        {
            OperateType = DBOperateType.Insert;
            State = Domain.State.Enabled;
        }

        public static ProductionTaskSubRes CreateProductionTaskSubRes()
        {
            ProductionTaskSubRes subRes = new ProductionTaskSubRes();
            subRes.ID = Guid.NewGuid().ToString();
            return subRes;
        }

        /// <summary>
        /// 更改本对象的修改次数，改为1.必须是未修改状态
        /// </summary>
        public void MarkChanged()
        {
            // Insert and Modified states are left as they are, so a new row is still inserted.
            if (OperateType == DBOperateType.UnChanged)
                OperateType = DBOperateType.Modified;
        }

        /// <summary>
        /// 复制指定对象的所有属性值到本对象
        /// </summary>
        public void Copy(ProductionTaskSubRes srcSubRes)
        {
            base.Copy(srcSubRes);
        }
    }
}
