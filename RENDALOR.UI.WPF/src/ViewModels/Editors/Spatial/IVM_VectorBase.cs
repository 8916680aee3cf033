using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    /// <summary>
    /// An editor of a vector value shown as components; a component edited calls back to rebuild the vector.
    /// </summary>
    public interface IVM_VectorBase : IVM_VariableUnit
    {
        void RebuildFromComponents();
    }

    /// <summary>
    /// An editor of a rotation in one formalism (matrix, Euler angles, axis-angle, quaternion).
    /// </summary>
    public interface IVM_RotationFormalismEditor
    {
        RENDALOR.Numerics.Quaternion GetQuaternion();
    }
}
