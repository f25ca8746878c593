/*
 * The contract for a diagram component. It exposes its properties, input and output, and it can
 * run and refresh. It saves its property and parameter data as strings and restores them through
 * matching Serialize and Deserialize methods.
 */
using CYVIVO.ManagedProperty;
using System.Windows.Controls;
using System.Windows;

namespace CYVIVO.Wpf.Common.Diagram
{
  public interface IComponentItem
  {

    ComponentProperty ComponentProperty { get; }

    void Run();

    void Refresh();

    void DeserializeProperty(string data);

    void DeserializeParameter(string data);

    string SerializeProperty();

    string SerializeParameter();

    IComponentInput Input { get; }

    IComponentOutput Output { get; }


  }
}
