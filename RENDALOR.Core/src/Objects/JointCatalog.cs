using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Torque;
using Newtonsoft.Json;
using System;
using System.Linq;
using Category = RENDALOR.Reflection.Attributes.FunctionCategoryAttribute;
using CachedAttribute = RENDALOR.Reflection.Attributes.CachedAttribute;
using DefaultAttribute = RENDALOR.Reflection.Attributes.DefaultAttribute;
using FunctionAttribute = RENDALOR.Reflection.Attributes.FunctionAttribute;
using FunctionSetAttribute = RENDALOR.Reflection.Attributes.FunctionSetAttribute;
using FunctionSuiteAttribute = RENDALOR.Reflection.Attributes.FunctionSuiteAttribute;
using FunctionSubcategoryAttribute = RENDALOR.Reflection.Attributes.FunctionSubcategoryAttribute;
using HiddenAttribute = RENDALOR.Reflection.Attributes.HiddenAttribute;
using RenderedAttribute = RENDALOR.Reflection.Attributes.RenderedAttribute;
using BrokenAttribute = RENDALOR.Reflection.Attributes.BrokenAttribute;
using SubcategoryAttribute = RENDALOR.Reflection.Attributes.FunctionSubcategoryAttribute;
using AlertTopics = RENDALOR.Resources.AlertTopics;
using AlertLevel = RENDALOR.Alerts.AlertLevel;

namespace RENDALOR.Objects
{
    partial class Joint
    {
        #region CreateRevolute

        #region Definitions

        private const string RevoluteJointSet = "7d415d47-5462-486b-bd95-2ff2e88031da";

        #endregion Definitions

        /// <summary>
        /// Creates a revolute (rotary, pin, hinge) joint.
        /// </summary>
        /// <param name="minPosition">The lower limit.</param>
        /// <param name="maxPosition">The upper limit.</param>
        /// <param name="maxSpeed">The maximum speed.</param>
        /// <param name="maxTorque">The maximum torque.</param>
        /// <param name="maxAcceleration">The maximum acceleration.</param>
        /// <returns></returns>
        [Category("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        [FunctionAttribute("{992BB28D-2828-4564-A167-6D019EA936E6}", "Revolute Joint", "Revolute" + nameof(Joint), "", 0, "", false, null)]
        [FunctionSuiteAttribute("{95170D8A-703C-46E1-AC7F-3007B6727493}", "Create Joint / Connection", "Joint/Connection", "Creates a joint or connection between two parts.", 3, nameof(Joint))]
        [FunctionSetAttribute(RevoluteJointSet, "Revolute Joint", "Revolute Joint", "Creates a revolute (rotary, pin, hinge) joint.", order: 0)]
        [FunctionSubcategoryAttribute("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3")]
        public static void CreateRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Default(null)] AngularSpeed maxSpeed, [Default(null)] AngularAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // Forwards to the full overload with no virtual driver: driver, virtual limits and
            // inverted-orientation flag are null, null, null and false.
            CreateRevolute(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, null, null, null, false, out joint);
        }

        /// <summary>
        /// Full revolute builder. Order matters: InitializeConstruction may disconnect the previous
        /// edge of a cached instance before the new joint is added, and it throws before anything
        /// is built if the target already has an active parent joint.
        /// </summary>
        public static void CreateRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Default(null)] AngularSpeed maxSpeed, [Default(null)] AngularAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Default(null)] Angle virtualMinPosition,                       // dito.
            [Default(null)] Angle virtualMaxPosition,                       // dito.
            [Default(false)] bool driverWithInvertedOrientation,            // dito.
            [Rendered] out Joint/*!*/ joint
        )
        {
            // isPassive is false here, so the check for an existing active parent joint on the
            // target runs.
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Revolute, false, out var onSource, out var onTarget, out var identity);

            #region Revolute Joint Defaults (prepared in the settings file)

            // May be null when no joint settings are available; the null-conditional chains below
            // then leave speed and acceleration null.
            var defaults = DefaultSettings.Get<JointSettings>();

            #region Speed

            // An explicit max speed becomes a symmetric range centred on zero with current value
            // 0, e.g. maxSpeed 2 rad/s gives a range of -2..2 rad/s. Without one, a clone of the
            // settings default is used, so the joint never shares the settings instance.
            AngularSpeed newVelocity = maxSpeed == null ? defaults?.RevoluteJointSpeed?.Clone() : new AngularSpeed((rad_s)0d, (rad_s)(-maxSpeed.ToDouble()), (rad_s)maxSpeed);
            var speed = newVelocity;

            #endregion Speed

            #region Acceleration

            // Same rule as speed: maxAcceleration 5 rad/s² gives a range of -5..5 rad/s² with
            // current value 0; otherwise a cloned default.
            AngularAcceleration newAcceleration = maxAcceleration == null ? defaults?.RevoluteJointAcceleration?.Clone() : new AngularAcceleration((rad_s2)0d, (rad_s2)(-maxAcceleration.ToDouble()), (rad_s2)maxAcceleration);
            var acceleration = newAcceleration;

            #endregion Acceleration

            #endregion Revolute Joint Defaults (prepared in the settings file)

            // The virtual position always starts at 0 rad between the virtual limits. The
            // constructor assigns Position, which actuates the joint immediately, and it replaces
            // a speed or acceleration whose range has zero length with the defaults.
            joint = new Joint(identity, JointType.Revolute, from, onSource, to, onTarget, new Angle((rad)position, (rad)minPosition, (rad)maxPosition), speed, acceleration, maxTorque, driver, new Angle((rad)0d, (rad)virtualMinPosition, (rad)virtualMaxPosition), driverWithInvertedOrientation);

            // The joint is registered as an edge from source to target; a recreated joint keeps
            // the old identity because InitializeConstruction reused it.
            Session.Current.ObjectGraph.AddEdge(joint);
            // Writing the result back to the cached instance lets the next re-creation find and
            // replace this edge instead of adding a second one.
            instance = joint;
        }

        [FunctionSetAttribute(RevoluteJointSet)]
        [FunctionAttribute("{33E1039F-8D46-4D2F-83CB-5720CC983BD3}", "Revolute Joint", "Revolute" + nameof(Joint), "", 0, "", false, null)]
        [Obsolete]  // July 2014: Removed 'Mapping'.
        public static void CreateRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Default(null)] AngularSpeed maxSpeed, [Default(null)] AngularAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Broken("The 'Mapping' input has moved to 'Assemble Mechanism'."), Default(-1)] int mapping,
            [Rendered] out Joint/*!*/ joint
            
        )
        {
            // Legacy entry point kept for existing definitions; mapping is passed on to the
            // overload that still accepts it.
            CreateRevolute(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, null, null, null, false, mapping, out joint);
        }

        /// <summary>
        /// Legacy overload that accepts mapping but does not use it; it forwards everything else to
        /// the full builder.
        /// </summary>
        public static void CreateRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Default(null)] AngularSpeed maxSpeed, [Default(null)] AngularAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Default(null)] Angle virtualMinPosition,                       // dito.
            [Default(null)] Angle virtualMaxPosition,                       // dito.
            [Default(false)] bool driverWithInvertedOrientation,            // dito.
            [Broken("The 'Mapping' input has moved to 'Assemble Mechanism'."), Default(-1)] int mapping,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // mapping is dropped here; only the remaining arguments reach the builder.
            CreateRevolute(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, driver, virtualMinPosition, virtualMaxPosition, driverWithInvertedOrientation, out joint);
        }

        #endregion CreateRevolute

        #region CreatePassiveRevolute

        #region Definitions

        /// <summary>
        /// Set id that the passive variant uses to declare itself an alternative to
        /// RevoluteJointSet.
        /// </summary>
        private const string RevolutePassiveJointSet = "7d0994ea-715f-4158-ab7e-7d609ddf98e3";

        #endregion Definitions

        /// <summary>
        /// Creates a passive revolute (rotary, pin, hinge) joint without actuation or further limits.
        /// </summary>
        /// <param name="from">Joint source.</param>
        /// <param name="to">Joint target.</param>
        /// <param name="frame">Local coordinate system at joint position.</param>
        /// <param name="position">Joint default angle.</param>
        /// <returns>A revolute joint without actuation.</returns>
        [FunctionSetAttribute(RevolutePassiveJointSet, "Passive Revolute Joint", "PassiveRevolute" + nameof(Joint), "Creates a passive revolute (rotary, pin, hinge) joint.", order: 2, parentId: RevoluteJointSet)]
        [FunctionAttribute("{8AA868FF-3BE2-436C-BBF9-0F2A1EA2D3C7}", "Passive Revolute Joint", "PassiveRevolute", "", 0, "", false, null)]
        public static void CreatePassiveRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Passive Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // isPassive is true, so the active-parent check is skipped; a target may have any
            // number of passive parent joints.
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Revolute, true, out var onSource, out var onTarget, out var identity);
            // The passive constructor sets IsPassive and always uses the cloned default speed and
            // acceleration; no torque is stored.
            joint = new Joint(identity, JointType.Revolute, from, onSource, to, onTarget, new Angle((rad)position, (rad)minPosition, (rad)maxPosition), null, null, false);

            // Registered like an active joint; the passive flag only affects the active-parent
            // check and cloning.
            Session.Current.ObjectGraph.AddEdge(joint);
            // Keeps the cached instance so that a later re-creation reuses its identity and edge.
            instance = joint;
        }

        [FunctionSetAttribute(RevolutePassiveJointSet)]
        [FunctionAttribute("{AA36F88E-1143-4B75-970C-79DEA90EDF56}", "Passive Revolute Joint", "PassiveRevolute", "", 1, "", false, null)]
        public static void CreatePassiveRevolute
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Passive Revolute Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Angle position, Angle minPosition, Angle maxPosition,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Rendered] out Joint/*!*/ joint
        )
        {
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Revolute, true, out var onSource, out var onTarget, out var identity);
            // Same as the variant above but with a driver; the virtual position stays null, so
            // GetProperties reports NaN virtual limits.
            joint = new Joint(identity, JointType.Revolute, from, onSource, to, onTarget, new Angle((rad)position, (rad)minPosition, (rad)maxPosition), driver);

            Session.Current.ObjectGraph.AddEdge(joint);
            instance = joint;
        }

        #endregion CreatePassiveRevolute

        #region CreatePrismatic

        #region Definitions

        /// <summary>
        /// Set id that the passive prismatic set references as its alternative.
        /// </summary>
        private const string PrismaticJointSet = "7a1b9153-0da6-4d7f-86ae-e02168ccda43";

        #endregion Definitions

        /// <summary>
        /// Creates a prismatic (linear) joint.
        /// </summary>
        /// <param name="from">Joint source.</param>
        /// <param name="to">Joint target.</param>
        /// <param name="frame">Local coordinate system at joint position.</param>
        /// <param name="position">Joint default distance.</param>
        /// <param name="minPosition">The lower limit.</param>
        /// <param name="maxPosition">The upper limit.</param>
        /// <param name="maxSpeed">The maximum speed.</param>
        /// <param name="maxAcceleration">The maximum acceleration.</param>
        /// <param name="maxTorque">The maximum torque.</param>
        /// <returns></returns>
        [FunctionSetAttribute(PrismaticJointSet, "Prismatic Joint", "Prismatic Joint", "Creates a prismatic (linear) joint.", 1)]
        [FunctionAttribute("{649022AF-17FC-4457-8834-787356D6FFDC}", "Prismatic Joint", "Prismatic Joint", "", 0, "", false, null)]
        [FunctionSuiteAttribute("{95170D8A-703C-46E1-AC7F-3007B6727493}")]
        public static void CreatePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Default(null)] LinearSpeed maxSpeed, [Default(null)] LinearAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // Forwards with no virtual driver: null driver and limits, and no inverted
            // orientation.
            CreatePrismatic(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, null, null, null, false, out joint);
        }

        /// <summary>
        /// Linear counterpart of the revolute builder. Positions are in metres and speeds in m/s,
        /// and the same order of disconnect, check, construct and add applies.
        /// </summary>
        public static void CreatePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Default(null)] LinearSpeed maxSpeed, [Default(null)] LinearAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Default(null)] Length virtualMinPosition,                      // dito.
            [Default(null)] Length virtualMaxPosition,                      // dito.
            [Default(false)] bool driverWithInvertedOrientation,            // dito.
            [Rendered] out Joint/*!*/ joint
        )
        {
            // Throws if the target part already has an active parent joint.
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Prismatic, false, out var onSource, out var onTarget, out var identity);

            #region Prismatic Joint Defaults (prepared in the settings file)

            // May be null; the defaults below then stay null.
            var defaults = DefaultSettings.Get<JointSettings>();

            #region Speed

            // A given max speed becomes a symmetric range, e.g. 0.5 m/s gives -0.5..0.5 m/s. The
            // default here has no ?. before Clone, so a null PrismaticJointSpeed in existing
            // settings would throw, unlike the revolute path.
            LinearSpeed newVelocity = maxSpeed == null ? defaults?.PrismaticJointSpeed.Clone() : new LinearSpeed((m_s)0d, (m_s)(-maxSpeed.ToDouble()), (m_s)maxSpeed);
            var speed = newVelocity;

            #endregion Speed

            #region Acceleration

            // A given max acceleration becomes a symmetric range around 0 m/s²; otherwise a cloned
            // default is used.
            LinearAcceleration newAcceleration = maxAcceleration == null ? defaults?.PrismaticJointAcceleration?.Clone() : new LinearAcceleration((m_s2)0d, (m_s2)(-maxAcceleration.ToDouble()), (m_s2)maxAcceleration);
            var acceleration = newAcceleration;

            #endregion Acceleration

            #endregion Prismatic Joint Defaults (prepared in the settings file)

            // The virtual length starts at 0 m within the virtual limits. The constructor actuates
            // the joint at the given position.
            joint = new Joint(identity, JointType.Prismatic, from, onSource, to, onTarget, new Length((m)position, (m)minPosition, (m)maxPosition), speed, acceleration, maxTorque, driver, new Length((m)0d, (m)virtualMinPosition, (m)virtualMaxPosition), driverWithInvertedOrientation);

            // Adds the edge; an earlier edge of the same instance was removed in
            // InitializeConstruction.
            Session.Current.ObjectGraph.AddEdge(joint);
            instance = joint;
        }

        [FunctionSetAttribute(PrismaticJointSet)]
        [FunctionSuiteAttribute("{95170D8A-703C-46E1-AC7F-3007B6727493}")]
        [FunctionAttribute("{A826EB2F-9DC4-4804-AE3C-21A8A8CF541F}", "Prismatic Joint", "Prismatic Joint", "", 0, "", false, null)]
        [Obsolete]  // July 2014: Removed 'Mapping'.
        public static void CreatePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Default(null)] LinearSpeed maxSpeed, [Default(null)] LinearAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Broken("The 'Mapping' input has moved to 'Assemble Mechanism'.")] [Default(-1)] int mapping,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // Legacy prismatic entry point with mapping; forwards to the mapping-taking overload.
            CreatePrismatic(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, null, null, null, false, mapping, out joint);
        }

        public static void CreatePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Default(null)] LinearSpeed maxSpeed, [Default(null)] LinearAcceleration maxAcceleration,
            [Default(null)] Torque maxTorque,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Default(null)] Length virtualMinPosition,                      // dito.
            [Default(null)] Length virtualMaxPosition,                      // dito.
            [Default(false)] bool driverWithInvertedOrientation,            // dito.
            [Broken("The 'Mapping' input has moved to 'Assemble Mechanism'.")] [Default(-1)] int mapping,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // mapping is not passed further.
            CreatePrismatic(ref instance, alias, from, to, frame, position, minPosition, maxPosition, maxSpeed, maxAcceleration, maxTorque, driver, virtualMinPosition, virtualMaxPosition, driverWithInvertedOrientation, out joint);
        }

        #endregion CreatePrismatic

        #region CreatePassivePrismatic

        #region Definitions

        /// <summary>
        /// Set id that the passive prismatic set uses, declared as an alternative to
        /// PrismaticJointSet.
        /// </summary>
        private const string PrismaticPassiveJointSet = "2cc7cd35-8f63-4406-b081-f94d616db1fb";

        #endregion Definitions

        /// <summary>
        /// Creates a passive prismatic (linear) joint without actuation or further limits.
        /// </summary>
        /// <param name="from">Joint source.</param>
        /// <param name="to">Joint target.</param>
        /// <param name="frame">Local coordinate system at joint position.</param>
        /// <param name="position">Joint default distance.</param>
        /// <returns>A prismatic joint without actuation.</returns>
        [FunctionSetAttribute(PrismaticPassiveJointSet, "Passive Prismatic Joint", "PassivePrismatic", "Creates a passive prismatic (linear) joint.", order: 2, parentId: PrismaticJointSet)]
        [FunctionAttribute("{2F675115-8A0E-417B-8F71-1261116F66EC}", "Passive Prismatic Joint", "PassivePrismatic", "", 0, "", false, null)]
        public static void CreatePassivePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Passive Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Rendered] out Joint/*!*/ joint
        )
        {
            // Passive joints skip the active-parent check.
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Prismatic, true, out var onSource, out var onTarget, out var identity);
            // Passive constructor: default speed and acceleration clones, no driver.
            joint = new Joint(identity, JointType.Prismatic, @from, onSource, to, onTarget, new Length((m)position, (m)minPosition, (m)maxPosition), null, null, false);

            Session.Current.ObjectGraph.AddEdge(joint);
            instance = joint;
        }

        [FunctionSetAttribute(PrismaticPassiveJointSet)]
        [FunctionAttribute("{27BF0E2F-6997-4E62-8575-260F9DDEC8EC}", "Passive Prismatic Joint", "PassivePrismatic", "", 1, "", false, null)]
        public static void CreatePassivePrismatic
        (
            [Hidden, Cached(true)]  // Hidden but cached to always keep the created object when re-creating a joint
            ref Joint/*!*/ instance,
            [Default("Passive Prismatic Joint")] string alias,
            Part/*!*/ from,
            Part/*!*/ to,
            MatrixFrame frame,
            [Default(0d)] Length position, Length minPosition, Length maxPosition,
            [Default(null)] Joint driver,                                   // Feb. 2014: For a virtual joint / virtual driver
            [Rendered] out Joint/*!*/ joint
        )
        {
            InitializeConstruction(instance, alias, from, to, position, frame, JointType.Prismatic, true, out var onSource, out var onTarget, out var identity);
            // Passive with a driver; the virtual position stays null.
            joint = new Joint(identity, JointType.Prismatic, from, onSource, to, onTarget, new Length((m)position, (m)minPosition, (m)maxPosition), driver);

            Session.Current.ObjectGraph.AddEdge(joint);
            instance = joint;
        }

        #endregion CreatePassivePrismatic

        /// <summary>
        /// Instance initialization for constructors.
        /// </summary>
        /// <param name="instance">Referenced instance (may be null).</param>
        /// <param name="alias">Joint identifier.</param>
        /// <param name="from">Joint source.</param>
        /// <param name="to">Joint target.</param>
        /// <param name="position">Joint positions (on source and target equally).</param>
        /// <param name="frame">Local coordinate system at joint position.</param>
        /// <param name="jointType">Joint type.</param>
        /// <param name="isPassive">Flag indicating if this a passive joint.</param>
        /// <param name="onSource">MatrixFrame of joint onSource.</param>
        /// <param name="onTarget">MatrixFrame of joint onTarget.</param>
        /// <param name="identity">The joint <see cref="Identifier"/>.</param>
        private static void InitializeConstruction(Joint instance, string alias, Part from, Part to, IJointPosition position, MatrixFrame frame, JointType jointType, bool isPassive, out MatrixFrame onSource, out MatrixFrame onTarget, out Identifier identity)
        {
            // Write properties

            if (instance != null)
            {
                // Reusing the identity keeps the joint's identity stable when a cached joint is
                // rebuilt.
                identity = instance.Identity;

                // Remove old edge first, but keep data.
                Session.Current.ObjectGraph.Disconnect(instance.Source, instance.Target, out _, Persistence.Permanent);

                // The alias is set after the disconnect, so the new name applies to the rebuilt
                // joint.
                identity.Alias = alias;
            }
            else
            {
                // First creation: a fresh identity built from the alias.
                identity = new Identifier(alias);
            }

            var jointFrame = frame;

            if (jointFrame == null)
            {
                // A null frame means the joint sits at the world origin.
                jointFrame = MatrixFrame.Identity;
            }

            // Moves the joint frame back by the initial position so that the stored neutral
            // offsets match position zero. The constructor then actuates forward by the same
            // amount, e.g. a 0.3 rad start rotates the frame by -0.3 and actuation restores +0.3.
            // It is skipped at exactly 0.
            if (Math.Abs(position.ToDouble()) > 0d)
            {
                if (jointType == JointType.Revolute)
                {
                    // The position is read as radians here, to match the revolute actuation about
                    // Z.
                    jointFrame = jointFrame.RotateAroundZ((rad)(-position.ToDouble()));
                }
                else
                {
                    // The position is read as metres for a translation along Z.
                    jointFrame = jointFrame.TranslateAlongZ((m)(-position.ToDouble()));
                }
            }

            if (!isPassive)
            {
                // Check whether target is already connected by an active edge
                var joints = Session.Current.ObjectGraph.InEdges(to).OfType<Joint>().ToList();

                // Only active parents count; passive parents are allowed alongside an active
                // joint.
                if (joints.Count(j => !j.IsPassive) > 0)
                {
                    // The message names joints[0], which may be a passive joint even when the
                    // count found an active one later in the list.
                    throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error, "Joint creation failed.", $"The target part, {to.Identity.Alias}, already has an active parent joint: {joints[0]}.");
                }
            }

            // The joint frame is stored relative to each part's world location, so that
            // TargetLocationInParent = onSource × actuated × onTarget⁻¹ reproduces the current
            // layout at the initial position.
            onSource = jointFrame.RelativeTo(from.LocationInWorld());
            onTarget = jointFrame.RelativeTo(to.LocationInWorld());
        }

        /// <summary>
        /// Returns properties of a joint.
        /// </summary>
        /// <param name="joint">Instance of joint.</param>
        /// <param name="objectGraph">Object graph in which joint is located.</param>
        /// <param name="source">Joint source of object.</param>
        /// <param name="target">Joint target of object.</param>
        /// <param name="locationOnSource">Location data about source.</param>
        /// <param name="locationOnTarget">Location data about target.</param>
        /// <param name="targetLocationInParent">Target location in graph.</param>
        /// <param name="isDefaultRootConnection">Return boolean (also part of <see cref="ObjectGraph"/> description.</param>
        /// <param name="type"><see cref="JointType"/></param>
        /// <param name="position">Joint position.</param>
        /// <param name="speed">Joint speed.</param>
        /// <param name="acceleration">Joint acceleration.</param>
        /// <param name="neutralTargetLocationInParent">Target location in the parent when the joint is in its default position.</param>
        /// <param name="actuatedFrame">MatrixFrame that contains actuation frame.</param>
        /// <param name="isPassive"><see cref="bool"/> on whether joint is passive.</param>
        /// <param name="driver">(Outbound) Driver of a virtual joint.</param>
        /// <param name="virtualMin">(Outbound) Minimum of a virtual joint, or <c>NaN</c>.</param>
        /// <param name="virtualMax">(Outbound) Maximum of a virtual joint, or <c>NaN</c>.</param>
        public static void GetProperties(Joint joint, [Default(null)] ObjectGraph objectGraph, out Part source, out Part target, out MatrixFrame locationOnSource, out MatrixFrame locationOnTarget, out MatrixFrame targetLocationInParent, out bool isDefaultRootConnection, out JointType type, out IJointPosition position, out IJointSpeed speed, out IJointAcceleration acceleration, out MatrixFrame neutralTargetLocationInParent, out MatrixFrame actuatedFrame, out bool isPassive, out Joint driver, out double virtualMin, out double virtualMax)
        {
            // Edge data comes from the graph helper; the joint-specific outputs are filled only
            // when joint is not null.
            ObjectGraph.GetEdgeProperties(joint, out var s, out var t, out locationOnSource, out locationOnTarget, out targetLocationInParent, out isDefaultRootConnection);

            source = (Part)s;
            target = (Part)t;

            // Defaults returned for a null joint: Fixed type, null measures, not passive, and NaN
            // virtual limits.
            type = JointType.Fixed;
            position = null;
            speed = null;
            acceleration = null;
            neutralTargetLocationInParent = null;
            actuatedFrame = null;
            isPassive = false;
            driver = null;
            virtualMin = double.NaN;
            virtualMax = double.NaN;

            // Joint specials, if joint not null

            if (joint != null)
            {
                type = joint.Type;
                position = joint.Position;
                speed = joint.Speed;
                acceleration = joint.Acceleration;
                neutralTargetLocationInParent = joint.NeutralTargetLocationInParent;
                actuatedFrame = joint.ActuatedFrame;
                isPassive = joint.IsPassive;
                driver = joint.Driver;
                // NaN marks a joint without a virtual position.
                virtualMin = joint.VirtualPosition?.Range.Min.Value ?? double.NaN;
                virtualMax = joint.VirtualPosition?.Range.Max.Value ?? double.NaN;
            }
        }
    }
}
