/*
 * Defines a fixed set of string constants, one per view, so that code elsewhere can refer to each
 * view by a compile-time key instead of repeating a literal.
 */
namespace RENDALOR.UI.Composition
{
    /// <summary>
    /// The class is static and every member is a const, so each value is copied into any assembly
    /// that uses it at compile time; changing a value means recompiling those assemblies too.
    /// </summary>
    public static class View
    {
        /// <summary>
        /// nameof yields the identifier's own text, so this value is "EmptyDebugging", and renaming
        /// the constant with a refactoring tool changes its value as well.
        /// </summary>
        public const string EmptyDebugging = nameof(EmptyDebugging);
        public const string PropertiesDebugging = nameof(PropertiesDebugging);
        public const string TabsDebugging = nameof(TabsDebugging);
        public const string FunctionBrowser = nameof(FunctionBrowser);
        /// <summary>
        /// Unlike its neighbours, this value is a written literal, so the key is this exact text
        /// and renaming the constant leaves it unchanged.
        /// </summary>
        public const string EventLogger = "EnventLogger";
        public const string Fonts = nameof(Fonts);
        public const string SerializedSessionManager = nameof(SerializedSessionManager);
        public const string LicenseCheckout = nameof(LicenseCheckout);
        public const string LicenseExpirationStatus = nameof(LicenseExpirationStatus);
        public const string ClientSettingsEditor = nameof(ClientSettingsEditor);
        public const string SessionSettingsEditor = nameof(SessionSettingsEditor);
        public const string DisplayTroubleshooter = nameof(DisplayTroubleshooter);
        public const string About = nameof(About);
        /// <summary>
        /// The catalog constants run from here to MechanismCatalog, one per catalog kind.
        /// </summary>
        public const string CellCatalog = nameof(CellCatalog);
        public const string ControllerCatalog = nameof(ControllerCatalog);
        public const string PartCatalog = nameof(PartCatalog);
        public const string ProcedureCatalog = nameof(ProcedureCatalog);
        public const string SensorCatalog = nameof(SensorCatalog);
        public const string MechanismCatalog = nameof(MechanismCatalog);
        /// <summary>
        /// The configurable constants follow the same kinds as the catalogs above, plus the generic
        /// catalog item and the collection and controller configurators.
        /// </summary>
        public const string ConfigurableCatalogItem = nameof(ConfigurableCatalogItem);
        public const string CollectionConfigurator = nameof(CollectionConfigurator);
        public const string ConfigurableCell = nameof(ConfigurableCell);
        public const string ConfigurableController = nameof(ConfigurableController);
        public const string ConfigurablePart = nameof(ConfigurablePart);
        public const string ConfigurableProcedure = nameof(ConfigurableProcedure);
        public const string ConfigurableSensor = nameof(ConfigurableSensor);
        public const string ConfigurableMechanism = nameof(ConfigurableMechanism);
        public const string ControllerConfigurator = nameof(ControllerConfigurator);
        public const string CatalogItemEditor = nameof(CatalogItemEditor);
        public const string RepositoryCollectionEditor = nameof(RepositoryCollectionEditor);
        /// <summary>
        /// These constants cover the grid, dashboard, timeline and plot channel selector.
        /// </summary>
        public const string ExecutedProcedureGrid = nameof(ExecutedProcedureGrid);
        public const string SimulationDashboard = nameof(SimulationDashboard);
        public const string Timeline = nameof(Timeline);
        public const string PlotChannelSelector = nameof(PlotChannelSelector);
        /// <summary>
        /// The editors from here down each target one kind of value: object, collection,
        /// dictionary, procedure, position, rotation, frame or selection.
        /// </summary>
        public const string ItemEditor = nameof(ItemEditor);
        public const string ObjectEditor = nameof(ObjectEditor);
        public const string CollectionEditor = nameof(CollectionEditor);
        public const string DictionaryEditor = nameof(DictionaryEditor);
        public const string ProcedureEditor = nameof(ProcedureEditor);
        public const string PositionEditor = nameof(PositionEditor);
        public const string RotationEditor = nameof(RotationEditor);
        public const string FrameEditor = nameof(FrameEditor);
        public const string SelectionEditor = nameof(SelectionEditor);
        public const string Wizard = nameof(Wizard);
        public const string PresetManager = nameof(PresetManager);
    }
}
