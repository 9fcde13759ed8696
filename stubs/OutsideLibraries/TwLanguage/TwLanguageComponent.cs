// Stand-in for the TwLanguage library: the translation component of a form; it keeps the English
// texts the designer set, so it only holds its settings.
using System.ComponentModel;

namespace TwLanguage
{
    public enum RegistryLanguageProductId
    {
        TSScan
    }

    public class TwLanguageComponent : Component
    {
        public TwLanguageComponent(IContainer container)
        {
            container.Add(this);
        }

        public RegistryLanguageProductId RegistryId { get; set; }

        public string[] TranslationStringsTypes { get; set; }
    }
}
