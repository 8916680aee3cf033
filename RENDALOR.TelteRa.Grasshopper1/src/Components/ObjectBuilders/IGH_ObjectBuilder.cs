/*
 * Component contract for a builder that is also an element itself. It holds a wrapped Grasshopper
 * document and a list of child elements, and reports the type it builds. It can be opened for
 * editing, with an edited document, recompute and analysis, and a callback when the editor closes.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    public interface IGH_ObjectBuilder : IGH_Component, IObjectBuilderElement
    {
        #region Properties
        Type BuiltType { get; }

        GH_Document WrappedDocument { get; }

        List<IObjectBuilderElement> Elements {get;}

        /// <summary>
        /// Settable so callers can mark updates that come from a child window.
        /// </summary>
        bool IsUpdatingFromChildWindow { get; set; }

        bool IsBeingEdited { get; }

        GH_Document EditedDocument { get; }
        #endregion
        #region Methods
        void Edit();

        void Recompute();

        void AnalyzeDocument();

        void OnEditorClosed();
        #endregion
    }
}
