using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Linguistics.Import.ReplacementRules;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using static RENDALOR.Linguistics.Helpers;

namespace RENDALOR.Linguistics.Import.GCode
{
    public partial class GCodeVisitor : GCodeBaseVisitor<string>
    {
        #region Parameters

        public List<CodeLine> Instructions { get; } = new List<CodeLine>();

        protected Reference Reference { get; set; }

        protected Target PreviousTarget { get; set; }

        protected virtual bool ShouldStash => IsMoving || IsWaiting;

        internal double XScaleFactor { get; set; }

        internal double YScaleFactor { get; set; }

        internal double ZScaleFactor { get; set; }

        protected string ProgramName { get; set; }

        private string CurrentLine { get; set; }

        private string PreviousLine { get; set; }

        protected GCodeInstruction CurrentInstruction { get; set; }

        private int G { get; set; }

        private int M { get; set; }

        private bool IsGActive => G >= 0;

        private bool IsMActive => M >= 0;

        internal void SetGlobalScaleFactor(double scale)
        {
            XScaleFactor = YScaleFactor = ZScaleFactor = scale;
        }

        #region State
        // GCode states are not explicitly defined in GCode itself. These collections represent intermediate
        // values between reading lines.

        /// <summary>Current target position (used for linear moves)</summary>
        protected Dictionary<string, double> TargetState { get; }

        /// <summary>Current arc center (used for CW and CCW arcs)</summary>
        protected Dictionary<string, double> ArcCenterState { get; }

        /// <summary>Current unprocessed arguments parsed from lines</summary>
        protected Dictionary<string, double> Arguments { get; }

        private bool IsMoving { get; set; }

        private bool _isArcCW;

        /// <summary>Indicates whether to use a clockwise arc</summary>
        private bool IsArcCW
        {
            get
            {
                return _isArcCW;
            }
            set
            {
                _isArcCW = value;
                if (_isArcCW)
                {
                    _isArcCCW = false;
                    _isLinear = false;
                    _isRapidTravel = false;
                }
            }
        }

        private bool _isArcCCW;

        /// <summary>Indicates whether to use a counterclockwise arc</summary>
        private bool IsArcCCW
        {
            get
            {
                return _isArcCCW;
            }
            set
            {
                _isArcCCW = value;
                if (_isArcCCW)
                {
                    _isArcCW = false;
                    _isLinear = false;
                    _isRapidTravel = false;
                }
            }
        }

        /// <summary><see langword="true"/> if <c>ArcCenterState</c> contains a defined arc radius</summary>
        private bool IsArcRadiusDefined { get; set; }

        private bool _isLinear;

        /// <summary>Indicates whether to use a linear move</summary>
        private bool IsLinear
        {
            get
            {
                return _isLinear;
            }
            set
            {
                _isLinear = value;
                if (_isLinear)
                {
                    _isArcCW = false;
                    _isArcCCW = false;
                    _isRapidTravel = false;
                }
            }
        }

        private bool _isRapidTravel;

        /// <summary>
        /// Indicates whether to use rapid movement speed instead of the existing <c>FeedRate</c>; always
        /// uses a linear move if true
        /// </summary>
        private bool IsRapidTravel
        {
            get
            {
                return _isRapidTravel;
            }
            set
            {
                _isRapidTravel = value;
                if (_isRapidTravel)
                {
                    _isArcCW = false;
                    _isArcCCW = false;
                    _isLinear = false;
                }
            }
        }

        /// <summary>Selects a tool from the next motion instruction onward</summary>
        protected int ToolIndex { get; set; }

        /// <summary>Sets the feed rate at which linear moves progress</summary>
        protected double FeedRate { get; set; }

        /// <summary>
        /// Indicates whether the next motion instruction's <c>FeedRate</c> is applied as a <c>FeedRateClass.LENGTH_PER_TIME</c>
        /// field (if <c>true</c>) or a <c>FeedRateClass.LENGTH_PER_REVOLUTION</c> field (if <c>false</c>)
        /// </summary>
        private bool FeedPerMinute { get; set; }

        /// <summary>Indicates whether the next motion instruction's <c>WaitInstruction</c> will be nonempty</summary>
        private bool IsWaiting { get; set; }

        /// <summary>
        /// The time by which the next motion instruction's <c>TargetTime</c> is incremented and the next
        /// <c>WaitInstruction</c> instance's <c>WaitTime</c> is set
        /// </summary>
        private s WaitTime { get; set; }

        /// <summary>
        /// The direction mode the next motion instruction uses to move the toolhead radius around the desired
        /// path (for now, this has no effect)
        /// </summary>
        private int ToolCompensationDirection { get; set; }

        /// <summary>
        /// An offset applied to the parsed X coordinates before they update the <c>Target.Point</c> and <c>ArcCenter</c> fields
        /// </summary>
        private double XOffset { get; set; }

        /// <summary>
        /// An offset applied to the parsed Y coordinates before they update the <c>Target.Point</c> and <c>ArcCenter</c> fields
        /// </summary>
        private double YOffset { get; set; }

        /// <summary>
        /// An offset applied to the parsed Z coordinates before they update the <c>Target.Point</c> and <c>ArcCenter</c> fields
        /// </summary>
        private double ZOffset { get; set; }

        private bool IsImperial { get; set; }

        private double UnitScalingFactor
        {
            get
            {
                return IsImperial ? Inch.ConvertToSystemUnit(1) : mm.ConvertToSystemUnit(1);
            }
        }

        /// <summary>
        /// Indicates whether the next motion instruction's fields are to be incremented (<c>true</c>) or overwritten (<c>false</c>)
        /// </summary>
        private bool IsMotionRelative { get; set; }

        /// <summary>
        /// Indicates whether <c>ArcCenterState</c> and the next motion instruction's <c>ArcCenter</c> field are relative to that instruction's <c>Target</c>
        /// </summary>
        protected bool IsArcCenterRelative { get; set; }

        #endregion

        #endregion

        #region Methods

        #region Static

        /// <summary>Parses an input GCode file</summary>
        /// <param name="path">Location of the file to parse</param>
        /// <param name="reference"><c>Reference</c> to interpret GCode relative to</param>
        /// <param name="scale">Scaling value applied to all X, Y, and Z values (1 for no scaling)</param>
        /// <param name="orientation"><c>MatrixFrame</c> describing the orientation of the motion space; it coincides with <c>Reference</c> if <c>null</c></param>
        /// <param name="target">
        /// List of <c>Target</c>s used in the paths. This is a standalone list; it is not associated with the
        /// child <c>Reference</c> in any way and does not actually become part of the abstraction layer
        /// </param>
        /// <returns>Collection of <c>CodeLine</c>s built by parsing the code</returns>
        [FunctionSuite("{E0106273-A189-4D70-B740-FADB83E23892}", "GCode Parser", "Parser", "Parses a GCode file into its constituent instructions.", 1, "GCode Parser")]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("27824f0f-abd1-4b1e-a8f4-d169c7e97250")]
        [Function("{F73EAF70-F257-4B53-87C4-4B62F4BD2C59}", "GCode Parser", "Parser")]
        public static void Parse(string path, [Default(null)] Reference reference, [Default(1.0)] double scale, [Default(null)] MatrixFrame orientation, out List<CodeLine> instruction, [Rendered] out List<Target> target)
        {
            instruction = Parse(path, reference, scale, orientation);
            // The target list is taken from the parsed instructions in file order, so it holds one
            // entry per motion instruction and nothing for other lines.
            target = instruction.OfType<MotionInstruction>().Select(m => m.Target).ToList();
        }

        private static List<CodeLine> Parse(string path, Reference reference, double scale, MatrixFrame orientation)
        {
            GCodeLexer lexer = new GCodeLexer(new AntlrInputStream(File.ReadAllText(path)));
            CommonTokenStream tokenStream = new CommonTokenStream(lexer);
            GCodeParser parser = new GCodeParser(tokenStream)
            {
                BuildParseTree = true,
            };

            GCodeParser.ProgramContext programContext = parser.program();
            // Syntax errors stop the parse before any visiting, so a partially valid file never
            // yields instructions; the fallback empty list keeps the AggregateException
            // constructor from receiving null.
            if (parser.NumberOfSyntaxErrors > 0)
            {
                throw new AggregateException("Parsing of " + path + " failed.", programContext.GetNestedParserErrors() ?? new List<Exception>());
            }

            // When no reference is given, the session's object graph root is used; if that root is
            // not a Reference the cast yields null and the visitor receives null.
            GCodeVisitor visitor = new GCodeVisitor(reference ?? Runtime.Session.Current.ObjectGraph.Root as Reference, orientation);
            // The scale is applied to X, Y and Z alike; a G50 word in the file later resets all
            // three factors to 1.
            visitor.SetGlobalScaleFactor(scale);
            visitor.Visit(programContext);
            return visitor.Instructions;
        }

        /// <summary>Interprets GCode instructions to make a procedure</summary>
        /// <param name="instruction">GCode <c>CodeLine</c>s parsed from a file by <c>Parse</c></param>
        /// <param name="rule"><c>ReplacementRule</c>s to apply before calling commands</param>
        /// <param name="procedure"><c>Procedure</c> interpreted from the GCode parse</param>
        [FunctionSuite("{4F8DDE0B-1534-4497-AEED-1A745EE2532A}", "GCode Interpreter", "Interpreter", "Interprets GCode instructions to make a procedure.", 0, "GCode Interpreter")]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("27824f0f-abd1-4b1e-a8f4-d169c7e97250")]
        [Function("{50E97B60-DABE-482B-AF94-47B511E23AE6}", "GCode Interpreter", "Interpreter")]
        public static void Interpret(List<CodeLine> instruction, [Default(null)] List<ReplacementRule> rule,[Rendered] out Procedure procedure)
        {
            // Null rules are dropped and rules are ordered so that non-modifier rules (IsModifier
            // false) come before modifier rules; OrderBy is stable, so rules with the same
            // IsModifier keep their input order.
            ReplacementRule[] ruleArray = rule?.Where(r => r != null).OrderBy(r => r.IsModifier).ToArray();
            // Null or empty-after-filtering lists are treated differently: a null rule list skips
            // the rule loop entirely, while an empty array runs it with no iterations.
            bool hasRules = ruleArray != null;
            // Containment checks stay off while vertices are added one by one and are switched
            // back on only after every line is processed.
            procedure = new Procedure() { IsContainmentCheckEnabled = false };
            foreach (CodeLine line in instruction)
            {
                bool isInterpreted = false;
                if (hasRules)
                {
                    for (int i = 0; i < ruleArray.Length; ++i)
                    {
                        ReplacementRule r = ruleArray[i];
                        // A rule that applies but is a modifier does not mark the line as
                        // interpreted, so later rules and the default handling below still run on
                        // the same line after it has changed the procedure.
                        isInterpreted = r.TryApply(line, procedure) && !r.IsModifier;
                        if (isInterpreted)
                        {
                            break;
                        }
                    }
                }

                if (isInterpreted)
                {
                    continue;
                }

                // Lines that are neither motion nor wait instructions (comments, flags, tool
                // changes, plain GCode instructions) add nothing to the procedure unless a
                // replacement rule handled them above.
                MotionInstruction m = line as MotionInstruction;
                if (m != null)
                {
                    if (m.Settings == null)
                    {
                        m.Settings = new MotionSettings();
                    }

                    // The motion space is overwritten on every motion instruction, so any Space
                    // value already present in supplied Settings is always replaced by the rapid
                    // or world space.
                    m.Settings.Space = m.IsRapid ? MotionSpace.Joint : MotionSpace.Cartesian;
                    procedure.AddDefaultRootLinkedVertex(new MotionAction(null, m.Target, m.Settings), false);
                    continue;
                }

                WaitInstruction waitInstruction = line as WaitInstruction;
                if (waitInstruction != null)
                {
                    procedure.AddDefaultRootLinkedVertex(new WaitTimeAction(waitInstruction.Time), false);
                    continue;
                }
            }

            // Finalize procedure
            procedure.IsContainmentCheckEnabled = true;
            // The simulation graph is rebuilt once after all vertices are in place rather than per
            // added vertex.
            procedure.UpdateSimulationGraph(false);
        }

        /// <summary>Parses and interprets an input GCode file</summary>
        /// <param name="path">Location of the file to parse</param>
        /// <param name="reference"><c>Reference</c> to interpret GCode relative to</param>
        /// <param name="scale">Scaling value applied to all X, Y, and Z values (1 for no scaling)</param>
        /// <param name="orientation"><c>MatrixFrame</c> describing the orientation of the motion space; it coincides with <c>Reference</c> if <c>null</c></param>
        /// <param name="rule"><c>ReplacementRule</c>s to apply before calling commands</param>
        /// <param name="procedure"><c>Procedure</c> interpreted from the GCode parse</param>
        /// <param name="target">
        /// List of <c>Target</c>s used in the paths. This is a standalone list; it is not associated with the
        /// child <c>Reference</c> in any way and does not actually become part of the abstraction layer
        /// </param>
        [FunctionSuite("{4F8DDE0B-1534-4497-AEED-1A745EE2532A}")]
        [Function("{19A2DECC-9395-4270-9143-3959A3389DC0}", "GCode Interpreter", "Interpreter", "", 1)]
        public static void Interpret(string path, [Default(null)] Reference reference, [Default(1.0)] double scale, [Default(null)] MatrixFrame orientation, [Default(null)] List<ReplacementRule> rule, [Rendered] out Procedure procedure, [Rendered] out List<Target> target)
        {
            Parse(path, reference, scale, orientation, out List<CodeLine> instruction, out target);
            Interpret(instruction, rule, out procedure);
        }

        /// <summary>Retrieves the properties of a GCode instruction</summary>
        /// <param name="instruction"><c>CodeLine</c> instruction</param>
        /// <param name="index"><c>Index</c> of the instruction in its source file</param>
        /// <param name="originalString">Original string of code that was parsed to form this instruction</param>
        /// <param name="instructionCode">Primary command code of the instruction</param>
        /// <param name="argumentCode">Argument command codes in the instruction, not containing the primary code</param>
        /// <param name="argumentValue">Argument numbers in the instruction, supporting scientific notation</param>
        /// <param name="target">Motion target of the instruction, if this is a motion instruction</param>
        /// <param name="isRapidTravel">Indicates whether the motion instruction ignores the <c>FeedRate</c> setting and travels at a rapid rate</param>
        /// <param name="feedRate">Feed rate of the instruction</param>
        /// <param name="waitTime">Length of the wait in the instruction, if this is a wait instruction</param>
        [FunctionSuite("{ABE38781-33DD-4E88-87F9-B921C97AEE9B}", "GCode Instruction Properties", "Instruction", "Retrieves the properties of a GCode instruction.", 3, "GCode Instruction Properties")]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("27824f0f-abd1-4b1e-a8f4-d169c7e97250")]
        [Function("{C724D402-0735-408E-B89E-985A5FEB6EAD}", "GCode Instruction Properties", "Instruction")]
        public static void GetInstructionProperties(CodeLine instruction, out int index, out string originalString, out string instructionCode, out List<string> argumentCode, out List<double> argumentValue, out Target target, out bool isRapidTravel, out double feedRate, out Time waitTime)
        {
            index = instruction.Index;
            GCodeInstruction g = instruction as GCodeInstruction;
            MotionInstruction m = instruction as MotionInstruction;
            WaitInstruction w = instruction as WaitInstruction;
            originalString = instruction.OriginalString;
            instructionCode = string.Empty;
            argumentCode = null;
            argumentValue = null;
            target = null;
            isRapidTravel = false;
            // A feed rate of -1 marks a non-motion instruction, since a motion instruction always
            // carries its own FeedRate.
            feedRate = -1;
            waitTime = null;
            // These checks are not exclusive: a motion or wait instruction can also be a
            // GCodeInstruction and then fills both the code fields and its own fields.
            if (g != null)
            {
                instructionCode = g.CompleteCode;
                // Keys and values are read from the same dictionary without changes in between, so
                // the two lists stay index-aligned.
                argumentCode = g.Arguments.Keys.ToList();
                argumentValue = g.Arguments.Values.ToList();
            }

            if (m != null)
            {
                target = m.Target;
                isRapidTravel = m.IsRapid;
                feedRate = m.FeedRate;
            }

            if (w != null)
            {
                waitTime = w.Time;
            }
        }

        #endregion

        #region Instance

        /// <summary>Resets parser variables except for the <c>TargetState</c> direct modifications</summary>
        protected virtual void Reset()
        {
            // The arc center components go back to zero after every stashed line, so I, J and K
            // must be given on each arc line; TargetState is kept so that omitted axes keep their
            // last value.
            ArcCenterState["I"] = 0;
            ArcCenterState["J"] = 0;
            ArcCenterState["K"] = 0;
            // Arguments are cleared only after Stash has copied them into the instruction.
            Arguments.Clear();

            IsArcRadiusDefined = false;
            IsMoving = false;
            IsWaiting = false;
            // Clearing this lets the next line start without a leftover tool change instruction
            // from a previous T word.
            CurrentInstruction = null;
        }
		
        /// <summary>Modifies the internal system based on the input g-code (if it's supported)</summary>
        /// <param name="code">Code in the form of the numeric part of the command (i.e. 2 for "G2"); may be any value between 0 and 99</param>
        protected virtual void UseGCode(int code)
        {
            switch (code)
            {
                case 0:
                    // The four motion modes are mutually exclusive through their setters, so
                    // selecting one clears the other three.
                    IsRapidTravel = true;
                    break;
                case 1:
                    IsLinear = true;
                    break;
                case 2:
                    IsArcCW = true;
                    break;
                case 3:
                    IsArcCCW = true;
                    break;
                case 4:
                    // G4 sets IsWaiting, which makes Stash emit a WaitInstruction unless the same
                    // line also moved an axis, because motion takes precedence there.
                    IsWaiting = true;
                    break;
                case 17:
                    // XY plane
                    return;
                case 18:
                    // ZX plane
                    return;
                case 19:
                    // YZ plane
                    return;
                case 20:
                    IsImperial = true;
                    break;
                case 21:
                    IsImperial = false;
                    break;
                case 28:
                    // Return to reference
                    return;
                case 40:
                    ToolCompensationDirection = 0;
                    break;
                case 41:
                    ToolCompensationDirection = 1;
                    break;
                case 42:
                    ToolCompensationDirection = -1;
                    break;
                case 43:
                    ToolCompensationDirection = 1;
                    break;
                case 44:
                    ToolCompensationDirection = -1;
                    break;
                case 45:
                    ToolCompensationDirection = 0;
                    break;
                case 46:
                    // Tool refinement on
                    return;
                case 47:
                    // Tool refinement on
                    return;
                case 48:
                    // Tool refinement on
                    return;
                case 49:
                    ToolCompensationDirection = 0;
                    break;
                case 50:
                    // G50 resets the per-axis scale to 1, which also discards the scale passed to
                    // Parse for the rest of the file.
                    XScaleFactor = YScaleFactor = ZScaleFactor = 1;
                    break;
                case 90:
                    // Absolute mode replaces the stored axis value outright, while relative mode
                    // adds the new value to it in VisitWord.
                    IsMotionRelative = false;
                    break;
                case 91:
                    IsMotionRelative = true;
                    break;
                case 92:
                    // Set position
                    return;
                case 93:
                    // Inverse feed rate
                    return;
                case 94:
                    FeedPerMinute = true;
                    break;
                case 95:
                    FeedPerMinute = false;
                    break;
                case 98:
                    // Canned cycle return level
                    return;
                case 99:
                    // Canned cycle return level
                    return;
            }
        }

        /// <summary>Modifies the internal system based on the input m-code (if it's supported)</summary>
        /// <param name="code">Code in the form of the numeric part of the command (i.e. 9 for "M9"); may be any value between 0 and 19</param>
        protected virtual void UseMCode(int code)
        {
            switch (code)
            {
                default:
                    return;
            }
        }

        /// <summary>Adds the current instruction to the queue with a new index and resets parser variables</summary>
        protected virtual void Stash()
        {
            int newIndex;
            KeyValuePair<string, int> commandCode;
            // An N word keeps the file's own line number as the index, so indices can repeat or
            // skip; without one, the index is the count of instructions already queued.
            if (Arguments.TryGetValue("N", out double originalIndex))
            {
                newIndex = (int)originalIndex;
            }
            else
            {
                newIndex = Instructions.Count;
            }

            // If neither G nor M was seen yet, M is recorded even when it holds its initial value,
            // since only an active G code selects the G key.
            if (IsGActive)
            {
                commandCode = new KeyValuePair<string, int>("G", G);
            }
            else
            {
                commandCode = new KeyValuePair<string, int>("M", M);
            }

            // If the instruction causes the probe to move, make it a motion instruction
            if (IsMoving)
            {
                // The target name joins code, number and index, e.g. "G1_12" for a G1 move stashed
                // with index 12; the last G or M seen names it, even from an earlier line.
                Target t = CreateTarget(string.Format("{0}{1}_{2}", commandCode.Key, commandCode.Value, newIndex));
                // A move replaces any tool change instruction built from a T word on the same
                // line, and a wait does the same.
                CurrentInstruction = new MotionInstruction()
                {
                    Target = t,
                    IsRapid = IsRapidTravel,
                    FeedRate = FeedRate
                };

                // PreviousTarget is updated only for moving lines, so it always refers to the most
                // recent motion target.
                PreviousTarget = t;
            }
            else if (IsWaiting)
            {
                CurrentInstruction = new WaitInstruction() { Time = WaitTime };
            }
            else if (CurrentInstruction == null)
            {
                CurrentInstruction = new GCodeInstruction();
            }

            CurrentInstruction.OriginalString = CurrentLine;
            CurrentInstruction.Index = newIndex;
            CurrentInstruction.InstructionCode = commandCode;
            // The arguments are copied because Reset clears the shared dictionary right after.
            CurrentInstruction.Arguments = new Dictionary<string, double>(Arguments);

            Instructions.Add(CurrentInstruction);
            Reset();
        }

        protected virtual void SetToolIndex(int index)
        {
            // RemoveExisting is false when the same tool is selected again, e.g. T3 while tool 3
            // is already active.
            int oldToolIndex = ToolIndex;
            ToolIndex = index;
            CurrentInstruction = new ToolChangeInstruction()
            {
                ToolIndex = ToolIndex,
                PreviousToolIndex = oldToolIndex,
                RemoveExisting = oldToolIndex != ToolIndex
            };
        }

        protected virtual void UseFlag(string flag, string parameters)
        {

        }

        /// <summary>Parses the input string as a number in C# format</summary>
        /// <param name="number">Number to parse</param>
        /// <returns>The parsed number, or <c>double.NaN</c> if parsing failed</returns>
        private static double ParseNumber(string number)
        {
            // NumberStyles.Any with invariant culture accepts a leading sign, exponents and a dot
            // as the decimal mark; failure gives NaN so callers can skip the word.
            return double.TryParse(number, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed) ? parsed : double.NaN;
        }

        #endregion

        #region Visitor

        /// <summary>Registers the GCode word context and takes action on the parsed values</summary>
        /// <param name="context">Word context with word and number rules</param>
        public override string VisitWord([NotNull] GCodeParser.WordContext context)
        {
            string rawLetter = context.letter().GetText();
            // Letters are matched in upper case so lower-case words behave the same; the stored
            // argument key is also upper case.
            string letter = rawLetter.ToUpperInvariant();
            double value = ParseNumber(context.number().GetText());
            // A word whose number fails to parse is ignored completely and is not recorded in
            // Arguments.
            if (double.IsNaN(value))
            {
                return string.Empty;
            }

            double newValue;
            switch (letter)
            {
                case "G":
                    // G and M are mutually exclusive: reading one deactivates the other, so the
                    // last G or M word on a line decides the command code.
                    M = -1;
                    G = (int)value;
                    UseGCode(G);
                    break;
                case "M":
                    M = (int)value;
                    G = -1;
                    UseMCode(M);
                    break;
                case "T":
                    SetToolIndex((int)value);
                    break;
                case "O":
                    ProgramName = value.ToString();
                    break;
                case "F":
                    FeedRate = value;
                    break;
                // Additive arguments
                case "X":
                    // Apply scaling and offset
                    newValue = value * XScaleFactor * UnitScalingFactor + XOffset;
                    IsMoving = true;
                    // In relative mode the offset is added again on every move, since it is part
                    // of newValue before accumulation.
                    TargetState[letter] = (IsMotionRelative ? TargetState[letter] : 0) + newValue;
                    break;
                case "U":
                    // U, V and W set their TargetState entries but do not set IsMoving, so they
                    // alone never produce a motion instruction.
                    TargetState[letter] = value * XScaleFactor * UnitScalingFactor;
                    break;
                case "Y":
                    // Apply scaling and offset
                    newValue = value * YScaleFactor * UnitScalingFactor + YOffset;
                    IsMoving = true;
                    TargetState[letter] = (IsMotionRelative ? TargetState[letter] : 0) + newValue;
                    break;
                case "V":
                    TargetState[letter] = value * YScaleFactor * UnitScalingFactor;
                    break;
                case "Z":
                    // Apply scaling and offset
                    newValue = value * ZScaleFactor * UnitScalingFactor + (IsMotionRelative ? 0 : ZOffset);
                    IsMoving = true;
                    TargetState[letter] = (IsMotionRelative ? TargetState[letter] : 0) + newValue;
                    break;
                case "W":
                    TargetState[letter] = value * ZScaleFactor * UnitScalingFactor;
                    break;
                case "I":
                    // Apply scaling and offset
                    ArcCenterState[letter] = value * XScaleFactor * UnitScalingFactor + XOffset;
                    break;
                case "J":
                    // Apply scaling and offset
                    ArcCenterState[letter] = value * YScaleFactor * UnitScalingFactor + YOffset;
                    break;
                case "K":
                    // Apply scaling and offset
                    ArcCenterState[letter] = value * ZScaleFactor * UnitScalingFactor + ZOffset;
                    break;
                // Non-additive arguments
                case "R":
                    IsArcRadiusDefined = true;
                    // The radius is scaled with the X factor only, so unequal axis scales change
                    // arcs given by R differently from arcs given by I, J and K.
                    ArcCenterState[letter] = value * XScaleFactor * UnitScalingFactor;
                    break;
                case "A":
                case "B":
                case "C":
                    IsMoving = true;
                    // Rotary axes are stored unscaled, without unit conversion and always
                    // absolute.
                    TargetState[letter] = value;
                    break;
                case "H":
                    // Set tool length
                    ZOffset = value * ZScaleFactor * UnitScalingFactor;
                    break;
                case "P":
                    // Dwell time in milliseconds
                    WaitTime = (s)(ms)value;
                    break;
            }

            // Every parsed word is recorded by its letter, including G and M; a repeated letter on
            // one line keeps only its last value.
            Arguments[letter] = value;
            return string.Empty;
        }

        /// <summary>Registers the GCode used line context</summary>
        /// <param name="context">Used line context with line bound to either a program line or a command line (and no more)</param>
        public override string VisitUsedLine([NotNull] GCodeParser.UsedLineContext context)
        {
            CacheLineContent(context);
            // Words are visited before Stash so that the state they set is what the queued
            // instruction captures.
            string value = base.VisitUsedLine(context);
            Stash();
            return value;
        }

        /// <summary>Registers the GCode program line context</summary>
        /// <param name="context">Program line context rule with a program name</param>
        public override string VisitProgramLine([NotNull] GCodeParser.ProgramLineContext context)
        {
            CacheLineContent(context);
            // The program name is the trimmed rest of the line, or empty when the line has nothing
            // after the program marker.
            ProgramName = context.progLine().restOfLine()?.GetText()?.Trim() ?? string.Empty;
            return base.VisitProgramLine(context);
        }

        /// <summary>Registers the GCode comment line context</summary>
        /// <param name="context">Comment line context rule with a comment</param>
        public override string VisitCommentLine([NotNull] GCodeParser.CommentLineContext context)
        {
            CacheLineContent(context);
            Instructions.Add(new CodeLine()
            {
                OriginalString = CurrentLine,
                IsComment = true,
                Index = Instructions.Count
            });
            return string.Empty;
        }

        /// <summary>Registers the GCode empty line context</summary>
        /// <param name="context">Empty line context rule</param>
        public override string VisitEmptyLine([NotNull] GCodeParser.EmptyLineContext context)
        {
            CacheLineContent(context);
            return base.VisitEmptyLine(context);
        }

        /// <summary>Registers the GCode flag line context</summary>
        /// <param name="context">Flag line context rule</param>
        public override string VisitFlagLine([NotNull] GCodeParser.FlagLineContext context)
        {
            CacheLineContent(context);
            string value = base.VisitFlagLine(context);
            // The flag handler runs before the line is queued, after its child nodes are visited.
            UseFlag(context.flag().untilWhiteSpace().GetText(), context.restOfLine()?.GetText());
            Instructions.Add(new CodeLine()
            {
                OriginalString = CurrentLine,
                IsComment = false,
                Index = Instructions.Count
            });
            return value;
        }

        /// <summary>Registers the GCode line number context</summary>
        /// <param name="context">Line number context rule with a whole number</param>
        public override string VisitLineNumber([NotNull] GCodeParser.LineNumberContext context)
        {
            double value = ParseNumber(context.whole()?.GetText());
            if (!double.IsNaN(value))
            {
                // An unreadable line number is dropped, so Stash falls back to the instruction
                // count.
                Arguments["N"] = value;
            }

            return base.VisitLineNumber(context);
        }

        private void CacheLineContent([NotNull] GCodeParser.LineContext context)
        {
            PreviousLine = CurrentLine;
            // The stored line is trimmed; the previous line is kept before it is overwritten.
            CurrentLine = context.GetText().Trim();
        }

        #endregion

        #endregion
    }
}
