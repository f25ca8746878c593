/*
 * Defines a report row for process tech orders whose data comes from a database view. The nested
 * config starts from process tech orders and inner-joins each one to its product order. It then
 * left-joins the item named by ProcessTechItemId and the enterprise named by the product order's
 * FactoryId. The projection is keyed by the process tech order's Id and carries order code,
 * process tech code and name, item details, quantity, factory and order state, which
 * MapAllProperties maps onto the registered properties. Each column is a static registered
 * Property<T> plus an instance accessor over GetProperty and SetProperty.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
    /// <summary>
    /// 制程工艺单视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label( "制程工艺单视图模型" )]
    public class ProcTechOrderViewModel : Entity<double>
    {
        #region MetaObject

        /// <summary>
        /// Its generic argument binds this config to ProcTechOrderViewModel, and its ConfigMeta
        /// defines the row source.
        /// </summary>
        class ProcessTechOrderViewModelEntityConfig : EntityConfig<ProcTechOrderViewModel>
        {
            protected override void ConfigMeta()
            {
                // The product order uses Join, while the item and the enterprise use LeftJoin. An
                // order with no matching item or factory therefore still appears, with those
                // columns null, and FactoryId is declared double? so that the missing enterprise
                // Id can be held. The enterprise join takes ProductOrder as its left side and
                // matches on po.FactoryId. Process_Tech_Code and Process_Tech_Name come through
                // the pto.ProcessTech navigation, and Order_Qty is the process tech order's own
                // Qty, not the product order's.
                Func<IQuery> query = () => DB.Query<ProcessTechOrder>( "processTechOrder" ).Join<ProductOrder>( "productOrder", ( pto, po ) => pto.ProductOrderId == po.Id )
                .LeftJoin<CYVIVO.Items.Item>( "item", ( pto, item ) => pto.ProcessTechItemId == item.Id )
                .LeftJoin<ProductOrder, CYVIVO.Resources.Enterprises.Enterprise>( ( po, en ) => po.FactoryId == en.Id )
                .Select<ProductOrder, CYVIVO.Items.Item, CYVIVO.Resources.Enterprises.Enterprise>( ( pto, po, item, en ) => new
                {
                    Id = pto.Id,
                    Product_Order_Id = po.Id,
                    Order_Code = pto.Code,
                    Process_Tech_Code = pto.ProcessTech.Code,
                    Process_Tech_Name = pto.ProcessTech.Name,
                    Item_Code = item.Code,
                    Item_Name = item.Name,
                    Specification_Model = item.SpecificationModel,
                    Item_Ext_Prop_Name = pto.ItemExtPropName,
                    Order_Qty = pto.Qty,
                    Factory_Id = en.Id,
                    Factory = en.Name,
                    State = pto.OrderState,
                } ).ToQuery();
                // MapAllProperties pairs each projected alias with the property of the same name
                // written without underscores (Order_Code for OrderCode, Item_Ext_Prop_Name for
                // ItemExtPropName). Id supplies the Entity<double> key.
                this.Meta.MapView( query ).MapAllProperties();
            }
        }

        #endregion MetaObject

        #region 基本属性

        /// <summary> 
        /// 生产订单ID
        /// </summary>
        [Label( "生产订单ID" )]
        public static readonly Property<double> ProductOrderIdProperty = P<ProcTechOrderViewModel>.Register( e => e.ProductOrderId );

        /// <summary>
        /// 订单编号
        /// </summary>
        [Label( "订单编号" )]
        public static readonly Property<string> OrderCodeProperty = P<ProcTechOrderViewModel>.Register( e => e.OrderCode );

        /// <summary>
        /// 制程编号
        /// </summary>
        [Label( "制程编号" )]
        public static readonly Property<string> ProcessTechCodeProperty = P<ProcTechOrderViewModel>.Register( e => e.ProcessTechCode );

        /// <summary>
        /// 制程名称 
        /// </summary>
        [Label( "制程名称" )]
        public static readonly Property<string> ProcessTechNameProperty = P<ProcTechOrderViewModel>.Register( e => e.ProcessTechName );

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label( "物料编码" )]
        public static readonly Property<string> ItemCodeProperty = P<ProcTechOrderViewModel>.Register( e => e.ItemCode );

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label( "物料名称" )]
        public static readonly Property<string> ItemNameProperty = P<ProcTechOrderViewModel>.Register( e => e.ItemName );

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label( "规格型号" )]
        public static readonly Property<string> SpecificationModelProperty = P<ProcTechOrderViewModel>.Register( e => e.SpecificationModel );

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label( "物料扩展属性" )]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcTechOrderViewModel>.Register( e => e.ItemExtPropName );

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label( "订单数量" )]
        public static readonly Property<decimal> OrderQtyProperty = P<ProcTechOrderViewModel>.Register( e => e.OrderQty );

        /// <summary>
        /// 分配工厂ID
        /// </summary>
        [Label( "分配工厂ID" )]
        public static readonly Property<double?> FactoryIdProperty = P<ProcTechOrderViewModel>.Register( e => e.FactoryId );

        /// <summary>
        /// 分配工厂
        /// </summary>
        [Label( "分配工厂" )]
        public static readonly Property<string> FactoryProperty = P<ProcTechOrderViewModel>.Register( e => e.Factory );


        /// <summary>
        /// 状态
        /// </summary>
        [Label( "状态" )]
        public static readonly Property<ProcessTechOrderState> StateProperty = P<ProcTechOrderViewModel>.Register( e => e.State );

        /// <summary>
        /// 生产订单ID
        /// </summary>
        public double ProductOrderId
        {
            // Comes from the inner-joined product order, so unlike FactoryId it has a value in
            // every row the view returns.
            get { return GetProperty( ProductOrderIdProperty ); }
            set { SetProperty( ProductOrderIdProperty, value ); }
        }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderCode
        {
            // Holds the process tech order's own Code; the product order's code is not projected.
            get { return GetProperty( OrderCodeProperty ); }
            set { SetProperty( OrderCodeProperty, value ); }
        }

        /// <summary>
        /// 制程编号
        /// </summary>
        public string ProcessTechCode
        {
            get { return GetProperty( ProcessTechCodeProperty ); }
            set { SetProperty( ProcessTechCodeProperty, value ); }
        }

        /// <summary>
        /// 制程名称 
        /// </summary>
        public string ProcessTechName
        {
            get { return GetProperty( ProcessTechNameProperty ); }
            set { SetProperty( ProcessTechNameProperty, value ); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode, ItemName and SpecificationModel come from the left-joined item and are
            // null when ProcessTechItemId matches no item.
            get { return GetProperty( ItemCodeProperty ); }
            set { SetProperty( ItemCodeProperty, value ); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty( ItemNameProperty ); }
            set { SetProperty( ItemNameProperty, value ); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty( SpecificationModelProperty ); }
            set { SetProperty( SpecificationModelProperty, value ); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // Taken from the process tech order rather than from the item, so it can have a value
            // even when the item columns are null.
            get { return GetProperty( ItemExtPropNameProperty ); }
            set { SetProperty( ItemExtPropNameProperty, value ); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal OrderQty
        {
            // Quantity of the process tech order, copied from pto.Qty.
            get { return GetProperty( OrderQtyProperty ); }
            set { SetProperty( OrderQtyProperty, value ); }
        }

        /// <summary>
        /// 分配工厂ID
        /// </summary>
        public double? FactoryId
        {
            // Null when the product order's FactoryId matches no enterprise, because the
            // enterprise is left-joined.
            get { return GetProperty( FactoryIdProperty ); }
            set { SetProperty( FactoryIdProperty, value ); }
        }

        /// <summary>
        /// 分配工厂
        /// </summary>
        public string Factory
        {
            // Enterprise name; it is null in the same cases as FactoryId.
            get { return GetProperty( FactoryProperty ); }
            set { SetProperty( FactoryProperty, value ); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public ProcessTechOrderState State
        {
            // Typed as ProcessTechOrderState and filled from the process tech order's OrderState
            // column.
            get { return GetProperty( StateProperty ); }
            set { SetProperty( StateProperty, value ); }
        }

        #endregion 基本属性
    }
}
