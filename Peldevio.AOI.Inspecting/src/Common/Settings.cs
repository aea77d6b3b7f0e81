/*
 * Persists user preferences in the app's local settings container, each under the name of its
 * property. Every property reads the stored value with a fallback. When a write equals that
 * fallback, the key is removed instead of stored, so the container only ever holds non-default
 * values. The string settings fall back to an empty string, and the two alarm flags default to
 * true. The nested Item<T> packages the same read-with-default and remove-on-default pattern, and
 * the single-board flag uses it.
 */
using System;
using System.Collections.Generic;
using Windows.Storage;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// 应用程序设置类。此类可将值存储在本地或漫游应用程序数据中。
    /// </summary>
    static class Settings
    {
        /// <summary>
        /// Read on every access rather than cached, so each getter and setter works on the current
        /// container.
        /// </summary>
        static ApplicationDataContainer LocalSettings
        {
            get { return ApplicationData.Current.LocalSettings; }
        }

        /// <summary>
        /// 站别过滤。
        /// </summary>
        public static string StationFilter
        {
            get
            {
                var key = nameof(StationFilter);
                // A missing key or a non-string value both become null through the 'as' cast and
                // land in the empty-string fallback.
                var value = LocalSettings.Values[key] as string;
                if (string.IsNullOrWhiteSpace(value))
                {
                    return "";
                }
                return value;
            }

            set
            {
                var key = nameof(StationFilter);
                // Blank or whitespace-only input clears the setting, so reading it back yields ""
                // rather than the spaces.
                if (string.IsNullOrWhiteSpace(value))
                {
                    LocalSettings.Values.Remove(key);
                }
                else
                {
                    LocalSettings.Values[key] = value.Trim();
                }
            }
        }

        /// <summary>
        /// 自定义名称。
        /// </summary>
        public static string CustomizeTitle
        {
            get
            {
                var key = nameof(CustomizeTitle);
                var value = LocalSettings.Values[key] as string;
                if (string.IsNullOrWhiteSpace(value))
                {
                    return "";
                }
                return value;
            }

            set
            {
                var key = nameof(CustomizeTitle);
                if (string.IsNullOrWhiteSpace(value))
                {
                    LocalSettings.Values.Remove(key);
                }
                else
                {
                    // Trimmed and then passed through Truncate with a limit of 50 before storing.
                    var text = value.Trim().Truncate(50);

                    LocalSettings.Values[key] = text;
                }
            }
        }

        /// <summary>
        /// 启用提示闪烁动画。
        /// </summary>
        public static bool EnableBlinkAlarms
        {
            get
            {
                var key = nameof(EnableBlinkAlarms);
                var value = LocalSettings.Values[key];
                // A missing key or a non-bool value reads as true, so only an explicitly stored
                // false turns blinking off.
                return !(value is bool) || (bool)value;
            }

            set
            {
                var key = nameof(EnableBlinkAlarms);
                // True is the default, so it is represented by the absence of the key; only false
                // is ever written.
                if (value)
                {
                    LocalSettings.Values.Remove(key);
                }
                else
                {
                    LocalSettings.Values[key] = value;
                }
            }
        }

        /// <summary>
        /// 启用提示填充。
        /// </summary>
        public static bool EnableFillAlarms
        {
            get
            {
                var key = nameof(EnableFillAlarms);
                var value = LocalSettings.Values[key];
                // Same default-true rule as the blink flag: missing or non-bool means enabled.
                return !(value is bool) || (bool)value;
            }

            set
            {
                var key = nameof(EnableFillAlarms);
                if (value)
                {
                    LocalSettings.Values.Remove(key);
                }
                else
                {
                    LocalSettings.Values[key] = value;
                }
            }
        }

        /// <summary>
        /// 启用单板维修。
        /// </summary>
        public static bool EnableSingleBoardReparing
        {
            get { return __itemEnableSingleBoardReparing.Get(); }
            set { __itemEnableSingleBoardReparing.Set(value); }
        }

        /// <summary>
        /// Default false, so the key exists only while the flag is true.
        /// </summary>
        static Item<bool> __itemEnableSingleBoardReparing = new Item<bool>(nameof(EnableSingleBoardReparing), false);

        /// <summary>
        /// Binds a settings key to a default value of type T, so each setting needs just one
        /// declaration plus a forwarding property.
        /// </summary>
        class Item<T>
        {
            public string Name { get; private set; }
            public T DefaultValue { get; private set; }

            public Item(string name, T defaultValue)
            {
                Name = name;
                DefaultValue = defaultValue;
            }

            public T Get()
            {
                var value = LocalSettings.Values[Name];
                // A missing key yields null, which fails the type test, so both absent and wrongly
                // typed values return DefaultValue.
                if (value is T)
                {
                    return (T)value;
                }
                else
                {
                    return DefaultValue;
                }
            }

            public void Set(T value)
            {
                // Uses static object.Equals, so null values and value types compare without
                // throwing; a match removes the key rather than storing the default.
                if (Equals(value, DefaultValue))
                {
                    LocalSettings.Values.Remove(Name);
                }
                else
                {
                    LocalSettings.Values[Name] = value;
                }
            }
        }
    }
}
