/*
 * Builds a tree of Expression objects from a parse tree of the expression grammar by overriding
 * the visitor generated for it. Operator rules turn their child inputs into operation nodes, and
 * number, measurement and pi rules make Number leaves. Keyword rules such as sqrt or cos return
 * function nodes with no operand, which VisitFunctional fills in from the bracketed expression. A
 * comparison returns a ConditionalExpression whose two branches VisitConditional assigns
 * afterwards. A leading minus becomes a Negate wrapper in the bracketed, functional and atomic
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENDALOR.Logic;
using Antlr4.Runtime.Misc;
using RENDALOR.Units;

namespace RENDALOR.Numerics.Expressions
{
    internal class RENDALOR_ExpressionVisitor : RENDALOR_ExpressionGrammarBaseVisitor<Expression>
    {
        /// <summary>
        /// Picks the relationship from the runtime type of the comparator context, so every
        /// comparator alternative in the grammar needs an entry here; the indexer lookup in
        /// VisitComparison throws KeyNotFoundException for a type not listed.
        /// </summary>
        private static readonly Dictionary<Type, LogicalRelationship> LogicalRelationshipTypeSwitch 
            = new Dictionary<Type, LogicalRelationship>
        {
            {typeof(RENDALOR_ExpressionGrammarParser.LessThanContext), LogicalRelationship.LessThan},
            {typeof(RENDALOR_ExpressionGrammarParser.GreaterThanContext), LogicalRelationship.GreaterThan},
            {typeof(RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext), LogicalRelationship.LessThanOrEqual},
            {typeof(RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext), LogicalRelationship.GreaterThanOrEqual},
            {typeof(RENDALOR_ExpressionGrammarParser.EqualContext), LogicalRelationship.Equal},
            {typeof(RENDALOR_ExpressionGrammarParser.NotEqualContext), LogicalRelationship.NotEqual}
        };

        public override Expression VisitBracketed(
            [NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context)
        {
            Expression returnVal = VisitCompleteStatement(context.completeStatement());
            // A single optional minus negates the whole bracketed statement, for example -(a+b)
            // becomes Negate(a+b).
            if (context.MINUS() != null)
                returnVal = new Negate(returnVal);
            return returnVal;

        }

        public override Expression VisitExponential(
            [NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context)
        {
            // Exponentials need special handling: each further input becomes the exponent of the expression built so far,
            // and the recursive input is the final exponent.
            Exponential returnVal = new Exponential(VisitExponentialInput(context.exponentialInput(0)));
            List<RENDALOR_ExpressionGrammarParser.ExponentialInputContext> remainingExponents = context.exponentialInput().ToList();
            int index = 1;

            // Nests to the left: for inputs a, b and recursive input c, the loop gives
            // Exponential(Exponential(a) with Exponent b), and the last step sets its Exponent to
            // c, so (a^b)^c. The list is only used for its Count.
            while (index < remainingExponents.Count)
            {
                returnVal.Exponent = VisitExponentialInput(context.exponentialInput(index));
                returnVal = new Exponential(returnVal);
                index++;
            }
            returnVal.Exponent = VisitExponentialInputRecur(context.exponentialInputRecur());
            return returnVal;
        }

        public override Expression VisitFunctional(
            [NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context)
        {
            // The keyword visit returns a node without an operand, so BaseValue must be set here
            // before the node is used.
            Expression headFunction =  VisitFunctionKW(context.functionKW());
            headFunction.BaseValue =  VisitExpression(context.expression());
            // The minus negates the function's result, so -cos(x) is Negate(cos(x)) rather than
            // cos(-x).
            if (context.MINUS() != null)
                return new Negate(headFunction);
            return headFunction;
        }

        public override Expression VisitConditional(
            [NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context)
        {
            // The cast holds because VisitComparison always returns a ConditionalExpression; the
            // first statement becomes BaseValue and the second Alternative.
            ConditionalExpression newCond = (ConditionalExpression)VisitComparison(context.comparison());
            newCond.BaseValue = VisitCompleteStatement(context.completeStatement(0));
            newCond.Alternative = VisitCompleteStatement(context.completeStatement(1));
            return newCond;
        }

        public override Expression VisitComparison(
            [NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context)
        {
            Expression left = VisitExpression(context.expression(0));
            Expression right = VisitExpression(context.expression(1));
            Comparator newComparator = new Comparator()
            {
                LogicalRelationship = LogicalRelationshipTypeSwitch[context.comparator().GetType()],
                A = left,
                B = right
            };
            // The same left and right objects go to both the comparator and the conditional
            // without cloning, so they are shared between the two. VisitConditional sets BaseValue
            // and Alternative on this node afterwards.
            return new ConditionalExpression(null, null, newComparator, left, right);
        }

        public override Expression VisitMultiplication(
            [NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context)
        {
            // Only two operands here: the first input and the recursive rest, which holds any
            // further factors.
            return new Multiplication(VisitMultInput(context.multInput()), VisitMultInputRecur(context.multInputRecur()));
        }

        public override Expression VisitDivision(
            [NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context)
        {
            Division returnVal = new Division(VisitDivInput(context.divInput(0)));
            List<RENDALOR_ExpressionGrammarParser.DivInputContext> inputs = context.divInput().ToList();
            int index = 1;
            // Same left-nesting as exponentials: inputs a, b and recursive input c give
            // Division(Division(a) with Divisor b) with Divisor c, that is (a/b)/c.
            while (index < inputs.Count)
            {
                returnVal.Divisor = VisitDivInput(context.divInput(index));
                returnVal = new Division(returnVal);
                index++;
            }

            returnVal.Divisor = VisitDivInputRecur(context.divInputRecur());
            return returnVal;
        }

        public override Expression VisitAddition(
            [NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context)
        {
            return new Addition(VisitAddInput(context.addInput()),VisitAddInputRecur(context.addInputRecur()));
        }

        public override Expression VisitSubtraction(
            [NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context)
        {
            Subtraction subtractionAlternative = new Subtraction(VisitSubInput(context.subInput(0)));
            List<RENDALOR_ExpressionGrammarParser.SubInputContext> subtractions = context.subInput().ToList();
            int index = 1;

            // Unlike division there is no recursive input, so the last listed input is the final
            // Subtrahend. For a-b-c (three inputs): at index 1 b is set and the node is wrapped;
            // at index 2 c is set and the loop ends without wrapping, giving (a-b)-c.
            while (index < subtractions.Count)
            {
                subtractionAlternative.Subtrahend = VisitSubInput(context.subInput(index));
                //The recursively builds Subtraction operations from A to B until the inputs run out
                if(index != subtractions.Count - 1) 
                    subtractionAlternative = new Subtraction(subtractionAlternative);
                index++;
            }
            return subtractionAlternative;
        }

        /// <summary>
        /// Turns a measurement written with its unit into a number expression
        /// </summary>
        public override Expression VisitMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context)
        {
            // The whole text, number and unit together, is handed to MeasurementFromString.
            return new Number(Units.Helpers.MeasurementFromString(context.GetText()));
        }

        public override Expression VisitAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context)
        {
            // The default visitor visits the children and returns their aggregate result, which is
            // the value of the atom without its signs.
            Expression returnVal = base.VisitAtomic(context);
            // Minus signs cancel in pairs: "--x" has two and gives x, and "---x" has three and
            // gives a single Negate(x).
            if(context.MINUS() != null)
                if(context.MINUS().Length % 2 == 0)
                    return returnVal;
                else
                    return new Negate(returnVal);
            return returnVal;
        }
        
        #region Rules

        public override Expression VisitScientificNotation(
            [NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context)
        {
            // Commas are read as decimal points, and a leading "0" is added so text such as ".5"
            // or ",5" parses as 0.5; parsing uses the invariant culture.
            return new Number(double.Parse("0" + context.GetText().Replace(',', '.'), CultureInfo.InvariantCulture));
        }

        public override Expression VisitVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context)
        {
            // The identifier's text becomes the variable name; the second argument is passed as
            // null.
            return new Variable(context.id().GetText(), null);
        }

        public override Expression VisitNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context)
        {
            // Same parsing as scientific notation: "3,25" becomes "03.25" and then 3.25, and the
            // "0" prefix does not change "5", which becomes "05" and parses as 5.
            return new Number(double.Parse("0" + context.GetText().Replace(',', '.'), CultureInfo.InvariantCulture));
        }

        public override Expression VisitSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context)
        {
            // Made without an operand; VisitFunctional sets its BaseValue from the bracketed
            // expression.
            return new SquareRoot();
        }

        public override Expression VisitPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context)
        {
            // Pi is stored as a plain scalar Number with the double value of Math.PI.
            return new Number(Math.PI);
        }

        public override Expression VisitCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context)
        {
            // As with the other trigonometric keywords, only the function kind is fixed here and
            // the operand is assigned in VisitFunctional.
            return new TrigonometricExpression(TrigonometricFunction.Cos);
        }

        public override Expression VisitAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context)
        {
            return new TrigonometricExpression(TrigonometricFunction.Acos);
        }

        public override Expression VisitSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context)
        {
            return new TrigonometricExpression(TrigonometricFunction.Sin);
        }

        public override Expression VisitAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context)
        {
            return new TrigonometricExpression(TrigonometricFunction.Asin);
        }

        public override Expression VisitTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context)
        {
            return new TrigonometricExpression(TrigonometricFunction.Tan);
        }

        public override Expression VisitAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context)
        {
            return new TrigonometricExpression(TrigonometricFunction.Atan);
        }

        #endregion

    }
}
