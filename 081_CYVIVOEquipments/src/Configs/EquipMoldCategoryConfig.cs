/*
 * Declares a module setting attached to EquipAccount whose value holds an equipment category and a
 * mold category, each as a display name plus a string of ids. EquipMoldCategoryConfig supplies one
 * shared default value with nothing set. EquipMoldCategoryConfigValue.Display turns the stored
 * value into one localized summary line.
 */
namespace CYVIVO.Equipments.Configs
{
    using CYVIVO.Common.Configs;
    using CYVIVO.Domain;
    using CYVIVO.Equipments.EquipAccounts;
    using CYVIVO.ObjectModel;
    using System;
    using System.ComponentModel;

    [DisplayName("维护设备/模具类别")]
    [Description("用于配置设备/模具类别")]
    [ConfigForEntity(typeof(EquipAccount))]
    public class EquipMoldCategoryConfig : ModuleConfig<EquipMoldCategoryConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every call, created once per config object with all four
        /// properties unset.
        /// </summary>
        public override EquipMoldCategoryConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        private readonly EquipMoldCategoryConfigValue defaultValue = new EquipMoldCategoryConfigValue();
    }

    [Serializable]
    [RootEntity()]
    public class EquipMoldCategoryConfigValue : ConfigValue
    {	
		[Label("设备名称")]
        public static readonly Property<string> EquipNameProperty = P<EquipMoldCategoryConfigValue>.Register(e => e.EquipName);

        public string EquipName
        {
            get { return this.GetProperty(EquipNameProperty); }
            set { this.SetProperty(EquipNameProperty, value); }
        }
		
		[Label("模具名称")]
        public static readonly Property<string> MoldNameProperty = P<EquipMoldCategoryConfigValue>.Register(e => e.MoldName);

        public string MoldName
        {
            get { return this.GetProperty(MoldNameProperty); }
            set { this.SetProperty(MoldNameProperty, value); }
        }
		
		[Label("设备类别集合")]
        public static readonly Property<string> EquipIdsProperty = P<EquipMoldCategoryConfigValue>.Register(e => e.EquipIds);

        /// <summary>
        /// Held as one plain string; Display only tests whether it is null or empty and never
        /// splits it.
        /// </summary>
        public string EquipIds
        {
            get { return this.GetProperty(EquipIdsProperty); }
            set { this.SetProperty(EquipIdsProperty, value); }
        }
		
		[Label("模具类别集合")]
        public static readonly Property<string> MoldIdsProperty = P<EquipMoldCategoryConfigValue>.Register(e => e.MoldIds);

        public string MoldIds
        {
            get { return this.GetProperty(MoldIdsProperty); }
            set { this.SetProperty(MoldIdsProperty, value); }
        }
		
		/// <summary>
		/// The ids decide which branch runs, but the names are what get shown. For example,
		/// EquipIds "a" with EquipName "X" and empty MoldIds gives "设备类别分类:X;,模具类别分类:NIL;".
		/// </summary>
		public override string Display()
        {
			//设备类别可能为空
			string _equipText;
			if (StringExtension.IsNullOrEmpty(EquipIds))
			{
				_equipText = $"设备类别分类:NIL;";
			}
			else
			{
				_equipText = $"设备类别分类:{this.EquipName};";
			}
			
			//模具类别可能为空
			string _moldText;
			if (StringExtension.IsNullOrEmpty(MoldIds))
			{
				_moldText = $",模具类别分类:NIL;";
			}
			else
			{
				_moldText = $"模具类别分类:{this.MoldName};";
			}
            // The joined text is passed to L10N only after both parts are built, so the dynamic
            // names go through localization as part of one string.
            return $"{_equipText}{_moldText}".L10N();
        }
    }
}
