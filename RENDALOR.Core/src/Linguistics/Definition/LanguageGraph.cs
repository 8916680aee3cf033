/*
 * Builds a weighted language graph from syntactic functions, then scores vertices by edge depth.
 * Generator.Build prepares each complete function and adds a terminus vertex for it. It folds each
 * syntax map into a root vertex chosen by value type, then expands sub-variables into child
 * vertices whose paths end in edges to the terminus. Build and ExtractSubProperties share the
 * static _graph field, so ExtractSubProperties works only during a Build call. WeightEdges then
 * sets each edge's Depth, which SumEdges later adds up over the in-use incoming edges of vertices.
 */
using RENDALOR.Graphs;
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace RENDALOR.Linguistics.Definition
{
    public class LanguageGraph : Graph<LanguageGraphVertex, LanguageGraphEdge, LanguageGraph>
    {
        #region Generator

        public class Generator
        {
            /// <summary>
            /// Holds the graph under construction; it is replaced at the start of each Build and
            /// read by ExtractSubProperties, and being static it is shared by every caller.
            /// </summary>
            private static LanguageGraph _graph;

            /// <summary>
            /// Builds a language graph from a given list of syntactic functions
            /// </summary>
            /// <param name="functions">Collection of syntactic functions</param>
            /// <returns>New language graph</returns>
            internal static LanguageGraph Build(IEnumerable<SyntacticFunction> functions)
            {
                _graph = new LanguageGraph();

                // Incomplete functions are skipped entirely; the clones are prepared by the three
                // calls below before any vertex is built from them.
                foreach (var function in functions.Where(f => f.Complete).Select(f => f.Clone()))
                {
                    function.CleanSubVariables();
                    function.BuildTemplates();
                    function.SetVariableStates();
                    // Each function gets one terminus vertex, and the paths expanded from its maps
                    // end in edges to it.
                    LanguageGraphVertex term = new LanguageGraphVertex() { Function = function, Terminus = true };
                    _graph.AddVertex(term);

                    foreach (SyntaxMap map in function.SyntaxMaps)
                    {
                        LanguageGraphVertex mapObject = new LanguageGraphVertex(map.VariableDefinition);

                        // Roots are shared across functions: a map whose ValueType matches the
                        // runtime type of a root's current value is folded into that root instead
                        // of adding a new one, and roots with a null value never match.
                        LanguageGraphVertex existing = _graph.Roots.FirstOrDefault(p => p.Value != null && p.Value.GetType().GetTypeInfo().Equals(map.ValueType));
                        if (existing != null)
                        {
                            existing.Map(mapObject);
                            mapObject = existing;
                        }
                        else
                        {
                            _graph.AddVertex(mapObject);
                        }

                        // Runs after the merge, so a shared root takes the value of the latest
                        // map, which ExtractSubProperties then reads sub-values from.
                        mapObject.Value = map.Value;

                        ExtractSubProperties(term, mapObject);
                    }
                }

                _graph.WeightEdges();

                return _graph;
            }

            private static void ExtractSubProperties(LanguageGraphVertex terminus, LanguageGraphVertex root)
            {
                foreach (SyntaxVariableDefinition sub in root.SubVariables.Where(sub => sub.VariableInUse()))
                {
                    if (sub.VariableState == RENDALOR_VariableState.Unset) { continue; }
                    if (sub.VariableState == RENDALOR_VariableState.Ignore) { continue; }
                    if (!sub.VariableNames.Any()) { continue; }
                    // Skips a sub-variable when every one of its names is non-empty and absent
                    // from the terminus function's available names: names ["x"] with x unavailable
                    // are skipped, but ["x", ""] is kept because the empty name fails the test.
                    if (sub.VariableNames.All(subName => { return !String.IsNullOrEmpty(subName) && !terminus.Function.AvailableVariableNames.Contains(subName); })) { continue; }

                    LanguageGraphVertex merge = new LanguageGraphVertex(sub);
                    try
                    {
                        // Reads the sub-value out of the parent's value through the property key;
                        // any exception propagates and aborts the whole Build.
                        merge.Value = merge.PropertyKey.GetValue(root.Value);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    LanguageGraphVertex sibling = null;
                    // locate a neighboring sub node that has an identical key
                    while (_graph.TryGetOutEdges(root, out var out_edges))
                    {
                        foreach (LanguageGraphEdge edge in out_edges)
                        {
                            if (edge.Target?.PropertyKey?.Equals(merge.PropertyKey) == true &&
                                VerticesEligibleForMerge(edge.Target, merge) is { } type)
                            {
                                sibling = edge.Target;
                                break;
                            }
                        }
                        break;
                    }

                    if (sibling != null)
                    {
                        // A matching sibling absorbs the new vertex and is expanded again, so its
                        // children can merge with this sub-variable's children.
                        sibling.Map(merge);
                        ExtractSubProperties(terminus, sibling);
                        continue;
                    }

                    // Otherwise the new vertex becomes a child of root and is expanded
                    // depth-first.
                    _graph.AddSubVertex(merge, root, false);
                    ExtractSubProperties(terminus, merge);
                }

                // no sub vars, or still has a name, insert a terminus edge
                if (!root.SubVariables.Any() ||
                    (!String.IsNullOrEmpty(root.VariableName) &&
                    root.VariableState != RENDALOR_VariableState.Ignore))
                {
                    // Leaves get an edge to the terminus, and so do named vertices not marked
                    // Ignore even when they have children, so a named intermediate variable can
                    // also end a path.
                    _graph.AddEdge(new LanguageGraphEdge(root, terminus, 0));
                }
            }

            /// <summary>
            /// Checks whether two graph vertices may be merged and returns the most eligible type for combination
            /// </summary>
            /// <param name="existing">Existing vertex to be compared to an addition</param>
            /// <param name="merge">New vertex to be combined into the existing vertex</param>
            /// <returns>Eligibility type for combination</returns>
            private static Type VerticesEligibleForMerge(LanguageGraphVertex existing, LanguageGraphVertex merge)
            {
                // Constraint vertices merge only on equal values, whatever their declared types,
                // and the result is the existing value's runtime type.
                if (existing.VariableState == RENDALOR_VariableState.Constraint ||
                    merge.VariableState == RENDALOR_VariableState.Constraint)
                {
                    return existing.Value.Equals(merge.Value) ? existing.Value.GetType() : null;
                }

                // Otherwise the more general type wins: existing typed object and merge typed
                // string return object, while unrelated types return null and block the merge.
                if (existing.Type == merge.Type) { return existing.Type; }

                var existingType = existing.Type.GetTypeInfo();
                var mergeType = merge.Type.GetTypeInfo();
                if (existingType.IsAssignableFrom(mergeType)) { return existing.Type; }
                if (mergeType.IsAssignableFrom(existingType)) { return merge.Type; }
                
                return null;
            }
        }

        #endregion

        protected override bool AllowsParallelDefaultEdges => false;

        /// <summary>
        /// Recomputed on every access by scanning all vertices.
        /// </summary>
        internal List<LanguageGraphVertex> Terminals => Vertices.Where(v => v.Terminus).ToList();

        /// <summary>
        /// Runs in two passes: the first sets each edge's Depth to its longest distance from a
        /// terminus, and the second rewrites the edges below each root's first edges. For
        /// R-&gt;A-&gt;T with T a terminus, the first pass gives A-&gt;T 1 and R-&gt;A 2; the
        /// second calls DecrementEdges(A, 1), leaving A-&gt;T at 1.
        /// </summary>
        internal void WeightEdges()
        {
            foreach (LanguageGraphVertex terminus in Terminals)
            {
                IncrementEdges(terminus, 1);
            }

            foreach (LanguageGraphVertex root in Roots)
            {
                if (TryGetOutEdges(root, out var out_edges))
                {
                    foreach (LanguageGraphEdge edge in out_edges)
                    {
                        DecrementEdges(edge.Target, edge.Depth - 1);
                    }
                }
            }
        }

        private void IncrementEdges(LanguageGraphVertex vertex, uint depth)
        {
            if (TryGetInEdges(vertex, out var in_edges))
            {
                foreach (LanguageGraphEdge edge in in_edges)
                {
                    // Keeps the maximum, so an edge on paths to several terminals gets its longest
                    // distance; recursion continues even when the depth is not raised.
                    if (depth > edge.Depth) { edge.Depth = depth; }
                    IncrementEdges(edge.Source, depth + 1);
                }
            }
        }

        private void DecrementEdges(LanguageGraphVertex vertex, uint depth)
        {
            if (TryGetOutEdges(vertex, out var out_edges))
            {
                foreach (LanguageGraphEdge edge in out_edges)
                {
                    // Overwrites unconditionally, unlike IncrementEdges, so the countdown from the
                    // root replaces the first pass's values.
                    edge.Depth = depth;
                    // Below the out-edges of a vertex marked Ignore, the next level restarts at 0
                    // instead of continuing the countdown.
                    DecrementEdges(edge.Target, vertex.VariableState == RENDALOR_VariableState.Ignore ? 0 : depth - 1);
                }
            }
        }

        public override LanguageGraphEdge CreateDefaultEdge(LanguageGraphVertex source, LanguageGraphVertex target)
        {
            return new LanguageGraphEdge(source, target, 0);
        }

        /// <summary>
        /// Sums the edges of all children of a vertex
        /// </summary>
        /// <param name="vertex">Parent vertex</param>
        /// <returns>Total sum of edges</returns>
        internal uint SumEdges(LanguageGraphVertex vertex)
        {
            if (TryGetInEdges(vertex, out var in_edges) && in_edges != null)
            {
                // Only in-use incoming edges count: depths 2 and 3 in use plus 5 not in use sum to
                // 5.
                return in_edges.Where(v => v.InUse).Aggregate((uint)0, (current, edge) => current + edge.Depth);
            }
            return 0;
        }
        internal uint SumEdges(IEnumerable<LanguageGraphVertex> vertices)
        {
            // Adds SumEdges over each vertex; an empty sequence gives 0.
            return vertices.Aggregate((uint)0, (current, vertex) => current + SumEdges(vertex));
        }
    }
}
