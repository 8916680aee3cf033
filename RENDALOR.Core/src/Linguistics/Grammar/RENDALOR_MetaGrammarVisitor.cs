/*
 * Walks an ANTLR parse tree of the metagrammar and builds a MetaTemplate from it, asking the
 * template to build itself after each statement's children have been visited. Leaf visitors
 * (variable, string, link) push a new argument onto a shared stack. Compound visitors (optional,
 * swappable, array, group) push their own object, visit each child and pop it into their Values.
 * An argument is treated as top-level and moved into MetaTemplate.Arguments only when the stack
 * holds nothing else, so nesting follows stack depth rather than parameters. The text-returning
 * visitors yield identifiers and unquoted literals, and the structural ones return null.
 */
using System.Collections.Generic;
using Antlr4.Runtime.Misc;
using RENDALOR.Helpers;

namespace RENDALOR.Linguistics.Grammar
{
    internal class RENDALOR_MetaGrammarVisitor : RENDALOR_MetagrammarParserBaseVisitor<string>
    {
        public override string VisitStatement(RENDALOR_MetagrammarParser.StatementContext context)
        {
            // Children are visited first, so the template builds only after every argument of the
            // statement has been collected.
            base.VisitStatement(context);
            MetaTemplate?.BuildTemplate();
            return DefaultResult;
        }

        public override string VisitCodeBlock(RENDALOR_MetagrammarParser.CodeBlockContext context)
        {
            // Code blocks skip the argument stack and go straight into the template, so they are
            // never nested inside another argument.
            MetaTemplate.Arguments.Add(new RENDALOR_MetaCodeBlock());
            return DefaultResult;
        }

        public override string VisitSingleArgument(RENDALOR_MetagrammarParser.SingleArgumentContext context)
        {
            // The visited argument pushes itself. A count of one means nothing encloses it, so it
            // is popped into the template; otherwise it is left for the enclosing compound
            // argument to pop.
            Visit(context.completeArgument());
            if (_curArgumentStack.Count == 1)
            {
                MetaTemplate.Arguments.Add(_curArgumentStack.Pop());
            }
            return DefaultResult;
        }

        public override string VisitOptionalArgument(RENDALOR_MetagrammarParser.OptionalArgumentContext context)
        {
            // The placeholder raises the stack depth, so a compound argument visited inside sees a
            // count above one and stays on the stack instead of adding itself to the template.
            _curArgumentStack.Push(new RENDALOR_MetaSyntaxString());
            Visit(context.arg());
            var val = _curArgumentStack.Pop();
            val.Optional = true;
            // Discards the placeholder. An empty stack now means this optional argument is
            // top-level; otherwise it is pushed back for the enclosing compound argument to pop.
            _curArgumentStack.Pop();
            if (_curArgumentStack.Count == 0)
            {
                MetaTemplate.Arguments.Add(val);
            }
            else
            {
                _curArgumentStack.Push(val);
            }
            return DefaultResult;
        }

        public override string VisitSwappableArgument(RENDALOR_MetagrammarParser.SwappableArgumentContext context)
        {
            var swappableArg = new RENDALOR_MetaSwappableArgument();
            _curArgumentStack.Push(swappableArg);
            var argList = context.arg();
            // Each child visit is expected to leave one argument on top, which is popped straight
            // into Values, so the swappable argument is back on top before the next child.
            for (var argInd = 0; argInd < argList.Length; argInd++)
            {
                Visit(argList[argInd]);
                swappableArg.Values.Add(_curArgumentStack.Pop());
            }
            // Only this argument remains on the stack, so it has no enclosing argument and belongs
            // in the template.
            if (_curArgumentStack.Count == 1)
            {
                MetaTemplate.Arguments.Add(_curArgumentStack.Pop());
            }
            return DefaultResult;
        }

        public override string VisitArrayArgument(RENDALOR_MetagrammarParser.ArrayArgumentContext context)
        {
            // With no separator clause the separator is left null.
            var separatorStr = context.arrayArgSeparator()?.str();
            var arrayArg = new RENDALOR_MetaArrayArgument { ArraySeparator = separatorStr == null ? null : Visit(separatorStr) };
            _curArgumentStack.Push(arrayArg);
            var argList = context.arg();
            for (var argInd = 0; argInd < argList.Length; argInd++)
            {
                Visit(argList[argInd]);
                arrayArg.Values.Add(_curArgumentStack.Pop());
            }
            if (_curArgumentStack.Count == 1)
            {
                MetaTemplate.Arguments.Add(_curArgumentStack.Pop());
            }
            return DefaultResult;
        }

        public override string VisitGroupArgument(
            [NotNull]
            RENDALOR_MetagrammarParser.GroupArgumentContext context)
        {
            // Children are collected in source order. The stack handling matches the swappable and
            // array visitors.
            var groupArg = new RENDALOR_MetaGroupArgument();
            _curArgumentStack.Push(groupArg);
            var argList = context.arg();
            for (var argInd = 0; argInd < argList.Length; argInd++)
            {
                Visit(argList[argInd]);
                groupArg.Values.Add(_curArgumentStack.Pop());
            }
            if (_curArgumentStack.Count == 1)
            {
                MetaTemplate.Arguments.Add(_curArgumentStack.Pop());
            }
            // The validation method is attached after the group may already have moved into the
            // template; groupArg still refers to the same object either way.
            VisitValidationMethod(context.validationMethod(), groupArg);
            return DefaultResult;
        }

        public override string VisitVariableArgument(RENDALOR_MetagrammarParser.VariableArgumentContext context)
        {
            // InlineOverride and IsStateChange depend only on whether the optional force-inline
            // and state-change clauses are present.
            var varArg = new RENDALOR_MetaCompleteArgument
            {
                Name = Visit(context.variable()),
                VariableType = Visit(context.type()),
                InlineOverride = context.forceInline() != null,
                IsStateChange = context.stateChange() != null
            };
            if (context.targetMethod() != null)
            {
                varArg.MethodName = context.targetMethod().qualifiedMethod().methodName().ID().GetText();
                // Trailing dots are trimmed from the namespace text, so "Foo.Bar." becomes
                // "Foo.Bar". With no namespace this is an empty string, not null.
                varArg.MethodNamespace = context.targetMethod().qualifiedMethod().methodNamespace() == null
                    ? string.Empty
                    : context.targetMethod().qualifiedMethod().methodNamespace().GetText().TrimEnd('.');
            }
            if (context.separatorStr() != null)
            {
                varArg.ArraySeparator = Visit(context.separatorStr().str());
                if (context.separatorStr().whole() != null)
                {
                    // The count is read only when a separator clause exists. int.Parse throws if
                    // the digits exceed the int range.
                    varArg.ArrayCount = int.Parse(context.separatorStr().whole().GetText());
                }
            }
            if (context.defaultValue() != null)
            {
                varArg.DefaultValue = Visit(context.defaultValue().str());
            }

            foreach (var curStr in context.str())
            {
                var curSyntax = new RENDALOR_MetaSyntaxString
                {
                    Optional = curStr.GetType() == typeof(RENDALOR_MetagrammarParser.OptionalStringContext),
                    Text = Visit(curStr),
                };
                // The string at child index 1 of this node becomes PreSyntax; any other becomes
                // PostSyntax, and if several do, the last one wins.
                if (context.children.IndexOf(curStr) == 1)
                {
                    varArg.PreSyntax = curSyntax;
                }
                else
                {
                    varArg.PostSyntax = curSyntax;
                }
            }
            // A variable argument never adds itself to the template. VisitSingleArgument or the
            // enclosing compound argument pops it.
            _curArgumentStack.Push(varArg);
            VisitValidationMethod(context.validationMethod(), varArg);
            return DefaultResult;
        }

        public override string VisitStringArgument(RENDALOR_MetagrammarParser.StringArgumentContext context)
        {
            var isOptionalString = context.str() is RENDALOR_MetagrammarParser.OptionalStringContext;
            var valid = context.validationMethod();
            // A validation method makes the string optional even when it was written as a fixed
            // string.
            var optional = isOptionalString || valid != null;
            var arg = new RENDALOR_MetaSyntaxString
            {
                Optional = optional,
                Text = Visit(context.str())
            };
            if (valid != null)
            {
                VisitValidationMethod(valid, arg);
            }
            _curArgumentStack.Push(arg);
            return DefaultResult;
        }

        public override string VisitLinkArgument(RENDALOR_MetagrammarParser.LinkArgumentContext context)
        {
            var linkArg = new RENDALOR_MetaLinkSyntax(Visit(context.link().str()))
            {
                // Hyphen markers before or after the link text decide whether a link is required
                // at the start or end.
                RequiresLinkAtStart = context.link().preHyphen() != null,
                RequiresLinkAtEnd = context.link().postHyphen() != null
            };
            _curArgumentStack.Push(linkArg);
            return DefaultResult;
        }

        internal void VisitValidationMethod(RENDALOR_MetagrammarParser.ValidationMethodContext context, IHAL_MetaSyntaxArgument argument)
        {
            if (context == null)
            {
                return;
            }
            // An absent ID passes an empty string. An absent method name or namespace passes null,
            // and a present namespace loses its trailing dots.
            argument.SetValidationMethod(
                context.ID()?.GetText() ?? string.Empty,
                context.qualifiedMethod()?.methodName().ID()?.GetText(),
                context.qualifiedMethod()?.methodNamespace()?.GetText().TrimEnd('.'));
        }

        /// <summary>
        /// Shared by all visits. The count checks rely on it being empty whenever a new top-level
        /// argument starts.
        /// </summary>
        private readonly Stack<IHAL_MetaSyntaxArgument> _curArgumentStack =
            new Stack<IHAL_MetaSyntaxArgument>();

        internal MetaTemplate MetaTemplate { get; } = new MetaTemplate();

        private static string StripQuotes(string input)
        {
            // With both quotes present, "\"abc\"" (length 5) gives Substring(1, 3), which is abc.
            return input.Substring(input.StartsWith("\"") ? 1 : 0, input.Length - (input.EndsWith("\"") ? 2 : 1));
        }

        /// <summary>
        /// Structural visitors return this null; only identifier and string visitors produce text.
        /// </summary>
        protected override string DefaultResult => null;

        public override string VisitVariable(RENDALOR_MetagrammarParser.VariableContext context)
        {
            return context.ID().GetText();
        }

        public override string VisitType(RENDALOR_MetagrammarParser.TypeContext context)
        {
            return context.ID().GetText();
        }

        public override string VisitFixedString(RENDALOR_MetagrammarParser.FixedStringContext context)
        {
            return StringHelpers.RemoveEscapedQuotes(StripQuotes(context.STRING_LITERAL().GetText()));
        }

        public override string VisitOptionalString(RENDALOR_MetagrammarParser.OptionalStringContext context)
        {
            // Returns the same text as a fixed string; callers read optionality from the context
            // type instead.
            return StringHelpers.RemoveEscapedQuotes(StripQuotes(context.STRING_LITERAL().GetText()));
        }
    }
}
