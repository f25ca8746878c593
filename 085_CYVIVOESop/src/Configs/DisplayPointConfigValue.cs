/*
 * Stores playback settings for display points: the interval between items, a retry count, and a
 * shortcut. The shortcut is built from a set of modifier keys and one key, using the enums
 * declared with the display types.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ESop.Displays;
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Configs
{
    /// <summary>
    /// 显示点播放配置值
    /// </summary>
    [RootEntity]
    [Label("显示点播放配置")]
    [Serializable]
    public class DisplayPointConfigValue : ConfigValue
    {
        /// <summary>
        /// The unit is seconds, per the label. As an int, the value is 0 if never set.
        /// </summary>
        [Label("播放间隔(秒)")]
        public static readonly Property<int> IntervalProperty = P<DisplayPointConfigValue>.Register(e => e.Interval);
        public int Interval { get => GetProperty(IntervalProperty); set => SetProperty(IntervalProperty, value); }

        /// <summary>
        /// A plain int, 0 when unset.
        /// </summary>
        [Label("重试次数")]
        public static readonly Property<int> ReTryCountProperty = P<DisplayPointConfigValue>.Register(e => e.ReTryCount);
        public int ReTryCount { get => GetProperty(ReTryCountProperty); set => SetProperty(ReTryCountProperty, value); }

        /// <summary>
        /// The modifier values are 1, 2, 4 and 8, so a stored value such as 3 stands for Alt plus
        /// Control.
        /// </summary>
        [Label("修饰键")]
        public static readonly Property<ModifierKeys> ModifierKeysProperty = P<DisplayPointConfigValue>.Register(e => e.ModifierKeys);
        public ModifierKeys ModifierKeys { get => GetProperty(ModifierKeysProperty); set => SetProperty(ModifierKeysProperty, value); }

        /// <summary>
        /// Forms one shortcut together with ModifierKeys. Key.None, which is 0, is the default.
        /// </summary>
        [Label("键")]
        public static readonly Property<Key> KeyProperty = P<DisplayPointConfigValue>.Register(e => e.Key);
        public Key Key { get => GetProperty(KeyProperty); set => SetProperty(KeyProperty, value); }
    }
}
