using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController
    {
        #region 生成通知单时的工作数据

        /// <summary>
        /// 正在生成的生产通知单
        /// </summary>
        private ProductionNote prodNode;

        /// <summary>
        /// 生成的通知单卷
        /// </summary>
        private EntityList<ProductNoteVolume> nodeVolumes;

        /// <summary>
        /// 生成的草坪工单与通知单关系
        /// </summary>
        private EntityList<LawnWOProdNote> lawnProdNotes;

        /// <summary>
        /// 生产设计的合同号
        /// </summary>
        private string contractNo;

        /// <summary>
        /// 生产设计关联的工单号
        /// </summary>
        private List<string> workOrderNos;

        /// <summary>
        /// 通知单行号
        /// </summary>
        private int lineNo;

        /// <summary>
        /// 生产设计各段的草坪型号
        /// </summary>
        private List<string> LawnModels;

        /// <summary>
        /// 产品类型（逐段生成时取得，用于匹配上浆类型）
        /// </summary>
        private string ProductType;

        #endregion

        /// <summary>
        /// 带视图属性的贪婪加载选项
        /// </summary>
        private EagerLoadOptions LoadWithViewProperty()
        {
            return new EagerLoadOptions().LoadWithViewProperty();
        }
    }
}
