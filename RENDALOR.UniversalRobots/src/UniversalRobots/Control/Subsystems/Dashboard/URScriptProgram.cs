/*
 * Models a program file for XML serialization under the root element URProgram. The program has a
 * main program that runs once and holds a single script node, whose file element names a script
 * path. The parameterless constructor serves deserialization; the other constructor fills the
 * nested children chain and the version attributes.
 */
using System;
using System.Xml.Serialization;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Dashboard
{
    [Serializable]
    [XmlRoot(ElementName = "URProgram")]
    public class URScriptProgram
    {
        private const string FallbackVersion = "1.5.8077";

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. An instance built this way has
        /// no name, no versions and no children.
        /// </summary>
        public URScriptProgram() { }

        /// <summary>
        /// A program whose main program runs the script file once; a null version is written as
        /// the fallback version.
        /// </summary>
        public URScriptProgram(string name, string scriptPath, string version)
        {
            Name = name;
            // Both version attributes get the same value.
            CreatedIn = LastSavedIn = version ?? FallbackVersion;
            Children = new URProgramChildren
            {
                MainProgram = new MainProgram
                {
                    Children = new MainProgramChildren { Script = new Script { File = new File { ScriptPath = scriptPath } } }
                }
            };
        }
        [XmlAttribute(AttributeName = "installation")]
        public string Installation { get; set; } = "default";

        [XmlAttribute(AttributeName = "installationRelativePath")]
        public string InstallationRelativePath { get; set; } = "default";

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "createdIn")]
        public string CreatedIn { get; set; }

        [XmlAttribute(AttributeName = "lastSavedIn")]
        public string LastSavedIn { get; set; }

        [XmlElement(ElementName = "children")]
        public URProgramChildren Children { get; set; }

        /// <summary>
        /// Properties without XmlElement, such as MainProgram here and Script below, are written as
        /// elements named after the property.
        /// </summary>
        public class URProgramChildren
        {
            public MainProgram MainProgram { get; set; }
        }

        public class MainProgram
        {
            /// <summary>
            /// No name is given, so the attribute is written as InitVariablesNode, and it stays
            /// false unless set.
            /// </summary>
            [XmlAttribute]
            public bool InitVariablesNode { get; set; }

            [XmlElement(ElementName = "children")]
            public MainProgramChildren Children { get; set; }

            [XmlAttribute(AttributeName = "runOnlyOnce")]
            public bool RunOnlyOnce { get; set; } = true;
        }

        public class MainProgramChildren
        {
            public Script Script { get; set; }
        }

        public class Script
        {
            [XmlElement(ElementName = "file")]
            public File File { get; set; }

            [XmlAttribute(AttributeName = "type")]
            public string Type { get; set; } = "File";
        }

        public class File
        {
            /// <summary>
            /// The path is written as the text content of the file element, not as an attribute.
            /// </summary>
            [XmlText]
            public string ScriptPath { get; set; }

            [XmlAttribute(AttributeName = "resolves-to")]
            public string ResolvesTo { get; set; } = "file";
        }
    }
}
