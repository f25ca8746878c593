using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// Editable list row for one intention order, carrying its process orders for display.
    /// </summary>
    [Label("意向订单")]
    [DisplayMember(nameof(Code))]
    [Serializable]
    public class IntentionOrderViewModel
    {
        /// <summary>
        /// New rows start selected, with the required delivery date set to today and an empty item
        /// list, so the list is never null.
        /// </summary>
        public IntentionOrderViewModel()
        {
            IntentionOrderItems = new BindingList<IntentionOrderItemViewModel>();
            Selected = true;
            RequireDelivery = DateTime.Today;
        }

        /// <summary>
        /// Selected, true by default, marks whether the row is picked.
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>ID</summary>        
        public Double CTPId { get; set; }


        /// <summary>
        /// 编码
        /// </summary>        
        public String Code { get; set; }


        /// <summary>
        /// 需求数量
        /// </summary>        
        public Decimal Qty { get; set; }


        /// <summary>
        /// 净需数量
        /// </summary>        
        public Decimal? NetQty { get; set; }


        /// <summary>
        /// 要求交期
        /// </summary>        
        public DateTime RequireDelivery { get; set; }


        /// <summary>
        /// 承诺交期
        /// </summary>        
        public DateTime PromiseDelivery { get; set; }
  
        /// <summary>
        /// 优先级
        /// </summary>        
        public int Priority { get; set; }


        /// <summary>
        /// 销售单号
        /// </summary>        
        public String SaleNo { get; set; }

        /// <summary>
        /// 齐料日期
        /// </summary>        
        public DateTime? RawMaterialDate { get; set; }


        /// <summary>
        /// 客户
        /// </summary>        
        public Double? CustomerId { get; set; }


        /// <summary>
        /// 产品
        /// </summary>        
        public Double ItemId { get; set; }


        /// <summary>
        /// 产品编号
        /// </summary>        
        public String ItemCode { get; set; }


        /// <summary>
        /// 产品名称
        /// </summary>        
        public String ItemName { get; set; }


        /// <summary>
        /// 产品型号
        /// </summary>        
        public Double? ProductModelId { get; set; }


        /// <summary>
        /// 型号名称
        /// </summary>        
        public String ProductModelName { get; set; }


        /// <summary>
        /// 建议开工时间
        /// </summary>        
        public DateTime? SuggestStart { get; set; }


        /// <summary>
        /// 建议结束时间
        /// </summary>        
        public DateTime? SuggestEnd { get; set; }

       
        /// <summary>
        /// 工艺路线
        /// </summary>        
        public Double? ProcessTechRouteId { get; set; }

        /// <summary>
        /// 接单工厂
        /// </summary>        
        public Double? FactoryId { get; set; }


        /// <summary>
        /// 分配工厂
        /// </summary>        
        public Double? UseFactoryId { get; set; }


        /// <summary>
        /// 分配人ID
        /// </summary>        
        public Double? AssignUserId { get; set; }


        /// <summary>
        /// 分配人
        /// </summary>        
        public String AssignUser { get; set; }


        /// <summary>
        /// 分配时间
        /// </summary>        
        public DateTime? AssignDate { get; set; }


        /// <summary>
        /// 分配原则
        /// </summary>        
        public String AssignBasis { get; set; }


        /// <summary>
        /// 生产区域
        /// </summary>        
        public String OrderArea { get; set; }

        /// <summary>
        /// 分配结果
        /// </summary>        
        public String AssignResult { get; set; }

        /// <summary>
        /// 延迟天数
        /// </summary>        
        public Double? DelayDays { get; set; }

        /// <summary>
        /// 代表运算完成后此申请号下面所有的制程单是否均可齐料
        /// </summary>
        public String IsKitting { get; set; }
        /// <summary>
        /// BindingList raises change notices so bound grids update as items are added or removed.
        /// </summary>
        public BindingList<IntentionOrderItemViewModel> IntentionOrderItems { get; set; }
    }
}
