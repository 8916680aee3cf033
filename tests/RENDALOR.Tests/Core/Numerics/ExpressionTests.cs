using System;
using RENDALOR.Numerics.Expressions;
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
