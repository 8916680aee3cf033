using RENDALOR.Catalogs;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Communications;
using Unity.Resolution;
using System;
using System.Collections.Generic;
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Diagnosis;
using RENDALOR.Procedures;
using RENDALOR.Control.Subsystems.Signals;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Tasks;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Control.Subsystems.Messaging;

namespace RENDALOR.Control
{
    /// <summary>
    /// WHAT: Defines a generic controller object.
    /// </summary>
    public interface IController : IIdentifiable, ICataloguable, IAlertEmitter, INotifyStateChanged, IDisposable
    {
        #region Properties

        /// <summary>
        /// WHAT: The queued collection of objects controlled by this controller.
        /// </summary>
        List<IControllableObject> Controlled { get; }

        /// <summary>
        /// WHAT: The system managing the available subsystems of the controller.
        /// </summary>
        SubsystemManager SubsystemManager { get; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// WHAT: Registers additional controlled objects (mechanisms, petri-nets(?)) for a controller.
        /// HOW: Controlled objects can be finalized in the subsequent runs, thus a similar (parametric) finalize controlled objects is required. Finalization is a method available on all types of objects that get invoked after all the controlled objects are attached to the controller.
        /// </summary>
        void AddControlledObject(IControllableObject controlled);

        /// <summary>
        /// WHAT: Unregisters a controlled object from the controller.
        /// </summary>
        void RemoveControlledObject(IControllableObject controlled);

        /// <summary>
        /// WHAT: Adds a board and maps the communication graph for further use by the controller subsystems.
        /// </summary>
        Bus AddBoard(Board board, Identifier identity, CommunicationGraph graph);

        /// <summary>
        /// WHAT: The subsystem managing the motion of the controller.
        /// </summary>
        IExecutingSubsystem Executor { get; }
        #endregion //Methods
    }
}
