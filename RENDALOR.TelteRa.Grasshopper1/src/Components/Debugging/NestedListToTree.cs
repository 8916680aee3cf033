/*
 * Converts nested object lists into a Grasshopper DataTree whose branch paths record each leaf's
 * position in the nesting.
 */
using Grasshopper;
using Grasshopper.Kernel.Types;
using System.Collections;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Debugging
{
    using Grasshopper.Kernel.Data;

    public class NestedListToTree
    {
        public static void ListOfListsToTree(List<object> lists, out DataTree<object> tree)
        {
            tree = new DataTree<object>();

            GetBranchInformation(lists, new List<int>(), tree);

        }

        /// <summary>
        /// Items wrapped in GH_ObjectWrapper are unwrapped first. Any IEnumerable&lt;object&gt;
        /// becomes a sub-branch with its index appended, and everything else is added at the
        /// current path. For [a, [b, c]], a goes to path {} and b and c go to {1}. Strings and
        /// lists of value types are not IEnumerable&lt;object&gt;, so each stays one leaf.
        /// </summary>
        private static void GetBranchInformation(IEnumerable<object> objects, List<int> previousBranch, DataTree<object> tree)
        {
            object current = null;
            object next = null;

            var index = 0;

            using (var innerEnumerator = objects.GetEnumerator())
            {
                while (innerEnumerator.MoveNext())
                {
                    current = innerEnumerator.Current;

                    next = current is GH_ObjectWrapper wrapper ? wrapper.Value : current;

                    var enumerable = next as IEnumerable<object>;

                    if (enumerable != null)
                    {
                        GetBranchInformation(enumerable, new List<int>(previousBranch) { index }, tree);
                    }
                    else
                    {
                        tree.Add(next, new GH_Path(previousBranch.ToArray()));
                    }

                    index++;
                }
            }
        }
    }
}
