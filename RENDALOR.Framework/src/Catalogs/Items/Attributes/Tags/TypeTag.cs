/*
 * Defines the built-in type tags (part, cell, mechanism, controller, sensor, procedure, client,
 * extension, installation modifier and installer extension) as lazily created shared instances.
 * Each public static property reads its backing field and, while that field is still null, calls
 * InitializeSystemTags, which builds all ten tags in one pass. Because of this, the first read of
 * any property fills every field, and later reads return the same instances. SystemTags collects
 * the ten tags into an array for other framework code.
 */
namespace RENDALOR.Catalogs.Items.Attributes.Tags
{
    #region Type Tag
    /// <summary>
    /// Tag Assigned To Tagified Types.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class TypeTag : Tag
    {
        #region System Tags
        /// <summary>
        /// Backing fields for the static properties below; they stay null until the first read of
        /// any of those properties, and only InitializeSystemTags assigns them, through the private
        /// setters.
        /// </summary>
        private static TypeTag _part
            ;
        private static TypeTag _cell
            ;
        private static TypeTag _mechanism
            ;
        private static TypeTag _controller
            ;
        private static TypeTag _sensor
            ;
        private static TypeTag _procedure
            ;
        private static TypeTag _client
            ;
        private static TypeTag _extension
            ;
        private static TypeTag _installationModifier
            ;
        private static TypeTag _installerExtension
            ;
        #endregion

        /// <summary>
        /// Create Instance Of Type Tag Class.
        /// </summary>
        protected TypeTag()
        { }
        /// <summary>
        /// Create Instance Of Type Tag Class.
        /// </summary>
        /// <param name="title">Tag Title</param>
        /// <param name="description">Tag Description</param>
        /// <param name="illustration">Tag Illustration</param>
        /// <param name="synonyms">Tag Synonyms</param>
        public TypeTag(string title, string description = "", string[] synonyms = null, string illustration = "") : base(null, title, description, synonyms, illustration)
        { }

        /// <summary>
        /// Get Part Type Tag Value.
        /// </summary>
         public static TypeTag Part
        {
            // The getter tests only its own field, but the call fills all ten. For example,
            // reading Part first also prepares Cell, so a later read of Cell skips initialization
            // and returns the instance created in that same pass.
            get { if (_part == null) InitializeSystemTags(); return _part; }
            private set => _part = value;
        }
        /// <summary>
        /// Get Cell Type Tag Value.
        /// </summary>
        public static TypeTag Cell
        {
            get { if (_cell == null) InitializeSystemTags(); return _cell; }
            private set => _cell = value;
        }
        /// <summary>
        /// Get Mechanism Type Tag Value.
        /// </summary>
        public static TypeTag Mechanism
        {
            get { if (_mechanism == null) InitializeSystemTags(); return _mechanism; }
            private set => _mechanism = value;
        }
        /// <summary>
        /// Get Controller Type Tag Value.
        /// </summary>
        public static TypeTag Controller
        {
            get { if (_controller == null) InitializeSystemTags(); return _controller; }
            private set => _controller = value;
        }
        /// <summary>
        /// Get Sensor Type Tag Value.
        /// </summary>
        public static TypeTag Sensor
        {
            get { if (_sensor == null) InitializeSystemTags(); return _sensor; }
            private set => _sensor = value;
        }
        /// <summary>
        /// Get Procedure Type Tag Value.
        /// </summary>
        public static TypeTag Procedure
        {
            get { if (_procedure == null) InitializeSystemTags(); return _procedure; }
            private set => _procedure = value;
        }
        /// <summary>
        /// Get Interface Type Tag Value.
        /// </summary>
        public static TypeTag Client
        {
            get { if (_client == null) InitializeSystemTags(); return _client; }
            private set => _client = value;
        }
        /// <summary>
        /// Get Extension Type Tag Value.
        /// </summary>
        public static TypeTag Extension
        {
            get { if (_extension == null) InitializeSystemTags(); return _extension; }
            private set => _extension = value;
        }
        /// <summary>
        /// Get Installation Modifier Type Tag Value.
        /// </summary>
        public static TypeTag InstallationModifier
        {
            get { if (_installationModifier == null) InitializeSystemTags(); return _installationModifier; }
            private set => _installationModifier = value;
        }

        /// <summary>
        /// Get Installer Extension Tag.
        /// </summary>
        public static TypeTag InstallerExtension
        {
            get { if (_installerExtension == null) InitializeSystemTags(); return _installerExtension; }
            private set => _installerExtension = value;
        }

        /// <summary>
        /// Reading this property builds the tags if needed, because each element is fetched through
        /// its lazy getter.
        /// </summary>
        internal static TypeTag[] SystemTags
        {
            get
            {
                // A fresh ten-element array is created on every read, so changing the array does
                // not affect later reads. The elements are the same shared tag instances, though,
                // so changes made to a tag are visible everywhere.
                return new[]
                {
                    InstallerExtension,
                    InstallationModifier,
                    Extension,
                    Client,
                    Cell,
                    Controller,
                    Procedure,
                    Sensor,
                    Mechanism,
                    Part
                };
            }
        }

        /// <summary>
        /// Creates every system tag and replaces all ten fields at once. After the first call, none
        /// of the fields is null, so the getters stop calling this method.
        /// </summary>
        private static void InitializeSystemTags()
        {
            // An explicit empty array is passed as the synonyms argument instead of relying on the
            // constructor's null default. This tag has no alternative names.
            InstallerExtension = new TypeTag("InstallerExtension", "Installer extension.", new string[] { });

            // Synonyms are lowercase words stored alongside the capitalized title, and each tag
            // keeps its own separate array.
            Part = new TypeTag("Part", "Part.", new[]
            {
                "body",
                "entity",
                "component",
                "item",
                "object",
                "piece",
                "thing"
            });

            Cell = new TypeTag("Cell", "Cell.", new[]
            {
                "session"
            });

            Mechanism = new TypeTag("Mechanism", "Mechanism.", new[]
            {
                "machine"
            });

            Controller = new TypeTag("Controller", "Controller.", new[]
            {
                "computer",
                "micro-controller"
            });

            Sensor = new TypeTag("Sensor", "Sensor.", new[]
            {
                "detector",
                "instrument",
                "receiver",
                "transducer"
            });


            // The description here does not just repeat the title, unlike the other tags.
            Procedure = new TypeTag("Procedure", "Executable task.", new[]
            {
                "action",
                "operation",
                "task",
                "process",
                "program",
                "routine"
            });

            // Extension and Client are the only titles that carry the "RENDALOR." prefix; the
            // others are plain words.
            Extension = new TypeTag("RENDALOR.Extension", "Extension to the RENDALOR Robotics Framework.", new[]
            {
                "plugin",
                "plug-in",
                "extension"
            });

            // The synonym list includes the word "client" itself, as the Extension tag's list
            // includes "extension".
            Client = new TypeTag("RENDALOR.Client", "Interface client for the RENDALOR Robotics Framework.", new[]
            {
                "interface",
                "client"
            });

            // The single synonym is the title in lowercase with the word "installation" shortened
            // to "install".
            InstallationModifier = new TypeTag("InstallationModifier", "Extension installation modifier.", new[]
            {
                "installmodifier"
            });
        }
    }
    #endregion
}
