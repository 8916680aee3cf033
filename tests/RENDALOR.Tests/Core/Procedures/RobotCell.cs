using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Control;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Units;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Angle;

namespace RENDALOR.Tests.Core.Procedures
{
    /// <summary>A DH arm at its home pose, solved the way the Solve component does it.</summary>
    internal static class RobotCell
    {
        private static readonly double[] Home = { 0, -Math.PI / 2, Math.PI / 2, -Math.PI / 2, -Math.PI / 2, 0 };

        // Home flange: (-0.4869, -0.10915, 0.431859), X = world Y, Z = -world Z.
        public static Mechanism Robot(string alias = "cell robot", double y = 0)
        {
            var robot = DHRobot.Place(alias, CoreSession.At(0, y, 0), Home);
            // Parts taken by the flange are folded into its body.
            foreach (var link in robot.Segments)
                link.Body = new Body();
            return robot;
        }

        /// <summary>A single-axis positioner, its axis along the Z of the given frame, with a workpiece 0.3 m off its axis.</summary>
        public static Mechanism Positioner(string alias, MatrixFrame location, JointType type, IJointPosition range, MatrixFrame axisFrame, out Part workpiece)
        {
            var stand = new Part(new Identifier(alias + " stand"), new Body());
            var table = new Part(new Identifier(alias + " table"), new Body());
            var axis = new Joint(new Identifier(alias + " axis"), type, stand, axisFrame, table, axisFrame, range, speed: null);
            var face = new Connection(table, null, CoreSession.At(0, 0, 0.5), null, new Identifier(alias + " face"), true);
            var preset = new Mechanism(new Identifier(alias), new IObjectGraphEntity[] { stand, table, axis, face });
            Mechanism.PlacePositioner(ref preset, alias, location, new[] { 0.0 }, null, out var positioner);
            workpiece = CoreSession.Box(alias + " workpiece", location.Multiply(CoreSession.At(0.3, 0, 0.6)));
            Part attached = null; IObjectGraphEdge prior = null, old = null;
            Part.Attach(ref attached, ref prior, ref old, table, workpiece, workpiece.LocationInWorld(), true, out _, out _);
            return positioner;
        }

        public static MatrixFrame Frame(double x, double y, double z) =>
            new MatrixFrame(new Vector3D(x, y, z), new RotationMatrix(new EulerRotation((rad)Math.PI, (rad)0, (rad)(-Math.PI / 2), Axis.X, Axis.Y, Axis.Z, RotationConvention.Intrinsic)));

        public static Target At(double x, double y, double z, string alias = "T") => new Target(Frame(x, y, z), null, alias);

        public static Target Joints(Mechanism robot, params double[] offsets) =>
            new Target(new JointPositions(robot.ActiveJoints, Home.Select((q, i) => q + (i < offsets.Length ? offsets[i] : 0)).ToArray(), true));

        public static Procedure Move(params Target[] targets)
        {
            Procedure move = null;
            MotionAction.Create(ref move, null, targets.ToList(), null, null, out move);
            return move;
        }

        public static Procedure Combine(params Procedure[] procedures)
        {
            Procedure combined = null;
            Procedure.Combine(ref combined, "combined", procedures.ToList(), true, out combined);
            return combined;
        }

        /// <summary>Gives the n-th procedure to the n-th robot on one controller and solves the control group alone.</summary>
        public static Controller Solve(Mechanism[] robots, params Procedure[] procedures)
        {
            Controller controller = null;
            Controller.Create(ref controller, robots[0].Identity.Alias + " controller", robots.Cast<IControllableObject>().ToList(), procedures.ToList(), null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            return controller;
        }

        public static Controller Solve(Mechanism robot, Procedure procedure) => Solve(new[] { robot }, procedure);

        /// <summary>Solves, then plays the simulation to its end.</summary>
        public static void Run(Mechanism robot, Procedure procedure)
        {
            Solve(robot, procedure);
            Session.Current.ControlGroup.Executor.StepTo(procedure.SimulationGraph.Duration);
        }
    }
}
