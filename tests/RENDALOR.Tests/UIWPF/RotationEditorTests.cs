using RENDALOR.UI.WPF.ViewModels.Editors.Spatial;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    public class RotationEditorTests
    {
        [Fact]
        public void The_selected_formalism_is_the_one_being_edited()
        {
            var editor = new VM_RotationEditor();

            Assert.Equal(VM_RotationEditor.Formalism.Euler, editor.EditionFormalism);
            Assert.Equal("Euler", editor.SelectedFormalism.Value);
        }
    }
}
