using System;
using RENDALOR.Alerts;
using RENDALOR.Numerics.Expressions;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Core.Numerics
{
    public class ExpressionTests
    {
        [Fact]
        public void Expression_with_variables_is_parsed_and_evaluated()
        {
            var container = new ExpressionContainer { ExpressionText = "2*x+sin(y)" };
            container.EvaluateSyntax();

            Assert.True(container.IsValid);
            Assert.True(container.Expression.AssignVariableValue("x", 3));
            Assert.True(container.Expression.AssignVariableValue("y", Math.PI / 2));
            Assert.Equal(7, container.Expression.Evaluate().Value, 9);
        }

        [Fact]
        public void Decimal_point_is_read_alike_in_every_culture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var container = new ExpressionContainer { ExpressionText = "0.5*x+1.25" };
                container.EvaluateSyntax();

                Assert.True(container.Expression.AssignVariableValue("x", 2));
                Assert.Equal(2.25, container.Expression.Evaluate().Value, 9);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Powers_of_a_measurement_are_refused()
        {
            // A length squared or rooted is no length, so the unit cannot be kept.
            var squared = ExpressionContainer.SafelyParse("(3mm)^2", out _);
            Assert.Throws<ArgumentInvalidAlert>(() => squared.Evaluate());
            Assert.Throws<ArgumentInvalidAlert>(() => new SquareRoot(new Number((mm)9)).Evaluate());

            Assert.Equal(9, ExpressionContainer.SafelyParse("3^2", out _).Evaluate().Value, 9);
            Assert.Equal(3, new SquareRoot(new Number(9)).Evaluate().Value, 9);
        }

        [Fact]
        public void Malformed_expression_is_reported()
        {
            var container = new ExpressionContainer { ExpressionText = "2*(x+" };
            container.EvaluateSyntax();

            Assert.False(container.IsValid);
            Assert.IsType<AggregateException>(container.LastParseException);
            Assert.Null(container.Expression);
        }
    }
}
