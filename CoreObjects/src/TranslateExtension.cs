/*
 * XAML markup extension that resolves a "ResourceFile.Key" string from CoreObjects.Properties
 * resources in the executing assembly, returning a marker string when the key is empty, has no
 * dot, or the lookup fails.
 */
using System;
using System.Text;
using System.Windows.Markup;
using System.Resources;
using CoreObjects.Properties;

namespace CoreObjects
{
    [MarkupExtensionReturnType(typeof(String))]
    public class TranslateExtension : MarkupExtension
    {
        String _key;
        public TranslateExtension(String key)
        {
            _key = key;
        }
        const String NotFoundError = "#StringNotFound#";
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            if (String.IsNullOrEmpty(_key)) return NotFoundError;
            // Splits at the first dot only, e.g. "TwoDControlResources.row" gives the resource
            // file and the key "row"; a key with no dot fails inside the try below.
            String[] keyParts = _key.Split(new[] { '.' }, 2);
            var _resMgr = new ResourceManager(@"CoreObjects.Properties." + keyParts[0], System.Reflection.Assembly.GetExecutingAssembly());
            try { return _resMgr.GetString(keyParts[1]) ?? NotFoundError; }
            catch { return NotFoundError; }
        }
    }
}
