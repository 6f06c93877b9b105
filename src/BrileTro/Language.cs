using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BrileTro
{
    public static class Language
    {
        /// <summary>
        /// Built once, on first use. For example, Spanish gives BrileTro.lang_es. A language
        /// without its own resource makes lookups throw.
        /// </summary>
        public static ResourceManager rm = new ResourceManager("BrileTro.lang_" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, Assembly.GetExecutingAssembly());
    }
}
