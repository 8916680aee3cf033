namespace RENDALOR.Catalogs.Items.Attributes.Tags
{
    #region Topic Tag
    /// <summary>
    /// Tag grouping catalog items by topic: who provides them and what they are used for.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class TopicTag : Tag
    {
        #region System Tags
        /// <summary>
        /// The backing fields stay null until a getter is first read; the first read builds all of
        /// them together.
        /// </summary>
        private static TopicTag _provider;
        private static TopicTag _operation;
        private static TopicTag _positioner;
        private static TopicTag _manipulator;
        private static TopicTag _tool;
        #endregion

        /// <summary>
        /// Create Instance Of Topic Tag Class.
        /// </summary>
        protected TopicTag()
        { }

        /// <summary>
        /// Create Instance Of Topic Tag Class.
        /// </summary>
        /// <param name="title">Tag Title</param>
        /// <param name="description">Tag Description</param>
        /// <param name="synonyms">Tag Synonyms</param>
        /// <param name="illustration">Tag Illustration</param>
        public TopicTag(string title, string description = "", string[] synonyms = null, string illustration = "") : base(null, title, description, synonyms, illustration)
        { }

        /// <summary>
        /// Parent of the tags of makers and suppliers.
        /// </summary>
        public static TopicTag Provider
        {
            get { if (_provider == null) InitializeSystemTags(); return _provider; }
            private set => _provider = value;
        }

        /// <summary>
        /// Parent of the tags of operations (milling, welding, ...).
        /// </summary>
        public static TopicTag Operation
        {
            get { if (_operation == null) InitializeSystemTags(); return _operation; }
            private set => _operation = value;
        }

        public static TopicTag Positioner
        {
            get { if (_positioner == null) InitializeSystemTags(); return _positioner; }
            private set => _positioner = value;
        }

        public static TopicTag Manipulator
        {
            get { if (_manipulator == null) InitializeSystemTags(); return _manipulator; }
            private set => _manipulator = value;
        }

        public static TopicTag Tool
        {
            get { if (_tool == null) InitializeSystemTags(); return _tool; }
            private set => _tool = value;
        }

        private static void InitializeSystemTags()
        {
            Provider = new TopicTag("Provider", "Maker or supplier.", new[] { "brand", "maker", "manufacturer", "supplier", "vendor" });
            Operation = new TopicTag("Operation", "Operation carried out.", new[] { "application", "process" });
            Positioner = new TopicTag("Positioner", "Positioner.", new[] { "track", "turntable", "rail" });
            Manipulator = new TopicTag("Manipulator", "Manipulator.", new[] { "robot", "arm" });
            Tool = new TopicTag("Tool", "Tool.", new[] { "end effector", "effector", "gripper" });
        }
    }
    #endregion
}
