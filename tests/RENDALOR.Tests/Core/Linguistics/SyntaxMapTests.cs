using System.Reflection;
using RENDALOR.Linguistics.Definition;
using Xunit;

namespace RENDALOR.Tests.Core.Linguistics
{
    public class SyntaxMapTests
    {
        private class Named : Identified
        {
            public Named(string alias) : base(alias) { }
        }

        [Fact]
        public void NewMapIsNamedAfterItsValueTypeOrTakesTheValuesIdentity()
        {
            var plain = new SyntaxMap(1.5, typeof(double).GetTypeInfo());
            var value = new Named("speed");
            var named = new SyntaxMap(value, typeof(Named).GetTypeInfo());

            Assert.Equal(typeof(double).GetTypeInfo(), plain.VariableDefinition.TypeOverride);
            Assert.Equal("Double", plain.Identity.Alias);
            Assert.Same(value.Identity, named.Identity);
        }
    }
}
