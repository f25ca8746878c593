/*
 * A serializable view model for one tree node: an icon, a name, the entity it wraps, a receiver
 * type and two nullable field ids. Each value is stored through a registered Property, so reads
 * and writes go through the framework's GetProperty and SetProperty.
 */
using System;
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Alert
{
	[Serializable]
	[RootEntity]
	public class EmployeeTreeInfo : ViewModel
	{

		public static readonly Property<string> IconProperty = P<EmployeeTreeInfo>.Register(e => e.Icon);
		public string Icon
		{
			get { return GetProperty(IconProperty); }
			set { SetProperty(IconProperty, value); }
		}


		public static readonly Property<string> NameProperty = P<EmployeeTreeInfo>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		/// <summary>
		/// Data is typed as the base Entity, so a node can hold any entity type.
		/// </summary>
		public static readonly Property<Entity> DataProperty = P<EmployeeTreeInfo>.Register(e => e.Data);
		public Entity Data
		{
			get { return GetProperty(DataProperty); }
			set { SetProperty(DataProperty, value); }
		}


		public static readonly Property<ReceiverType> ReceiverTypeProperty = P<EmployeeTreeInfo>.Register(e => e.ReceiverType);
		public ReceiverType ReceiverType
		{
			get { return GetProperty(ReceiverTypeProperty); }
			set { SetProperty(ReceiverTypeProperty, value); }
		}

		/// <summary>
		/// Both field ids are nullable ints, so a node may have no current id or no parent id.
		/// </summary>
		public static readonly Property<int?> CurrentFieldIdProperty = P<EmployeeTreeInfo>.Register(e => e.CurrentFieldId);
		public int? CurrentFieldId
		{
			get { return GetProperty(CurrentFieldIdProperty); }
			set { SetProperty(CurrentFieldIdProperty, value); }
		}

		public static readonly Property<int?> ParentFieldIdProperty = P<EmployeeTreeInfo>.Register(e => e.ParentFieldId);
		public int? ParentFieldId
		{
			get { return GetProperty(ParentFieldIdProperty); }
			set { SetProperty(ParentFieldIdProperty, value); }
		}
	}
}
