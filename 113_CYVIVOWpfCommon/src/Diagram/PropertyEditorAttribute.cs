/*
 * Lets a property name its editor, either as an editor type or as a PropertyEditors value. It also
 * lets an editor control carry, as an attached value, the name of the property it edits.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CYVIVO.Wpf.Common.Diagram
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyEditorAttribute : Attribute
	{
		/// <summary>
		/// Each constructor sets only one of the two properties; the other keeps its default.
		/// </summary>
		public PropertyEditorAttribute(Type type)
		{
			EditorType = type;
		}

		public PropertyEditorAttribute(PropertyEditors editor)
		{
			Editor = editor;
		}

		public Type EditorType { get; }
		public PropertyEditors Editor { get; }
	}

	public class PropertyEditorBinder : DependencyObject
	{
		/// <summary>
		/// InputPropertyEditor reads this on load and uses it as its binding path.
		/// </summary>
		public static readonly DependencyProperty PropertyNameProperty =
			DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(PropertyEditorBinder));

		public static string GetPropertyName(DependencyObject obj)
		{
			return (string)obj.GetValue(PropertyNameProperty);
		}
		public static void SetPropertyName(DependencyObject obj, string name)
		{
			obj.SetValue(PropertyNameProperty, name);
		}
	}
}
