using System.Collections.Generic;
using System.Drawing;
using RENDALOR.TelteRa.Grasshopper1.UI;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    public class DisplayHelperTests
    {
        [Fact]
        public void ButtonSizedByItsTextKeepsItsWidthWhenStacked()
        {
            var font = new Font(FontFamily.GenericSansSerif, 8);
            var button = new GHUI_Button(GHUI_ButtonMode.Press, "Play", "Plays.", 0, 0, 0, 20, "Play", font, 8, Color.Black, Color.Gray, Color.White);
            var width = button.Zone.Width;

            var stack = new List<GHUI_Button> { button }.RelocateStack(new PointF(10, 5));

            Assert.True(width > 0);
            Assert.Equal(new RectangleF(10, 5, width, 20), button.Zone);
            Assert.Equal(width, stack.Width);
        }

        [Fact]
        public void HorizontalStackIsAsTallAsTheTallestButton()
        {
            var buttons = new List<GHUI_Button>
            {
                new GHUI_Button(GHUI_ButtonMode.Press, "A", "A.", 0, 50, 30, 20, "A", null, 8, Color.Black, Color.Gray, Color.White),
                new GHUI_Button(GHUI_ButtonMode.Press, "B", "B.", 0, 70, 30, 25, "B", null, 8, Color.Black, Color.Gray, Color.White)
            };

            var stack = buttons.HorizontalStack();

            Assert.Equal(new RectangleF(1, 50, 60, 25), stack);
        }
    }
}
