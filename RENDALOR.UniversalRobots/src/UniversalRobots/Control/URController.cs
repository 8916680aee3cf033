using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Communications;
using RENDALOR.Communications.Protocols;
using RENDALOR.Control;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using RENDALOR.Units.Mass;
using Helpers = RENDALOR.UniversalRobots.Helpers;

namespace RENDALOR.UniversalRobots.Control
{
    /// <summary>
    /// A universal robot controller
    /// </summary>
    [DataContract]
    abstract public class URController : RobotController
    {
        #region constructors factory
        /// <summary>
        /// This identifier is not used in the code shown.
        /// </summary>
        private const String URControllerFactorySet = "{F7DB3B99-4EFB-4A3F-8D3B-811EC2B05EBA}";
        /// <summary>
        /// A universal robot controller factory.
        /// </summary>
        /// <param name="instance">An <see cref="URController"/>.</param>
        /// <param name="model">The controller mode.</param>
        /// <param name="alias">An alias.</param>
        /// <param name="body">The physical presence of the controller.</param>
        /// <param name="mass">The mass of the controller.</param>
        /// <param name="frame">A matrix frame.</param>
        /// <param name="robot">Additional objects attached to this controller.</param>
        /// <param name="procedure">A procedure to run on initialisation.</param>
        /// <param name="controller">A complete <see cref="URController"/>.</param>
        /// <remarks>The <paramref name="instance"/> reference must be passed to the concrete factory.</remarks>
        public static void Create(
            [Hidden][Cached(true)]ref Controller instance,
            [Default(null)]String alias,
            URControllerModel model,  //can be CB3 or CB5.
            MatrixFrame frame,
            [Default(null)]List<Mesh> body,
            [Default(null)]Mass mass,
            [Default(null)]List<IControllableObject> robot,
            [Default(null)]List<Procedure> procedure,
            [Rendered]out Controller controller)
        {
            // A null instance means a first call, so a concrete controller is built from the
            // model. The alias may be null, in which case the CB3 or CB5 default name applies.
            if (instance == null)
            {
                //Create new instance
                if (model == URControllerModel.CB3)
                    instance = new CB3(new Identifier(alias));
                else if (model == URControllerModel.CB5)
                    instance = new CB5(new Identifier(alias));
            }
            else
            {
                // An empty or null alias leaves the existing alias unchanged.
                if (!String.IsNullOrEmpty(alias)) 
                    ((Identified)instance).Identity.Alias = alias;
                // The body is rebuilt only when meshes are given; with null or empty meshes the
                // current body stays.
                if (body != null && body.Any())
                {
                    //Reconstruct part
                    Part tmpPart = null;
                    // A temporary Part is created only to build a body from the meshes and mass;
                    // only its Body is kept.
                    Part.Create(
                        ref tmpPart,
                        alias: alias,
                        frame: frame,
                        body: body,
                        mass: mass,
                        out Part bodyPart
                    );
                    instance.Body = bodyPart.Body;
                }
            }

            // Both the new and the existing instance are placed, so the frame, robots and
            // procedures are applied on every call.
            Controller.Place(ref instance, alias, frame, robot, procedure, null, out controller);
        }

        /// <summary>
        /// An enumeration of available UR controllers.
        /// </summary>
        public enum URControllerModel
        {
            /// <summary>
            /// A UR CB3 controller.
            /// </summary>
            CB3,
            /// <summary>
            /// A UR CB5 controller.
            /// </summary>
            CB5
        }

        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="URController"/> class.
        /// </summary>
        /// <param name="identity">A <see cref="Identifier"/>.</param>
        /// <param name="protocols">An <see cref="IEnumerable{T}"/> of <see cref="Protocol"/>.</param>
        protected URController(Identifier identity, IEnumerable<Protocol> protocols = null) : base(identity ?? new Identifier("UR Controller"), protocols)
        {
            // Every UR controller, CB3 or CB5, gets the Electrical protocol in addition to any
            // passed in.
            Protocols.Add(Electrical.Instance);
        }

        /// <summary>
        /// Initialises the class from cloning.
        /// </summary>
        /// <param name="clonee">The original object to be cloned.</param>
        protected URController(URController clonee) : base(clonee)
        { }
        #endregion
    }
}
