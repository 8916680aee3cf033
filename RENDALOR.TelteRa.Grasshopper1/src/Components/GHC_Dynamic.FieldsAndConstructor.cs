/*
 * Holds the state of a dynamic Grasshopper component built from a function suite: the chosen
 * template and overload, the catalog item and its clones, per-index converter caches, debounce
 * settings, and the keys and flags used while deserializing. The constructor describes the
 * component from the suite and then passes the suite and optional function identity to
 * CreateComponent, which the rest of the partial class relies on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Grasshopper.Kernel;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Reflection;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
        private RENDALOR_ParameterSet _parameters;
        private FunctionSet _template;
        private bool _templateJustChanged;
        /// <summary>
        /// Index of the selected overload, kept alongside the overload object in the next field.
        /// </summary>
        private int _overloadIndex;
        private Function _overload;
        private ParameterSignature _catalogItemParameter;
        private CatalogItem _catalogObject;
        private string _catalogMessage;
        private ICataloguable _catalogItemInstance;
        internal bool _wasJustInitializedViaInitCode;
        private static readonly MethodInfo CastMethod;
        private static readonly Type _dataTreeType;
        private static readonly Type _listType;
        private static readonly Type _defaultNativeWrapperType;
        private static readonly Type _defaultWrapperType;
        private readonly Type _customRendererType = typeof(IGH_Render);
        private readonly Type _documentModifierType = typeof(IGH_DocumentModifier);
        private readonly Type _contextMenuModifierType = typeof(IGH_ContextMenuModifier);
        internal bool _isDebounced;
        private static readonly Type _identifiableType;
        /// <summary>
        /// The keys below are fixed strings, so renaming a value changes the key used for stored
        /// data.
        /// </summary>
        private const string OverloadSerializationKey = "state";
        private const string TemplateSerializationKey = "template";
        private const string NicknameSerializationKey = "nickName";
        private const string CatalogItemSerializationKey = "catalogItem";
        private const string CatalogItemTagsSerializationKey = "tags";
        private const string ChildWindowViewModelSerializationKey = "childWindowViewModel";
        internal bool _isDeserializing;
        private VM_Base _deserializedViewModel;
        internal bool _isDeserializationFinalizationRequired;

        private Guid _id = new Guid("{A67E9AE6-882F-4BD3-B521-4F947EAAE5EE}");

        /// <summary>
        /// Starts at -1, an index no parameter can have, since parameter indices begin at 0.
        /// </summary>
        private int _workEnablingInputIndex = -1;

        protected internal Dictionary<int, ICataloguable> CatalogItemClones { get; set; } = new Dictionary<int, ICataloguable>();

        /// <summary>
        /// ConcurrentDictionary lets several threads read and add converters by parameter index
        /// without an outside lock.
        /// </summary>
        private readonly ConcurrentDictionary<int, RENDALOR.Runtime.Converters.IConverter>
            _recommendedInputConverters = new ConcurrentDictionary<int, RENDALOR.Runtime.Converters.IConverter>();

        private readonly ConcurrentDictionary<int, RENDALOR.Runtime.Converters.IConverter>
            _recommendedOutputConverters = new ConcurrentDictionary<int, RENDALOR.Runtime.Converters.IConverter>();

        private DebounceDispatcher _debounceDispatcher = new DebounceDispatcher();

        /// <summary>
        /// A 200 ms delay is passed to the debounce dispatcher.
        /// </summary>
        private TimeSpan _debounceDelay = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// The arguments to the base constructor run before the body, so a null suite throws a
        /// NullReferenceException at suite.Name.
        /// </summary>
        public GHC_Dynamic(FunctionSuite suite, Guid? activeFunctionIdentity = null) : base(false,
            new GH_InstanceDescription(suite.Name, suite.CondensedName, suite.Description, Resources.Toolbar.ToolbarName_Main,
                GrasshopperContentManager.ParentCategories[suite].Name), GrasshopperContentManager.Exposure[suite], UIClient.Resources.RetrieveIcon(suite), false)
        {
            // Runs only after the base component exists; activeFunctionIdentity stays null when
            // the caller leaves it out.
            CreateComponent(suite, false, activeFunctionIdentity);
        }
    }
}
