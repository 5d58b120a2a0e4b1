/*
 * Resolves a XAML key of the form "Set.Name" to a localized string. The part before the first dot
 * picks a resource set under CyneVel.Properties in this assembly, and the rest names the string.
 * An empty key, a missing set or a missing name yields the fixed marker.
 */
using System;
using System.Resources;
using System.Windows.Markup;

namespace CyneVel
{
    [MarkupExtensionReturnType(typeof(string))]
    public class TranslateExtension : MarkupExtension
    {
        private const string NotFoundError = "#StringNotFound#";
        private string _key;

        public TranslateExtension(string key)
        {
            this._key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(_key))
                return NotFoundError;

            // With at most two parts, later dots stay in the name: "Strings.Menu.Open" gives
            // "Strings" and "Menu.Open".
            var keyParts = _key.Split(new[] { '.' }, 2);
            var MyResourceManager = new ResourceManager("CyneVel.Properties." + keyParts[0], System.Reflection.Assembly.GetExecutingAssembly());
            // A key without a dot makes keyParts[1] throw, which lands in the catch and returns
            // NotFoundError.
            try
            {
                // A missing resource set makes GetString throw, so the catch covers that case too.
                return MyResourceManager.GetString(keyParts[1]) ?? NotFoundError;
            }
            catch
            {
                return NotFoundError;
            }
        }

    }






}
