/*
 * Defines a stored record of metering data for one device: an asset code, a setpoint and an actual
 * value for each of nine numbered meters and for three sub-meters under meter ten, and two on/off
 * flags. Every value is registered as a static managed property and read or written through the
 * inherited GetProperty/SetProperty, so the record has no fields of its own. A config class ties
 * the record to the SEMU_MATERIAL_DATA table.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;

namespace CYVIVO.MES.SeMuMaterials
{
    /// <summary>
    /// 色母下料数据
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("色母下料数据")]
    public class SeMuMaterialData : DataEntity
    {


        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> AssectCodeProperty = P<SeMuMaterialData>.Register(e => e.AssectCode);
        /// <summary>
        /// This is the only identifying value in the record, and no check in this class requires it
        /// to be set.
        /// </summary>
        public string AssectCode
        {
            get
            {
                return GetProperty(AssectCodeProperty);
            }
            set
            {
                SetProperty(AssectCodeProperty, value);
            }
        }

        /// <summary>
        ///  1号计量设定值
        /// </summary>
        [Label("一号计量设定值")]
        public static readonly Property<string> Com1SettingProperty = P<SeMuMaterialData>.Register(e => e.Com1Setting);
        /// <summary>
        /// Setpoints are strings, so no range or number format is checked here: "12.5" and "abc"
        /// are both accepted, and whoever reads them must parse them.
        /// </summary>
        public string Com1Setting
        {
            get
            {
                return GetProperty(Com1SettingProperty);
            }
            set
            {
                SetProperty(Com1SettingProperty, value);
            }
        }
        /// <summary>
        ///  1号计量实际值
        /// </summary>
        [Label("一号计量实际值")]
        public static readonly Property<string> Com1ActualProperty = P<SeMuMaterialData>.Register(e => e.Com1Actual);
        /// <summary>
        /// This pairs with Com1Setting. Comparing the two as strings is textual, so "9.0" sorts
        /// after "10.0". Convert both to numbers first.
        /// </summary>
        public string Com1Actual
        {
            get
            {
                return GetProperty(Com1ActualProperty);
            }
            set
            {
                // Each setter passes the value straight to SetProperty with no trimming or
                // conversion, so the record keeps exactly the text the caller supplied.
                SetProperty(Com1ActualProperty, value);
            }
        }

        /// <summary>
        ///  2号计量设定值
        /// </summary>
        [Label("二号计量设定值")]
        public static readonly Property<string> Com2SettingProperty = P<SeMuMaterialData>.Register(e => e.Com2Setting);
        /// <summary>
        /// Meters one to nine follow the same Com&lt;n&gt;Setting / Com&lt;n&gt;Actual pattern.
        /// Adding a meter needs a new static Property registration plus a property whose getter and
        /// setter both use that same static key.
        /// </summary>
        public string Com2Setting
        {
            get
            {
                return GetProperty(Com2SettingProperty);
            }
            set
            {
                SetProperty(Com2SettingProperty, value);
            }
        }
        /// <summary>
        ///  2号计量实际值
        /// </summary>
        [Label("二号计量实际值")]
        public static readonly Property<string> Com2ActualProperty = P<SeMuMaterialData>.Register(e => e.Com2Actual);
        /// <summary>
        /// This uses Com2ActualProperty, not Com2SettingProperty. Swapping the keys in a getter or
        /// setter would silently read or write the other value of the pair.
        /// </summary>
        public string Com2Actual
        {
            get
            {
                return GetProperty(Com2ActualProperty);
            }
            set
            {
                SetProperty(Com2ActualProperty, value);
            }
        }

        /// <summary>
        ///  3号计量设定值
        /// </summary>
        [Label("三号计量设定值")]
        public static readonly Property<string> Com3SettingProperty = P<SeMuMaterialData>.Register(e => e.Com3Setting);
        public string Com3Setting
        {
            get
            {
                // Getters do no conversion or defaulting of their own, so an unset value reads as
                // whatever the inherited GetProperty returns for a string property.
                return GetProperty(Com3SettingProperty);
            }
            set
            {
                SetProperty(Com3SettingProperty, value);
            }
        }
        /// <summary>
        ///  3号计量实际值
        /// </summary>
        [Label("三号计量实际值")]
        public static readonly Property<string> Com3ActualProperty = P<SeMuMaterialData>.Register(e => e.Com3Actual);
        public string Com3Actual
        {
            get
            {
                return GetProperty(Com3ActualProperty);
            }
            set
            {
                SetProperty(Com3ActualProperty, value);
            }
        }

        /// <summary>
        ///  4号计量设定值
        /// </summary>
        /// 
        [Label("四号计量设定值")]
        public static readonly Property<string> Com4SettingProperty = P<SeMuMaterialData>.Register(e => e.Com4Setting);
        /// <summary>
        /// Setpoint and actual are separate properties on the same record, so a single record
        /// carries the setpoint and the reading for every meter together.
        /// </summary>
        public string Com4Setting
        {
            get
            {
                return GetProperty(Com4SettingProperty);
            }
            set
            {
                SetProperty(Com4SettingProperty, value);
            }
        }
        /// <summary>
        ///  4号计量实际值
        /// </summary>
        [Label("四号计量实际值")]
        public static readonly Property<string> Com4ActualProperty = P<SeMuMaterialData>.Register(e => e.Com4Actual);
        /// <summary>
        /// Like every actual value, this one is independent of its setpoint; nothing here keeps
        /// Com4Actual within or near Com4Setting.
        /// </summary>
        public string Com4Actual
        {
            get
            {
                return GetProperty(Com4ActualProperty);
            }
            set
            {
                SetProperty(Com4ActualProperty, value);
            }
        }

        /// <summary>
        ///  5号计量设定值
        /// </summary>
        [Label("五号计量设定值")]
        public static readonly Property<string> Com5SettingProperty = P<SeMuMaterialData>.Register(e => e.Com5Setting);
        public string Com5Setting
        {
            get
            {
                return GetProperty(Com5SettingProperty);
            }
            set
            {
                SetProperty(Com5SettingProperty, value);
            }
        }
        /// <summary>
        ///  5号计量实际值
        /// </summary>
        [Label("五号计量实际值")]
        public static readonly Property<string> Com5ActualProperty = P<SeMuMaterialData>.Register(e => e.Com5Actual);
        public string Com5Actual
        {
            get
            {
                return GetProperty(Com5ActualProperty);
            }
            set
            {
                SetProperty(Com5ActualProperty, value);
            }
        }

        /// <summary>
        ///  6号计量设定值
        /// </summary>
        [Label("六号计量设定值")]
        public static readonly Property<string> Com6SettingProperty = P<SeMuMaterialData>.Register(e => e.Com6Setting);
        /// <summary>
        /// Each meter has its own pair of named properties rather than an entry in a collection, so
        /// code that walks all meters must list the twelve pairs (nine single meters plus three
        /// sub-meters) explicitly.
        /// </summary>
        public string Com6Setting
        {
            get
            {
                return GetProperty(Com6SettingProperty);
            }
            set
            {
                SetProperty(Com6SettingProperty, value);
            }
        }
        /// <summary>
        ///  6号计量实际值
        /// </summary>
        [Label("六号计量实际值")]
        public static readonly Property<string> Com6ActualProperty = P<SeMuMaterialData>.Register(e => e.Com6Actual);
        /// <summary>
        /// A null and an empty string are distinct values here, and neither is normalised, so
        /// readers should treat both as missing.
        /// </summary>
        public string Com6Actual
        {
            get
            {
                return GetProperty(Com6ActualProperty);
            }
            set
            {
                SetProperty(Com6ActualProperty, value);
            }
        }

        /// <summary>
        ///  7号计量设定值
        /// </summary>
        [Label("七号计量设定值")]
        public static readonly Property<string> Com7SettingProperty = P<SeMuMaterialData>.Register(e => e.Com7Setting);
        public string Com7Setting
        {
            get
            {
                return GetProperty(Com7SettingProperty);
            }
            set
            {
                SetProperty(Com7SettingProperty, value);
            }
        }
        /// <summary>
        ///  7号计量实际值
        /// </summary>
        [Label("七号计量实际值")]
        public static readonly Property<string> Com7ActualProperty = P<SeMuMaterialData>.Register(e => e.Com7Actual);
        public string Com7Actual
        {
            get
            {
                return GetProperty(Com7ActualProperty);
            }
            set
            {
                SetProperty(Com7ActualProperty, value);
            }
        }

        /// <summary>
        ///  8号计量设定值
        /// </summary>
        [Label("八号计量设定值")]
        public static readonly Property<string> Com8SettingProperty = P<SeMuMaterialData>.Register(e => e.Com8Setting);
        public string Com8Setting
        {
            get
            {
                return GetProperty(Com8SettingProperty);
            }
            set
            {
                SetProperty(Com8SettingProperty, value);
            }
        }
        /// <summary>
        ///  8号计量实际值
        /// </summary>
        [Label("八号计量实际值")]
        public static readonly Property<string> Com8ActualProperty = P<SeMuMaterialData>.Register(e => e.Com8Actual);
        public string Com8Actual
        {
            get
            {
                return GetProperty(Com8ActualProperty);
            }
            set
            {
                SetProperty(Com8ActualProperty, value);
            }
        }

        /// <summary>
        ///  9号计量设定值
        /// </summary>
        [Label("九号计量设定值")]
        public static readonly Property<string> Com9SettingProperty = P<SeMuMaterialData>.Register(e => e.Com9Setting);
        /// <summary>
        /// Meter nine is the last single meter; after it the numbering moves to the three-part
        /// meter ten.
        /// </summary>
        public string Com9Setting
        {
            get
            {
                return GetProperty(Com9SettingProperty);
            }
            set
            {
                SetProperty(Com9SettingProperty, value);
            }
        }
        /// <summary>
        ///  9号计量实际值
        /// </summary>
        [Label("九号计量实际值")]
        public static readonly Property<string> Com9ActualProperty = P<SeMuMaterialData>.Register(e => e.Com9Actual);
        public string Com9Actual
        {
            get
            {
                return GetProperty(Com9ActualProperty);
            }
            set
            {
                SetProperty(Com9ActualProperty, value);
            }
        }

        /// <summary>
        ///  10号计量1设定值
        /// </summary>
        [Label("十号计量1设定值")]
        public static readonly Property<string> Com101SettingProperty = P<SeMuMaterialData>.Register(e => e.Com101Setting);
        /// <summary>
        /// Meter ten is split into three sub-meters, named Com10 followed by the sub-meter index 1
        /// to 3. Com101 therefore means meter ten, sub-meter one, not meter one hundred and one.
        /// </summary>
        public string Com101Setting
        {
            get
            {
                return GetProperty(Com101SettingProperty);
            }
            set
            {
                SetProperty(Com101SettingProperty, value);
            }
        }
        /// <summary>
        ///  10号计量1实际值
        /// </summary>
        [Label("十号计量1实际值")]
        public static readonly Property<string> Com101ActualProperty = P<SeMuMaterialData>.Register(e => e.Com101Actual);
        /// <summary>
        /// The pairing matches the single meters: Com101Actual goes with Com101Setting,
        /// Com102Actual with Com102Setting, and Com103Actual with Com103Setting.
        /// </summary>
        public string Com101Actual
        {
            get
            {
                return GetProperty(Com101ActualProperty);
            }
            set
            {
                SetProperty(Com101ActualProperty, value);
            }
        }

        /// <summary>
        ///  10号计量2设定值
        /// </summary>
        [Label("十号计量2设定值")]
        public static readonly Property<string> Com102SettingProperty = P<SeMuMaterialData>.Register(e => e.Com102Setting);
        /// <summary>
        /// This is sub-meter two of meter ten; its keys Com102SettingProperty and
        /// Com102ActualProperty follow the same Com10-plus-index scheme.
        /// </summary>
        public string Com102Setting
        {
            get
            {
                return GetProperty(Com102SettingProperty);
            }
            set
            {
                SetProperty(Com102SettingProperty, value);
            }
        }
        /// <summary>
        ///  10号计量2实际值
        /// </summary>
        [Label("十号计量2实际值")]
        public static readonly Property<string> Com102ActualProperty = P<SeMuMaterialData>.Register(e => e.Com102Actual);
        public string Com102Actual
        {
            get
            {
                return GetProperty(Com102ActualProperty);
            }
            set
            {
                SetProperty(Com102ActualProperty, value);
            }
        }

        /// <summary>
        ///  10号计量3设定值
        /// </summary>
        [Label("十号计量3设定值")]
        public static readonly Property<string> Com103SettingProperty = P<SeMuMaterialData>.Register(e => e.Com103Setting);
        public string Com103Setting
        {
            get
            {
                return GetProperty(Com103SettingProperty);
            }
            set
            {
                SetProperty(Com103SettingProperty, value);
            }
        }
        /// <summary>
        ///  10号计量3实际值
        /// </summary>
        [Label("十号计量3实际值")]
        public static readonly Property<string> Com103ActualProperty = P<SeMuMaterialData>.Register(e => e.Com103Actual);
        public string Com103Actual
        {
            get
            {
                return GetProperty(Com103ActualProperty);
            }
            set
            {
                SetProperty(Com103ActualProperty, value);
            }
        }


        /// <summary>
        ///  设置自动计量开始  true 自动计量开始
        /// </summary>
        [Label("自动计量开始")]
        public static readonly Property<bool> AutoStatusProperty = P<SeMuMaterialData>.Register(e => e.AutoStatus);
        /// <summary>
        /// Unlike the metering values, this flag is a non-nullable bool, so it cannot hold
        /// "unknown". Per its label, true means automatic metering has started.
        /// </summary>
        public bool AutoStatus
        {
            get { return GetProperty(AutoStatusProperty); }
            // Setting the flag only stores it; nothing in this class reacts to the change.
            set { SetProperty(AutoStatusProperty, value); }
        }

        /// <summary>
        ///  设置热混放料开关  ture开始放料
        /// </summary>
        [Label("热混放料开关")]
        public static readonly Property<bool> HotMixedStatusProperty = P<SeMuMaterialData>.Register(e => e.HotMixedStatus);
        /// <summary>
        /// This is also a non-nullable bool; per its label, true means hot-mix discharge is
        /// switched on.
        /// </summary>
        public bool HotMixedStatus
        {
            get { return GetProperty(HotMixedStatusProperty); }
            set { SetProperty(HotMixedStatusProperty, value); }
        }
    }
    /// <summary>
    /// 添加关系
    /// </summary>
    class SeMuMaterialDataConfig : EntityConfig<SeMuMaterialData>
    {
        protected override void ConfigMeta()
        {
            // The table name is given as a literal here, so renaming the class does not change
            // which table the record maps to. MapAllProperties is chained onto the MapTable result
            // on the same metadata.
            this.Meta.MapTable("SEMU_MATERIAL_DATA").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
