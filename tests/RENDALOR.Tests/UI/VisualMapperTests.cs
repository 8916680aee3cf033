using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using Xunit;

namespace RENDALOR.Tests.UI {
    public class VisualMapperTests {
        public class Shape : IIdentifiable {
            public Identifier Identity => null;
            public bool Equals(IIdentifiable other) => ReferenceEquals(this, other);
            public bool Equals(Identifier other) => false;
        }

        public class Circle : Shape { }

        public class Label : Shape { }

        public class ShapeVisual : VisualBase<Shape> {
            public override bool CanBeOptimized { get; protected set; }
            public override bool TryOptimize(IShell parentShell = null) => false;
        }

        public class LabelVisual : ShapeVisual { }

        [Fact]
        public void MapperCreatesTheVisualRegisteredForTheObjectOrItsBaseType() {
            Assert.True(VisualMapperBase.Register(typeof(ShapeVisual), new[] { typeof(Shape) }));
            Assert.True(VisualMapperBase.Register(typeof(LabelVisual), new[] { typeof(Label) }));
            Assert.False(VisualMapperBase.Register(typeof(string), new[] { typeof(Circle) }));
            var mapper = new VisualMapper();
            var circle = new Circle();
            var label = new Label();

            Assert.True(mapper.Add(circle, false));
            Assert.True(mapper.Add(label, false));

            Assert.True(mapper.TryGetVisual(circle, out var circleVisual));
            Assert.IsType<ShapeVisual>(circleVisual);
            Assert.Same(circle, circleVisual.Represented);
            Assert.Same(mapper, circleVisual.Mapper);
            Assert.True(mapper.TryGetVisual(label, out var labelVisual));
            Assert.IsType<LabelVisual>(labelVisual);
        }

        [Fact]
        public void MapperCachesNothingForAnUnregisteredType() {
            var mapper = new VisualMapper();
            var other = new Other();

            Assert.False(mapper.Add(other, false));
            Assert.False(mapper.TryGetVisual(other, out _));
        }

        [Fact]
        public void ClearingAMapperRemovesItsVisuals() {
            Assert.True(VisualMapperBase.Register(typeof(ShapeVisual), new[] { typeof(Shape) }));
            var mapper = new VisualMapper();
            var shape = new Shape();
            Assert.True(mapper.Add(shape, false));

            mapper.Clear();

            Assert.False(mapper.TryGetVisual(shape, out _));
        }

        public class Other : IIdentifiable {
            public Identifier Identity => null;
            public bool Equals(IIdentifiable other) => ReferenceEquals(this, other);
            public bool Equals(Identifier other) => false;
        }
    }
}
