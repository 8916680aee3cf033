using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Control;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Angle;
using RENDALOR.Units;
using RENDALOR.Units.Length;

namespace RENDALOR.Tests.Core.Procedures
{
    /// <summary>A six-axis arm built from classic Denavit-Hartenberg rows, placed and solved the way the add-in does.</summary>
    internal static class RobotCell
    {
        // d, a, alpha of each joint (a UR5-like arm).
        private static readonly double[,] Dh =
        {
            { 0.089159, 0, Math.PI / 2 }, { 0, -0.425, 0 }, { 0, -0.39225, 0 },
            { 0.10915, 0, Math.PI / 2 }, { 0.09465, 0, -Math.PI / 2 }, { 0.0823, 0, 0 },
        };

        public static readonly double[] Home = { 0, -Math.PI / 2, Math.PI / 2, -Math.PI / 2, -Math.PI / 2, 0 };

        public static Mechanism Robot(string alias = "Robot")
        {
            CoreSession.Start();
            var components = new List<IObjectGraphEntity>();
            var link = new Part(new Identifier(alias + " Base"), null);
            components.Add(link);
            MatrixFrame onSource = MatrixFrame.Identity;
            for (var i = 0; i < 6; i++)
            {
                var next = new Part(new Identifier($"{alias} Link {i + 1}"), null);
                components.Add(next);
                components.Add(new Joint(new Identifier($"{alias} A{i + 1}"), JointType.Revolute, link, onSource, next, MatrixFrame.Identity,
                    new Angle((rad)0, (rad)(-2 * Math.PI), (rad)(2 * Math.PI)), (IJointSpeed)null));
                onSource = new MatrixFrame(new DHParameters(0, (m)Dh[i, 0], (rad)Dh[i, 2], (m)Dh[i, 1]));
                link = next;
            }
            components.Add(new Connection(link, null, onSource, null, new Identifier(alias + " Flange"), true));

            var preset = new Mechanism(new Identifier(alias), null, components.ToArray());
            Mechanism.PlaceRobot(ref preset, alias, MatrixFrame.Identity, Home, null, out var robot);
            return robot;
        }

        /// <summary>Assigns the procedure to a controller of the robot and solves the control group.</summary>
        public static Controller Solve(Mechanism robot, Procedure procedure)
        {
            Controller controller = null;
            Controller.Create(ref controller, robot.Identity.Alias + " Controller", new List<IControllableObject> { robot }, new List<Procedure> { procedure }, null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            return controller;
        }

        public static Target At(double x, double y, double z, string alias = "T") =>
            new Target(new MatrixFrame(new Vector3D(x, y, z), new RotationMatrix(new EulerRotation((rad)Math.PI, (rad)0, (rad)0, Axis.X, Axis.Y, Axis.Z, RotationConvention.Intrinsic))), null, alias);
    }
}
