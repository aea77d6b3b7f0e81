/*
 * Looks up localized text from the app's default resource loader, optionally by building a
 * slash-separated path from a key and property names.
 */
using System.Linq;
using System.Text;
using Windows.ApplicationModel.Resources;

namespace Peldevio.AOI.Inspecting
{
    static class Strings
    {
        static readonly ResourceLoader _res = new ResourceLoader();

        public static string GetString(string key)
        {
            return _res.GetString(key);
        }

        /// <summary>
        /// Builds the lookup path by appending each property after a "/". For example, ("Title",
        /// "Text") becomes "Title/Text", and with no properties the key is used alone.
        /// </summary>
        public static string GetPropertyString(string key, params string[] properties)
        {
            var sb = new StringBuilder();
            sb.Append(key);

            properties.ForEach(x =>
            {
                sb.Append("/");
                sb.Append(x);
            });

            return GetString(sb.ToString());
        }
    }
}
