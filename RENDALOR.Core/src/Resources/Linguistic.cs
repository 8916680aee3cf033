namespace RENDALOR.Resources
{
    /// <summary>
    /// Names shared by the language definitions and the code export: template variable names,
    /// extension property keys, code block aliases and formalism keys, and the text written for a
    /// required argument that has no value.
    /// </summary>
    public static class Linguistic
    {
        // Template variables and code block aliases.
        public static string Identifier => "identifier";
        public static string IndexName => "index";
        public static string CodeBlock => "codeBlock";
        public static string MissingArgument => "<missing argument>";

        // Extension properties of a procedure export.
        public static string ProcedureName => "procedureName";
        public static string DeclarationMode => "declarationMode";
        public static string DefaultProcedureName => "Procedure";
        public static string AsSolved => "asSolved";
        public static string AsLibrary => "asLibrary";
        public static string IsMultiFileExecution => "isMultiFileExecution";
        public static string PerFileActionLimit => "perFileActionLimit";

        // Blocks of an export graph.
        public static string ProcedureTemplateRootName => "procedureTemplate";
        public static string LongProcedureTemplateRootName => "longProcedureTemplate";
        public static string ProcedureBlockName => "procedure";
        public static string LongProcedureBlockName => "longProcedure";
        public static string DeclarationBlockName => "declaration";
        public static string InitializationBlockName => "initialization";
        public static string ExecutionBlockName => "execution";

        // Keys of LanguageSettings.Formalisms.
        public static string UnitAngle => "angle";
        public static string UnitAngularSpeed => "angularSpeed";
        public static string UnitAngularAcceleration => "angularAcceleration";
        public static string UnitLength => "length";
        public static string UnitLinearSpeed => "linearSpeed";
        public static string UnitLinearAcceleration => "linearAcceleration";
        public static string UnitMass => "mass";
        public static string UnitTime => "time";
        public static string FormalismPosition => "position";
        public static string FormalismRotation => "rotation";
        public static string FormalismFrame => "frame";
    }
}
