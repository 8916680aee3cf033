/*
 * Abstract base for rules that act on imported G-code lines, together with static factories that
 * build its concrete kinds. The five factory methods each return a rule through an out parameter.
 * Their attributes register them as functions that share one suite identifier. Each subclass
 * implements TryApply, which reports whether it handled a line, and IsModifier.
 */
using RENDALOR.Procedures;
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Resources;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using System;

namespace RENDALOR.Linguistics.Import.ReplacementRules
{
    public abstract class ReplacementRule
    {
        [Function("{456B6CC2-688F-4735-9101-A89FE6521D32}", "Replace Match", "Match", "", 0, "", false, null)]
        [FunctionSet("d681b845-3e43-4056-b16f-805ba6ba7d41", "Replace Match", "Match", "Replaces any instruction which matches the given text with the procedure.", 1, "", null)]
        [FunctionSuite(ReplaceComponent, "GCode Rule", "Rule", "Creates a GCode replacement rule.", 2, "GCode Rule")]
        [FunctionSubcategory("27824f0f-abd1-4b1e-a8f4-d169c7e97250")]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        public static void Replace(string match, Procedure replacement, out ReplacementRule rule)
        {
            // Builds a MatchInstruction that pairs the match text with a replacement procedure.
            rule = new MatchInstruction()
            {
                Match = match,
                Procedure = replacement
            };
        }

        [Function("{DE22340E-C54F-4140-AFFD-D09043C4DD37}", "Replace Pattern", "Pattern", "", 0, "", false, null)]
        [FunctionSet("ba986dc8-3d6b-4981-af33-1dd90eba272e", "Replace Pattern", "Pattern", "Replaces any instruction which matches the given text with a code pattern.", 2, "", null)]
        [FunctionSuite(ReplaceComponent)]
        public static void Replace(string match, string pattern, out ReplacementRule rule)
        {
            // IsArgumentBased stays false, so this rule selects instructions through
            // MatchInstruction.Matches and reports IsModifier as false.
            rule = new ReplacementPattern()
            {
                Match = match,
                Pattern = pattern,
            };
        }

        [Function("{F1481F61-5C73-4451-BC8B-3DB2DFFCEC94}", "Replace Argument", "Argument", "", 0, "", false, null)]
        [FunctionSet("e7a8382e-8168-4a60-9188-e19dbb47a678", "Replace Argument", "Argument", "Replaces any argument change with a code pattern.", 3, "", null)]
        [FunctionSuite(ReplaceComponent)]
        public static void ReplaceArgument(string argument, string pattern, out ReplacementRule rule)
        {
            // IsArgumentBased is set to true, so the argument name is used as a dictionary key on
            // each instruction's Arguments. The rule therefore reports IsModifier as true.
            rule = new ReplacementPattern()
            {
                Match = argument,
                Pattern = pattern,
                IsArgumentBased = true,
            };
        }

        [Function("{E62B543C-8B9B-454F-AF46-8FAB17F96B1E}", "Replace Speed", "Speed", "", 0, "", false, null)]
        [FunctionSet("5873088c-645e-44f3-8490-b95fdd8e82bb", "Replace Speed", "Speed", "Replaces the speed of any instruction with a matching feed rate.", 4, "", null)]
        [FunctionSuite(ReplaceComponent)]
        public static void ReplaceSpeed(double feedRate, SpeedSettings speed, out ReplacementRule rule)
        {
            // The matching is done in SetSpeed.TryApply, which compares the feed rate with a
            // tolerance rather than exact equality.
            rule = new SetSpeed()
            {
                FeedRate = feedRate,
                SpeedSettings = speed
            };
        }

        [Function("{88F20AB0-3CDE-4644-BA14-73B4EB551B15}",
            "Replace Range", "Range", "", 0, "", false, null)]
        [FunctionSet("fc156c2b-d4b8-4071-ab3f-a96bb28d6c59", "Replace Range", "Range", "Replaces a block of instructions with a given procedure.", 5, "", null)]
        [FunctionSuite(ReplaceComponent)]
        public static void Replace(int from, [Default(-1)] int to, Procedure replacement, out ReplacementRule rule)
        {
            rule = new OverrideInstruction
            {
                StartIndex = from,
                EndIndex = to,
                Procedure = replacement
            };
        }

        /// <summary>
        /// Shared by the FunctionSuite attributes of all five factories; only the first also
        /// supplies the suite's name and description.
        /// </summary>
        private const string ReplaceComponent = "{2B3497DD-AC91-4CAF-BDF2-0D6F4DC2BD07}";

        /// <summary>
        /// Returns true when the rule handled the line. It may add vertices to host, as
        /// ReplacementPattern does, or change the line in place, as SetSpeed does.
        /// </summary>
        public abstract bool TryApply(CodeLine line, Procedure host);

        /// <summary>
        /// SetSpeed always returns true here, while ReplacementPattern returns true only when it is
        /// argument-based.
        /// </summary>
        public abstract bool IsModifier { get; }
    }
}
