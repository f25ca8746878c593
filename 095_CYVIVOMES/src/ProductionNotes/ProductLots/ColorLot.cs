/*
 * Stores one color and its serial number as a child row under a parent production lot. Each value
 * lives in a statically registered property and is read and written through the base entity's
 * property getters and setters. The parent link has two parts: a required double id registered as
 * a Parent reference, and a reference property built on that id, so both always point at the same
 * ProductLot.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.ProductLots
{
    /// <summary>
    /// 颜色批次流水实体类
    /// </summary>
    [Serializable]
    [Label("颜色批次流水")]
    [ChildEntity]
    public class ColorLot : DataEntity
    {
        /// <summary>
        /// 生产批次列表Id属性
        /// </summary>
        [Label("生产批次列表")]
        public static readonly IRefIdProperty ProductLotIdProperty = P<ColorLot>.RegisterRefId(e => e.ProductLotId, ReferenceType.Parent);

        /// <summary>
        /// 生产批次列表引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProductLot> ProductLotProperty = P<ColorLot>.RegisterRef(e => e.ProductLot, ProductLotIdProperty);

        /// <summary>
        /// 生产批次列表代理属性
        /// </summary>
        public double ProductLotId
        {
            // The parent id is a non-nullable double because a Parent reference must always be
            // present, unlike a nullable association id.
            get { return (double)GetRefId(ProductLotIdProperty); }
            set { SetRefId(ProductLotIdProperty, value); }
        }

        /// <summary>
        /// 生产批次列表Id对应的引用生产批次列表
        /// </summary>
        public ProductLot ProductLot
        {
            // Resolved through ProductLotProperty, which was registered over ProductLotIdProperty,
            // so assigning an entity here or an id above changes both.
            get { return GetRefEntity(ProductLotProperty); }
            set { SetRefEntity(ProductLotProperty, value); }
        }

        /// <summary>
        /// 颜色批次流水属性
        /// </summary>
        [Label("颜色批次流水")]
        public static readonly Property<string> SerialNoProperty = P<ColorLot>.Register(e => e.SerialNo);

        /// <summary>
        /// 颜色批次流水
        /// </summary>
        public string SerialNo
        { 
            // A plain stored string; nothing in the entity checks its format or whether it is
            // unique within the parent lot.
            get { return GetProperty(SerialNoProperty); }
            set { SetProperty(SerialNoProperty, value); }
        }

        /// <summary>
        /// 颜色属性
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ColorLot>.Register(e => e.Color);

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        { 
            // A plain stored string, kept apart from the serial number.
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }
    }
}
