/*
 * Immutable text that varies by culture. MultiLangItem maps culture names to values, with ""
 * standing for the invariant culture or for null. Lookups walk up the culture's parents until they
 * reach "". MultiLangDictionary keeps one such item per key. Every setter returns a new object and
 * leaves the original unchanged, so a shared Empty instance can be the starting point.
 */
using System.Collections.Immutable;
using System.Globalization;

namespace Peldevio
{
   /// <summary>
   /// 表示同一个意思，使用不同的文字描述，取决于当前文化（Culture）。
   /// </summary>
   public sealed class MultiLangItem<T>
   {
      /// <summary>
      /// 每种文化的文字描述
      /// </summary>
      public ImmutableDictionary<string, T> Dictionary { get; private set; }

      MultiLangItem(ImmutableDictionary<string, T> dictionary) { this.Dictionary = dictionary; }

      public bool TryGetValue(CultureInfo culture, out T value)
      {
         // Walks the parent chain, so a "zh-CN" request tries "zh-CN", then "zh", then ""
         // (invariant) before failing. Stopping at "" ends the recursion.
         var key = culture == null ? "" : culture.Name;
         if (this.Dictionary.TryGetValue(key, out value))
            return true;
         if (key == "")
            return false;
         return TryGetValue(culture.Parent, out value);
      }

      public T GetValueOrDefault(CultureInfo culture, T defaultValue = default(T))
      {
         T v;
         if (TryGetValue(culture, out v))
            return v;
         return defaultValue;
      }

      public MultiLangItem<T> Set(CultureInfo culture, T value)
      {
         // A null culture is stored under "", the same key the invariant culture uses.
         var key = culture == null ? "" : culture.Name;
         var newDictionary = this.Dictionary.SetItem(key, value);
         return new MultiLangItem<T>(newDictionary);
      }

      /// <summary>
      /// 空集合
      /// </summary>
      public static readonly MultiLangItem<T> Empty = new MultiLangItem<T>(ImmutableDictionary<string, T>.Empty);
   }

   /// <summary>
   /// 不可变的多语言字典，每个键对应一个多语言条目。
   /// </summary>
   public sealed class MultiLangDictionary<TKey, TValue>
   {
      /// <summary>
      /// 所有内容
      /// </summary>
      public ImmutableDictionary<TKey, MultiLangItem<TValue>> Items { get; private set; }

      MultiLangDictionary(ImmutableDictionary<TKey, MultiLangItem<TValue>> items)
      {
         this.Items = items;
      }

      /// <summary>
      /// 在指定文化的语言环境中设置文本
      /// </summary>
      public MultiLangDictionary<TKey, TValue> SetItem(CultureInfo culture, TKey key, TValue value)
      {
         // A key seen for the first time starts from the empty item, so the new culture becomes
         // its only entry.
         var item = Items.GetValueOrDefault(key, MultiLangItem<TValue>.Empty)
            .Set(culture, value);
         return new MultiLangDictionary<TKey, TValue>(Items.SetItem(key, item));
      }

      /// <summary>
      /// 尝试获取在指定文化的语言环境中对应的文本
      /// </summary>
      public bool TryGetValue(CultureInfo culture, TKey key, out TValue value)
      {
         MultiLangItem<TValue> item;
         // An unknown key sets the value to default and returns false without trying any culture.
         if (Items.TryGetValue(key, out item))
            return item.TryGetValue(culture, out value);
         value = default(TValue);
         return false;
      }

      /// <summary>
      /// 获取在指定文化的语言环境中对应的文本。如果不存在，返回默认值。
      /// </summary>
      public TValue GetValueOrDefault(CultureInfo culture, TKey key,
         TValue defaultValue = default(TValue))
      {
         TValue v;
         if (this.TryGetValue(culture, key, out v))
            return v;
         return defaultValue;
      }

      public static readonly MultiLangDictionary<TKey, TValue> Empty =
         new MultiLangDictionary<TKey, TValue>(ImmutableDictionary<TKey, MultiLangItem<TValue>>.Empty);
   }
}
