namespace RENDALOR.Reflection
{
    public partial class ContentManager
    {
        /// <summary>
        /// Order of the function categories in <see cref="FunctionCategories"/>.
        /// </summary>
        private enum Category
        {
            Cell,
            Motion,
            Procedure,
            Simulation,
            Control,
            Sensing,
            Monitoring,
            Maintenance,
            Utilities,
            Communication
        }

        // Order of the subcategories within each function category.

        private static class Cell
        {
            public enum SubCategory { Preset, Component, Assembly, Utilities }
        }

        private static class Motion
        {
            public enum SubCategory { Target, Settings, Motion, Kinematics }
        }

        private static class Procedure
        {
            public enum SubCategory { Composition, Common, Special, Import }
        }

        private static class Simulation
        {
            public enum SubCategory { Simulation, Execution, Diagnosis }
        }

        private static class Control
        {
            public enum SubCategory { Control, Subsystems, Stream }
        }

        private static class Sensing
        {
            public enum SubCategory { Sensors }
        }

        private static class Monitoring
        {
            public enum SubCategory { Execution, Analysis }
        }

        private static class Maintenance
        {
            public enum SubCategory { Maintenance }
        }

        private static class Utilities
        {
            public enum SubCategory { Geometry, Feedback, Presets }
        }

        private static class Communication
        {
            public enum SubCategory { Assembly }
        }
    }
}
