/*
 * Restores a dynamic component from a saved Grasshopper file and builds its right-click menu. Read
 * takes the saved overload id (or the nickname when there is none), the catalog type, item id and
 * tags, and an optional compressed view model. It resolves the catalog item synchronously from the
 * client's catalogs, then recreates the saved overload before the base class reads the inputs, and
 * finally renames and adjusts the parameters. A flag records that the deserialized view model must
 * still be swapped into a persistent child window through FinalizeDeserialization. The context
 * menu adds entries from cached context-menu modifiers, then a template tree when there are at
 * least two templates.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RENDALOR;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Reflection;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using RENDALOR.UI.ViewModels;
using Newtonsoft.Json;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
        // Methods
        
        #region Serialization/Deserialization

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // Raised while the saved values are applied. It is lowered before the parameters
                // are rebuilt, and again in finally, so a thrown exception cannot leave it set.
                _isDeserializing = true;
                
                // Retrieve values from serialization
                Guid overloadId = Guid.Empty;
                
                // The nickname is read only when no overload id was saved. When an id exists,
                // NickName is left as it is.
                if (!reader.TryGetGuid(OverloadSerializationKey, ref overloadId))
                {
                    string nickname = "";
                    
                    if (reader.TryGetString(NicknameSerializationKey, ref nickname) && !string.IsNullOrEmpty(nickname))
                    {
                        NickName = nickname;
                    }
                }
                
                string catalogInfoString = "";

                // The stored value is the catalog type name, a comma, then the item id. For
                // example "Mechanism,abc" gives the type Mechanism and the id "abc".
                if (reader.TryGetString(CatalogItemSerializationKey, ref catalogInfoString) &&
                    !string.IsNullOrEmpty(catalogInfoString))
                {
                    string[]                   catalogInfoComponents = catalogInfoString.Split(',');
                    GHCA_Catalog.CatalogType   catalogItemType       = GHCA_Catalog.CatalogType.Part;
                    GHCA_Catalog               catalog               = null;
                    string                     tagsString            = "";
                    
                    // If the name does not parse, TryParse overwrites catalogItemType with the
                    // enum's zero value rather than keeping Part. The catalog attributes then stay
                    // null, so the tags and the selection below are skipped.
                    if (Enum.TryParse(catalogInfoComponents[0], out catalogItemType))
                    {
                        catalog = Attributes as GHCA_Catalog;
                    }
                    
                    if (reader.TryGetString(CatalogItemTagsSerializationKey, ref tagsString) &&
                        !string.IsNullOrEmpty(tagsString))
                    {
                        // Empty entries are dropped, so "a,,b" selects the two tags "a" and "b",
                        // each through SelectTag with false. Nothing happens if the attributes are
                        // not a GHCA_Catalog or have no Catalog.
                        string[] tags = tagsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        int      i    = 0;

                        while (i < tags.Length)
                        {
                            string tag = tags[i];
                            catalog?.Catalog?.SelectTag(tag, false);
                            i++;
                        }
                    }

                    // The saved id (after the type) is looked up in the client's catalog of that type.
                    var catalogs = RENDALOR.Runtime.Client.Instance.Catalogs;
                    // With no comma in the stored value, a null id is passed to the lookup.
                    string catalogItemId = catalogInfoComponents.Length > 1 ? catalogInfoComponents[1] : null;
                    System.Threading.Tasks.Task<CatalogItem> GetProcedureCatalogItem() => catalogs.Procedures.FindAsync(catalogItemId);
                    System.Threading.Tasks.Task<CatalogItem> GetMechanismCatalogItem() => catalogs.Mechanisms.FindAsync(catalogItemId);
                    System.Threading.Tasks.Task<CatalogItem> GetControllerCatalogItem() => catalogs.Controllers.FindAsync(catalogItemId);
                    System.Threading.Tasks.Task<CatalogItem> GetPartCatalogItem() => catalogs.Parts.FindAsync(catalogItemId);

                    // Each local function is handed to RunSync, which blocks until the catalog
                    // lookup finishes. Any type other than Procedure, Mechanism or Controller is
                    // looked up among the parts.
                    switch (catalogItemType)
                    {
                        case GHCA_Catalog.CatalogType.Procedure:
                            CatalogItem = AsyncHelpers.RunSync(GetProcedureCatalogItem);
                            break;
                        case GHCA_Catalog.CatalogType.Mechanism:
                            CatalogItem = AsyncHelpers.RunSync(GetMechanismCatalogItem);
                            break;
                        case GHCA_Catalog.CatalogType.Controller:
                            CatalogItem = AsyncHelpers.RunSync(GetControllerCatalogItem);
                            break;
                        default:
                            CatalogItem = AsyncHelpers.RunSync(GetPartCatalogItem);
                            break;
                    }
                    
                    // The found item is pushed into the catalog selection. The instance is then
                    // read back, so CatalogItemInstance matches what the catalog actually
                    // selected.
                    if (catalog != null)
                    {
                        catalog.Catalog?.SetSelection(CatalogItem, CatalogItemInstance, true);
                        CatalogItemInstance = catalog.Catalog?.SelectedInstance;
                    }
                }

                if (reader.ItemExists(ChildWindowViewModelSerializationKey))
                {
                    // The view model is stored as compressed JSON. It must deserialize to a
                    // VM_Base, or the cast throws and the general handler below reports it.
                    byte[] viewModelBytes = reader.GetByteArray(ChildWindowViewModelSerializationKey);

                    if (viewModelBytes != null)
                    {
                        _deserializedViewModel = 
                            (VM_Base)RENDALOR.Helpers.SerializationHelpers.DeserializeCompressedJson<object>(viewModelBytes);
                        

                        // A configurable view model overrides the CatalogItem and
                        // CatalogItemInstance resolved above with its own catalog selection. It
                        // also gets DelegateInstanceCreation set.
                        if (_deserializedViewModel is VM_ConfigurableCatalogItem configurableVM)
                        {
                            configurableVM.DelegateInstanceCreation = true;
                            CatalogItem                             = configurableVM.Catalog?.Selected?.CatalogItem;
                            CatalogItemInstance                     = configurableVM.Catalog?.SelectedInstance;
                        }

                    }
                }

                // Finalization is queued only when a view model was read and the attributes are a
                // child window that keeps its view model.
                if (_deserializedViewModel != null &&
                    Attributes is IGHA_ChildWindow childWindow &&
                    childWindow.IsViewModelPersistent)
                {
                    _isDeserializationFinalizationRequired = true;
                }

                _isDeserializing = false;
                
                // Returns false without reading inputs when no parameters exist. _isDeserializing
                // is already false at this point.
                if (Parameters == null) return false;

                Parameters.Sync();

                FunctionSuite state;

                // The saved overload is created first, so the saved inputs are read into its parameters.
                if (GrasshopperContentManager.ParentSuites.TryGetValue(overloadId, out state))
                {
                    // If the id is not among the parent suites, no overload is created and
                    // base.Read reads into the parameters that were just synced.
                    CreateComponent(state, true, overloadId);
                }

                bool success = base.Read(reader);

                if (success)
                {
                    // Runs only after a successful base read. On failure, the base result is
                    // returned with the names and layout untouched.
                    RenameParameters();
                    Parameters.Adjust(this);
                }

                return success;

            }
            // Catch Deserialization errors
            #region Catch Serialization Errors
            
            catch (JsonSerializationException ex)
            {
                // When the exception names a type and an assembly, the notification says which
                // assembly to install. Otherwise the raw message is shown.
                if (RENDALOR.Helpers.SerializationHelpers.TryParse(ex, out string typeName, out string assemblyName))
                {   
                    string message =
                        $"The type {typeName} cannot be deserialized.\nPlease ensure {assemblyName} is installed.";
                    NotifyDeserializationException(message, "A component failed to load properly");
                }
                else
                {
                    NotifyDeserializationException(ex.Message, "A component failed to load properly");
                }
            }
            catch (Exception ex)
            {
                // Walks the whole inner-exception chain. An outer "A" wrapping an inner "B" is
                // reported as "A\n B".
                string message      = ex.Message;
                Exception innerEx   = ex.InnerException;

                while (innerEx != null)
                {
                    message += "\n " + innerEx.Message;
                    innerEx = innerEx.InnerException;
                }
                
                NotifyDeserializationException(message);
            }
            
            #endregion
            
            finally
            {
                _isDeserializing = false;
            }

            // Reached only after a caught exception, so loading the rest of the document goes on
            // with this component reported but marked as read.
            return true;
        }

        private void FinalizeDeserialization()
        {
            // The flag is cleared before the swap, so a pending finalization is consumed once even
            // if TrySwapViewModel does not take the view model.
            _isDeserializationFinalizationRequired = false;
            
            // Attempt to give the visible CWVM the most recently deserialized state 
            if (Attributes is IGHA_ChildWindow childWindow)
            {
                childWindow.TrySwapViewModel(_deserializedViewModel, true);
            }

        }

        protected override void NotifyDeserializationException(string message, string title = "A component failed to load properly")
        {
            // Puts a newline first, then the title and the component's signature name, condensed
            // name and id, then "=> " and the message.
            GrasshopperClient.Notify("\n" + title + ": " +
            $"{Parameters.Signature.Name} ({Parameters.Signature.CondensedName}) {Parameters.Signature.Id}\n=> {message}");
        }

        #endregion
        
        #region Context Menu
        
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);

            if (ModifiesContextMenu)
            {
                // Modifiers receive the current session's document, which must be a
                // GrasshopperSession or the cast throws.
                GH_Document grasshopperDocument = ((GrasshopperSession)RENDALOR.Runtime.Session.Current).Document;

                bool hasAppendedFirst = false;
                
                // Only caches that are dictionaries keyed by ParameterSignature are searched. The
                // first modifier found in any of them gets AppendToContextMenu, and every later
                // one gets AppendToContextMenuIteration.
                foreach (var cache in CachedObjects.Values.OfType<Dictionary<ParameterSignature, object>>())
                {
                    foreach (var modifier in cache.Values.OfType<IGH_ContextMenuModifier>())
                    {
                        if (hasAppendedFirst)
                        {
                            modifier.AppendToContextMenuIteration(grasshopperDocument, this, menu);
                        }
                        else
                        {
                            hasAppendedFirst = true;
                            modifier.AppendToContextMenu(grasshopperDocument, this, menu);
                        }
                    }
                }
            }
            
            // Template entries are added whether or not modifiers ran.
            CreateTemplateMenus(menu);
                    
            
        }

        private void CreateTemplateMenus(ToolStripDropDown menu)
        {
            #region Templates

            // With fewer than two templates there is nothing to choose, so no separator or entries
            // are added.
            if (Templates.Count >= 2)
            {
                Menu_AppendSeparator(menu);
                
                // Two passes are used: all items are built first, keyed by template Id, then
                // nested. This lets a child appear before its parent, but each ParentIdentity must
                // be the Id of a template in Templates.
                var templateMenuItems = new Dictionary<Guid, ToolStripMenuItem>(Templates.Count);

                foreach (var template in Templates)
                {
                    var hasFunctions = template.HasAnyFunctions;
                    var functions    = template.Children.Values.OfType<Function>().ToList();

                    // Only templates with functions get a click handler. The others serve purely
                    // as holders for nested entries.
                    var templateMenuItem = new ToolStripMenuItem(template.Name,
                        (Image)UIClient.Resources.RetrieveIcon(template),
                        hasFunctions ? (sender, args) =>
                        {
                            SelectTemplate(template, menu);
                            menu.Close();
                        }: (EventHandler)null)
                    {
                        // Checked marks the current template by a case-insensitive name match.
                        // Visible hides a template whose functions are all obsolete or whose
                        // children contain no Function; for example, two obsolete functions hide
                        // the entry.
                        Enabled = true,
                        Checked =
                            string.Equals(Template?.Name, template.Name, StringComparison.InvariantCultureIgnoreCase),
                        Name = template.Name,
                        ToolTipText = template.Description,
                        Visible = !hasFunctions || functions.Count > 0 &&
                                  !functions.All(o => o.IsObsolete)
                    };

                    templateMenuItems[template.Id] = templateMenuItem;
                }

                foreach (var template in Templates)
                {
                    var templateMenuItem = templateMenuItems[template.Id];

                    var parentIdentity = template.ParentIdentity;

                    // Templates without a parent go directly into the menu. The others go under
                    // their parent's entry.
                    if (parentIdentity.HasValue) templateMenuItems[parentIdentity.Value].DropDownItems.Add(templateMenuItem);
                    else menu.Items.Add(templateMenuItem);
                }
            }
            #endregion
        }

        private void SelectTemplate(FunctionSet template, ToolStripDropDown menu)
        {
            // The template is switched with a null second argument, and the menu is closed. The
            // click handler then also calls Close.
            ChangeTemplate(template, null);
            menu.Close();
        }

        #endregion
        
    }
}
