using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
    /// <summary>
    /// Defines a helper class that tracks changes made to a frontend and a component, and synchronizes changes between
    /// them. This is a base class for all frontend agents.
    /// </summary>
    public abstract class FrontendAgentBase : IGH_DocumentModifier
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="FrontendAgentBase"/>.
        /// </summary>
        /// <param name="frontend">
        /// The frontend window view-model whose properties to subscribe to, and set values on.
        /// </param>
        protected FrontendAgentBase( INotifyPropertyChanged frontend )
        {
            Frontend = frontend;
        }

        #endregion

        #region Properties

        private INotifyPropertyChanged _frontend;

        /// <summary>
        /// Defines the handler for any properties that are not <see langword="null"/> on this element.
        /// </summary>
        protected Dictionary<string, Func<object, bool>> FrontendChangeHandlers { get; set; }

        /// <summary>
        /// <para>Gets or sets the element that last became visible.</para>
        /// <para>This allows "tracked" elements to notify the agent which element is active, which in turn tells the agent whether
        /// or not to accept changes from the frontend.</para>
        /// </summary>
        internal protected INotifyPropertyChanged Frontend
        {
            get => _frontend;
            set {
                // OnFrontendSet always runs, even for the same value; unsubscribing before
                // subscribing keeps at most one handler attached.
                var @old = _frontend;
                _frontend = value;
                OnFrontendSet( @old, _frontend );
            }
        }

        /// <summary>
        /// The ObjectChanged handler is removed from the old component before the new one is
        /// stored, so an agent listens to at most one component.
        /// </summary>
        private GH_Component _component;

        /// <summary>
        /// Gets or sets the component this agent is linked to. Do not set the component from outside of the component it represents.
        /// </summary>
        public GH_Component Component
        {
            get => _component;
            set {
                if( _component is not null ) {
                    _component.ObjectChanged -= OnComponentStateChanged;
                }

                _component = value;

                if( _component is not null ) {
                    // Removing first keeps a single subscription when the same component is
                    // assigned again.
                    _component.ObjectChanged -= OnComponentStateChanged;
                    _component.ObjectChanged += OnComponentStateChanged;
                }

                OnComponentSet();
            }
        }

        /// <summary>
        /// The manager of gumballs for this agent. Nulled out by default.
        /// </summary>
        protected GumballManager GumballManager { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the frontend's properties have changed, and thus its state has expired.
        /// </summary>                          
        protected bool ExpiredFromFrontend { get; set; }

        /// <summary>
        /// Gets or sets whether the component itself has expired.
        /// </summary>
        protected bool ExpiredFromComponent { get; set; }

        /// <summary>
        /// Gets or sets whether a gumball has expired.
        /// </summary>
        protected bool ExpiredFromGumball { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// <para>Raises when: frontend (graph view) is closed, start-up (first load of component), restoring from undo, user deletes the
        /// component from the document (before removed), etc.</para>
        /// <para>This handler unsubscribes from the old frontend, and hooks into the new one.</para>
        /// </summary>
        protected virtual void OnFrontendSet( INotifyPropertyChanged oldFrontend,
                                           INotifyPropertyChanged frontend )
        {
            UnsubscribeFromFrontend( oldFrontend );
            SubscribeToFrontend( frontend );
        }

        /// <summary>
        /// <para>Raises when: frontend (graph view) is closed, active window screen is changed, etc.</para>
        /// <para>This handler unsubscribes from the frontend's events. Be sure to call the base method if overriding this one.</para>
        /// </summary>
        protected virtual void UnsubscribeFromFrontend( INotifyPropertyChanged frontend )
        {
            if( frontend is not null ) {
                frontend.PropertyChanged -= OnFrontendPropertyChanged;
            }
        }

        /// <summary>
        /// <para>Raises when: frontend (graph view) is opened, active window screen is changed, etc.</para>
        /// <para>This handler subscribes to the frontend's events. Be sure to call the base method if overriding this one.</para>
        /// </summary>
        protected virtual void SubscribeToFrontend( INotifyPropertyChanged frontend )
        {
            if( frontend is not null ) {
                frontend.PropertyChanged -= OnFrontendPropertyChanged;
                frontend.PropertyChanged += OnFrontendPropertyChanged;
            }
        }

        /// <summary>
        /// <para>Raises when: solution has completed <b>(COMMIT)</b>.</para>
        /// <para>This method is used to synchronize the state of the agent to the frontend. Be sure to call the base method
        /// if overriding this method.</para>
        /// </summary>
        public virtual void AfterWork( GH_Document document,
                                       GH_Component component )
        {
        }

        /// <summary>
        /// <para>Raises when: <see cref="Component"/> is set, because the frontend now represents a component.</para>
        /// </summary>
        protected virtual void OnComponentSet()
        {
        }

        /// <summary>
        /// <para>Raises when: <see cref="Component"/> changes state, because the agent needs to mimic that state
        /// visually in the Rhino viewport.</para>
        /// </summary>
        protected virtual void OnComponentStateChanged( IGH_DocumentObject sender,
                                                        GH_ObjectChangedEventArgs e )
        {
            if( e.Type == GH_ObjectEventType.Locked ) {
                // Locking clears both expiry flags; the handler stays attached so that it hears
                // the component being unlocked again.
                if( Component.Locked ) {
                    ExpiredFromFrontend = false;
                    ExpiredFromComponent = false;
                }
            }

            // Gumballs are shown only when the component is both visible and unlocked.
            GumballManager?.ToggleGumballs( !Component.Hidden && !Component.Locked );
        }

        /// <summary>
        /// <para>Expires the solution of the Grasshopper Document in which the <see cref="Component"/> is present. If the document is not
        /// currently processing a solution, then the component is expired and recomputed.</para>
        /// </summary>
        protected virtual void ExpireComponent()
        {
            GH_Document document = Component.OnPingDocument();

            if( document is null ) {
                return;
            }

            // Requesting a recompute while the document is mid-solution is skipped; the call does
            // nothing while SolutionState is Process.
            if( document.SolutionState != GH_ProcessStep.Process ) {
                Component.ExpireSolution( recompute: true );
            }
        }

        /// <summary>
        /// Defines default logic for when a component has been removed from a document.
        /// </summary>
        public virtual void OnRemovedFromDocument(
            GH_Document document,
            GH_Component component)
        {
            Component = null;
            // Frontend is dereferenced without a null check here, so this method expects a
            // frontend to be set; the Frontend setter below unsubscribes it again, which is
            // harmless.
            Frontend.PropertyChanged -= OnFrontendPropertyChanged;
            Frontend = null;

            if (GumballManager is not null)
            {
                GumballManager.ToggleGumballs(false);
                GumballManager.GumballMoved -= OnEditedGumball;
                GumballManager = null;
            }
        }

        /// <summary>
        /// <para>Raises when a <see cref="Frontend"/> property is changed. This method synchronizes changes
        /// from the frontend to the backend (the tied component).</para>
        /// </summary>
        protected virtual void OnFrontendPropertyChanged( object sender,
                                                          PropertyChangedEventArgs e )
        {
            // Frontend changes are ignored while the component side has marked itself expired.
            if( ExpiredFromComponent ) {
                return;
            }

            // Allow external handlers to handle changes
            if( FrontendChangeHandlers is not null && !string.IsNullOrEmpty( e.PropertyName ) ) {
                if( FrontendChangeHandlers.TryGetValue( e.PropertyName, out var handler ) ) {
                    // If the handler returns false, then treat this event as though no handler
                    // was found
                    if( handler( sender.GetType().GetProperty( e.PropertyName ).GetValue( sender ) ) ) {
                        ExpireFromFrontend();
                    }
                }
            }
            else {
                ExpireFromFrontend();
            }
        }

        /// <summary>
        /// Expires the frontend state to signal a solution request.
        /// </summary>
        protected virtual void ExpireFromFrontend()
        {
            ExpiredFromFrontend = true;
            ExpireComponent();
        }

        /// <summary>
        /// Raises when a gumball has been edited (typically moved).
        /// </summary>
        protected virtual void OnEditedGumball( object sender,
                                                GumballEditedEventArgs e )
        {
            ExpireFromGumball();
        }

        /// <summary>
        /// Expires the component solution to signal a solution request.
        /// </summary>
        protected virtual void ExpireFromGumball()
        {
            ExpiredFromGumball = true;
            ExpireComponent();
        }

        #endregion
    }
}
