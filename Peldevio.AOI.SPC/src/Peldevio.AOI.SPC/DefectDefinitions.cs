/*
 * Loads defect codes and their per-culture names from XML. The format is a root <defects> element
 * whose <defect> children hold a <default> code element plus one element per culture name. Parsing
 * builds an immutable multi-language dictionary from code to name, an ordered list of codes this
 * machine can report, and a reverse map from name to code. Get turns a code into text for the
 * current UI culture. The static helpers compare codes with OK and NG, ignoring case.
 */
using Windows.Data.Xml.Dom;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;

namespace Peldevio.AOI
{
   /// <summary>
   /// 缺陷代码定义
   /// </summary>
   public sealed class DefectDefinitions
   {
      /// <summary>
      /// 用于表示未检出缺陷
      /// </summary>
      public const string OK = "OK";
      /// <summary>
      /// 用于表示已检出缺陷
      /// </summary>
      public const string NG = "NG";

      /// <summary>
      /// 缺陷代码到名称的多语言字典
      /// </summary>
      public MultiLangDictionary<string, string> Dictionary { get; private set; }
      /// <summary>
      /// 缺陷名称到代码的映射
      /// </summary>
      public ImmutableDictionary<string, string> RevertDictionary { get; private set; }

      /// <summary>
      /// 缺陷代码列表（用于本检查机检出）
      /// </summary>
      public ImmutableList<string> Defects { get; private set; }

      /// <summary>
      /// 本定义的来源
      /// </summary>
      public string Source { get; private set; }

      private DefectDefinitions(
         MultiLangDictionary<string, string> dict,
         ImmutableList<string> defects,
         string source)
      {
         this.Source = source;
         this.Dictionary = dict;
         this.Defects = defects;
         // Inverts every (culture text, code) pair and drops duplicates. When the same text
         // belongs to several codes, the ordinally smallest code wins. For example, "Short" given
         // for both S2 and S1 maps to "S1".
         this.RevertDictionary = Dictionary.Items
            .SelectMany(pair => pair.Value.Dictionary
               .Select(pair2 => new KeyValuePair<string, string>(pair2.Value, pair.Key)))
            .Distinct()
            .GroupBy(pair => pair.Key)
            .ToImmutableDictionary(g => g.Key, g => g.Select(pair => pair.Value).Min(System.StringComparer.Ordinal));
      }

      public string Get(string key)
      {
         // Null in gives null out. Otherwise the code is looked up for the current UI culture,
         // falling back through parent cultures to the <default> text. The code itself is returned
         // when nothing is found or the text is blank.
         if (key == null)
            return null;
         var result = Dictionary.GetValueOrDefault(System.Globalization.CultureInfo.CurrentUICulture, key);
         return string.IsNullOrWhiteSpace(result) ? key : result;
      }

      public static DefectDefinitions GetDefault()
      {
         var info = typeof(DefectDefinitions).GetTypeInfo();
         // Reads the embedded resource named "Peldevio.AOI.DefectDefinitions.xml".
         return Load(info.Assembly.GetResourceStream("DefectDefinitions.xml"));
      }

      public static DefectDefinitions Load(System.IO.Stream stream)
      {
         using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8))
            return Load(reader.ReadToEnd());
      }

      public static bool EqualsOK(string defect)
      {
         // Ordinal and case-insensitive, so "ok" and "Ok" both match. A null defect does not
         // match.
         return string.Compare(defect, OK, System.StringComparison.OrdinalIgnoreCase) == 0;
      }

      public static bool EqualsNG(string defect)
      {
         return string.Compare(defect, NG, System.StringComparison.OrdinalIgnoreCase) == 0;
      }

      public static bool EqualsOKorNG(string defect)
      {
         return DefectDefinitions.EqualsOK(defect) || DefectDefinitions.EqualsNG(defect);
      }

      public static DefectDefinitions Load(string text)
      {
         var doc = new XmlDocument();
         doc.LoadXml(text);
         var defectsNode = doc.SelectSingleNode("/defects");
         var dict = MultiLangDictionary<string, string>.Empty;

         // 缺陷列表。排除OK，也排除代码为空的defect。
         var defects = new System.Collections.Generic.Dictionary<string, int>();

         foreach (var node in defectsNode.SelectNodes("defect"))
         {
            var e = (XmlElement)node;
            var nodeDefault = e.SelectSingleNode("default");
            // A <defect> without a <default> element, or with a blank one, is skipped entirely,
            // including all of its translations.
            if (nodeDefault == null)
               continue;
            var code = nodeDefault.InnerText.Trim();
            if (string.IsNullOrWhiteSpace(code))
               continue;
            // Every child element is stored, including <default> itself, which is keyed under the
            // invariant culture.
            foreach (var node2 in e.SelectNodes("*"))
            {
               var e2 = (XmlElement)node2;
               var description = e2.InnerText.Trim();
               try
               {
                  var languageName = e2.NodeName.Trim();
                  System.Globalization.CultureInfo culture;
                  if (languageName == "default")
                     culture = System.Globalization.CultureInfo.InvariantCulture;
                  else
                     culture = new System.Globalization.CultureInfo(languageName);
                  dict = dict.SetItem(culture, code, description);
                  // Each code is recorded once, with its position of first appearance as the
                  // value. OK stays in the dictionary but not in Defects, while NG is not
                  // excluded.
                  if (!defects.ContainsKey(code) && !DefectDefinitions.EqualsOK(code))
                     defects.Add(code, defects.Count);
               }
               catch (System.Globalization.CultureNotFoundException) { }
            }
         }

         // Sorting by the recorded position restores the order the codes had in the XML.
         var defectsList = defects.OrderBy(pair => pair.Value).Select(pair => pair.Key).ToImmutableList();

         // The raw XML text is kept as Source.
         return new DefectDefinitions(dict, defectsList, text);
      }
   }
}
