/*
 * Catalogue items that carry replaceable settings, expose a RebuildRequired flag and can be built
 * asynchronously.
 */
using RENDALOR;
using RENDALOR.Catalogs;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Procedures.Builders;
using System.Threading.Tasks;

namespace RENDALOR.Procedures.Builders
{
    public interface IBuildable : ICataloguable
    {
        SettingsBase Settings { get; set; }
        bool RebuildRequired { get; }
        /// <summary>
        /// The cancellation token and progress both default to null, so callers may omit them; the
        /// Task yields a bool result.
        /// </summary>
        Task<bool> TryBuildAsync(System.Threading.CancellationToken? cancel = null, RENDALOR.Tasks.NormalizedProgress progress = null);
    }
}
