using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Helpers;
using RENDALOR.Motion.Settings;
using RENDALOR.Units;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    /// <summary>
    /// Represents a group of synchronized robots.
    /// </summary>
    public class SyncGroup : Identified, IEquatable<SyncGroup>
    {
        /// <summary>
        /// The <see cref="SyncSettings"/> from which this instance was derived.
        /// </summary>
        private readonly SyncSettings _creator;

        /// <summary>
        /// Initializes an empty instance of the <see cref="SyncGroup"/> type.
        /// </summary>
        public SyncGroup()
        {
        }

        /// <summary>
        /// Initialize an instance of the <see cref="SyncGroup"/> type by a <see cref="SyncSettings"/> instance.
        /// </summary>
        /// <param name="sync">The <see cref="SyncSettings"/> instance from which to derive this instance.</param>
        public SyncGroup(SyncSettings sync)
        {
            // The source settings are kept so that Equals can treat groups built from the same
            // SyncSettings instance as equal without comparing indices.
            _creator = sync;
            var indices = new List<int>(_creator.SynchronizedProcedures.Count);

            foreach (var p in _creator.SynchronizedProcedures)
            {
                // Procedures that are not extended, that lack a "RoboTeamIndex" entry, or that
                // hold one below 1 are skipped. Indices can therefore be shorter than
                // SynchronizedProcedures, and duplicate team numbers are kept.
                if (!p.IsExtended || !p.ExtensionProperties.TryGetValue(Helpers.Linguistics.RoboTeamIndex, out int i) || i < 1)
                {
                    continue;
                }

                indices.Add(i);
            }

            // Sorting makes Indices, Flags and Identity independent of procedure order. For
            // example, teams 3 and 1 give Indices [1, 3] and the identity "1_3".
            indices.Sort();

            Indices = indices;
            // This must follow the assignment of Indices, because the flags are built from it.
            Flags = CreateFlags(Indices);
            Identity = new Identifier(string.Join("_", Indices));
        }

        /// <summary>
        /// A list of indices of the synchronized actors.
        /// </summary>
        public List<int> Indices { get; }

        /// <summary>
        /// An array of flags signalling the actors in <see cref="Indices"/>.
        /// </summary>
        public bool[] Flags { get; }

        /// <summary>
        /// Number of synchronized procedures/actors/robots.
        /// </summary>
        public int Count => Indices.Count;

        /// <summary>
        /// Create a new instance of a <see cref="SyncGroup"/> from a <see cref="SyncSettings"/> instance.
        /// </summary>
        /// <param name="sync">The <see cref="SyncSettings"/> instance from which to derive a new instance.</param>
        /// <returns>A new <see cref="SyncGroup"/> instance.</returns>
        public static SyncGroup Create(SyncSettings sync) => new(sync);

        private static bool[] CreateFlags(List<int> indices)
        {
            // The flags are one-based: team n sets flags[n - 1], and the array length equals the
            // largest team number. For example, [1, 3] gives [true, false, true].
            var flags = new bool[indices.DefaultIfEmpty().Max()];

            foreach (var index in indices)
            {
                flags[index - 1] = true;
            }

            return flags;
        }

        /// <inheritdoc />
        public bool Equals(SyncGroup other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Groups derived from the same SyncSettings instance are equal even before their
            // indices are compared.
            if (ReferenceEquals(_creator, other._creator))
            {
                return true;
            }

            return Indices.ContentEquals<int>(other.Indices);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as SyncGroup);

        /// <inheritdoc />
        public override int GetHashCode() => Indices?.Aggregate(17, (h, x) => unchecked(h * 31 + x)) ?? 0;
    }
}
