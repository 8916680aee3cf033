using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Control;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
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
        public static Mechanism Robot(string alias = "cell robot") => DHRobot.Place(alias, CoreSession.At(0, 0, 0), Home);

        public static MatrixFrame Frame(double x, double y, double z) =>
            new MatrixFrame(new Vector3D(x, y, z), new RotationMatrix(new EulerRotation((rad)Math.PI, (rad)0, (rad)(-Math.PI / 2), Axis.X, Axis.Y, Axis.Z, RotationConvention.Intrinsic)));

        public static Target At(double x, double y, double z, string alias = "T") => new Target(Frame(x, y, z), null, alias);

        /// <summary>Assigns the procedures to a controller of the robot and solves the control group alone.</summary>
        public static Controller Solve(Mechanism robot, params Procedure[] procedures)
        {
            Controller controller = null;
            Controller.Create(ref controller, robot.Identity.Alias + " controller", new List<IControllableObject> { robot }, procedures.ToList(), null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            return controller;
        }
    }
}
