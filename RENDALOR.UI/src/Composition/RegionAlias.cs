/*
 * Region name constants; each value equals its own identifier, so Content holds "Content" and
 * Editor holds "Editor".
 */
namespace RENDALOR.UI.Composition
{
    public static class RegionAlias
    {
        public const string Content = nameof(Content);

        public const string Editor = nameof(Editor);

        public const string Configurator = nameof(Configurator);

        public const string ConfigurableItemView = nameof(ConfigurableItemView);

        public const string WizardContent = nameof(WizardContent);
    }
}
