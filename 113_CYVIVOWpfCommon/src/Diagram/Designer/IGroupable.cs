/*
 * The contract for diagram items that can be grouped: a fixed ID, a settable parent link and a
 * group flag.
 */
using System;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
  /*
   * 可组合
   * 表示可建立组合关系的对象都应该实现的接口。
   */
  public interface IGroupable
  {
    Guid ID { get; }

    Guid ParentID { get; set; }

    bool IsGroup { get; set; }
  }
}
