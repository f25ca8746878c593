/*
 * Defines a packing label entity with a double key. Its item code, name, specification, quantity
 * and status values are held in registered managed properties rather than backing fields, and each
 * one carries a Chinese display label.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Instances.PackingLabel
{
  public class PackingLabelModel: Entity<double>
  {
    /// <summary>
    /// ItemCodeProperty
    /// </summary>
    [Label("物料编码")]
    public static readonly Domain.Property<string> ItemCodeProperty = P<PackingLabelModel>.Register(e => e.ItemCode);
    /// <summary>
    /// Each CLR property reads and writes through GetProperty and SetProperty using its static
    /// registration, so the static field and the property must be kept as a pair. The lambda passed
    /// to Register names the property being registered.
    /// </summary>
    public string ItemCode
    {
      get { return GetProperty(ItemCodeProperty); }
      set { SetProperty(ItemCodeProperty, value); }
    }

    /// <summary>
    /// ItemNameProperty
    /// </summary>
    [Label("物料名称")]
    public static readonly Domain.Property<string> ItemNameProperty = P<PackingLabelModel>.Register(e => e.ItemName);
    public string ItemName
    {
      get { return GetProperty(ItemNameProperty); }
      set { SetProperty(ItemNameProperty, value); }
    }

    /// <summary>
    /// ItemSpecificationModelProperty
    /// </summary>
    [Label("规格型号")]
    public static readonly Domain.Property<string> ItemSpecificationModelProperty = P<PackingLabelModel>.Register(e => e.ItemSpecificationModel);
    public string ItemSpecificationModel
    {
      get { return GetProperty(ItemSpecificationModelProperty); }
      set { SetProperty(ItemSpecificationModelProperty, value); }
    }

    /// <summary>
    /// QtyProperty
    /// </summary>
    [Label("标签数量")]
    public static readonly Domain.Property<decimal> QtyProperty = P<PackingLabelModel>.Register(e => e.Qty);
    /// <summary>
    /// The label quantity is a decimal, so fractional amounts are stored as they are.
    /// </summary>
    public decimal Qty
    {
      get { return GetProperty(QtyProperty); }
      set { SetProperty(QtyProperty, value); }
    }

    /// <summary>
    /// StatusProperty
    /// </summary>
    [Label("标签状态")]
    public static readonly Domain.Property<int> StatusProperty = P<PackingLabelModel>.Register(e => e.Status);
    /// <summary>
    /// Status is a numeric code, and StatusStr below is separate text. Nothing in this class keeps
    /// the two in step, so setting one leaves the other unchanged.
    /// </summary>
    public int Status
    {
      get { return GetProperty(StatusProperty); }
      set { SetProperty(StatusProperty, value); }
    }


    /// <summary>
    /// StatusStrProperty
    /// </summary>
    [Label("状态(中文)")]
    public static readonly Domain.Property<string> StatusStrProperty = P<PackingLabelModel>.Register(e => e.StatusStr);
    public string StatusStr
    {
      get { return GetProperty(StatusStrProperty); }
      set { SetProperty(StatusStrProperty, value); }
    }
  }
}
