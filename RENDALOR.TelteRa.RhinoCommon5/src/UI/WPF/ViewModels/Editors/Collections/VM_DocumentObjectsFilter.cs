/*
 * Declares a view model deriving from VM_CollectionEditor that adds nothing beyond an empty
 * parameterless constructor.
 */
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Collections;

public class VM_DocumentObjectsFilter :
    VM_CollectionEditor
{
    #region Builders

    public VM_DocumentObjectsFilter()
    {
    }

    #endregion
}
