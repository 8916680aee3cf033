/*
 * Turns a Grasshopper group into a tree of builder elements. Directly nested groups become child
 * elements, a same-named panel supplies the title and description, and the remaining loose objects
 * become inputs. The constructor runs Analyze at once, so every element exists as soon as the
 * object is built. A group whose loose parameters yield a main document parameter becomes an input
 * (AsBuilderInput is set); otherwise it is a category. The live-edit, reference and expire calls
 * pass down to every element in Elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Units.Absolute;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs
{
    public partial class ObjectBuilderGroup : IObjectBuilderElement
    {
        private static MethodInfo _getOutlineMethodInfo;

        private GH_Group Group { get; }

        /// <summary>
        /// Handed on to nested groups, nested builders and catalog items so the whole tree shares
        /// one builder.
        /// </summary>
        public IGH_ObjectBuilder Builder { get; set; }
        public List<IObjectBuilderElement> Elements { get; private set; }
        public List<ObjectBuilderGroup> NestedGroups { get; }

        public string Alias { get; set; }

        public string Description { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Captured once at construction and empty when the group has no attributes. Sorting and
        /// placing new metadata both use it.
        /// </summary>
        public RectangleF Boundary { get; }

        public ObjectBuilderInputBase AsBuilderInput { get; private set; }
        /// <summary>
        /// Set only by GetLocalInputs, during Analyze, once a main parameter is found.
        /// </summary>
        public bool IsInput => AsBuilderInput != null;
        public bool IsCategory => !IsInput;

        /// <summary>
        /// Reads a group of the builder's document: its title and description, and the inputs and
        /// nested groups it holds.
        /// </summary>
        public ObjectBuilderGroup(IGH_ObjectBuilder builder, GH_Document document, GH_Group group)
        {
            Builder = builder;
            Group = group;
            Elements = new List<IObjectBuilderElement>();
            NestedGroups = new List<ObjectBuilderGroup>();
            // A group without attributes sorts at Y = 0 among its siblings.
            Boundary = group.Attributes?.Bounds ?? RectangleF.Empty;
            Analyze(document);
        }

        public override string ToString()
        {
            // For example, Alias "Width" with Description "Beam width" on an input gives "Width:
            // Beam width (" followed by the input's text and ")".
            var typeName = AsBuilderInput != null ? $" ({AsBuilderInput})" : string.Empty;
            var desc = !string.IsNullOrEmpty(Description) ? $": {Description}" : string.Empty;

            return $@"{Alias}{desc}{typeName}";
        }
        
        protected virtual IReadOnlyList<IObjectBuilderElement> Analyze(GH_Document document)
        {
            Elements.Clear();

            var nested = new List<IGH_DocumentObject>();
            var hierarchy = new Dictionary<GH_Group, HashSet<GH_Group>>();

            // Maps each group found under Group, at any depth, to the set of groups that directly
            // contain it.
            AnalyzeGroupNesting(ref hierarchy, Group);

            foreach (var obj in Group.Objects())
            {
                var group = obj as GH_Group;

                // A count of 1 means only Group contains this group, so it is a direct child.
                // Deeper groups are reached through their own ObjectBuilderGroup.
                if (group != null && hierarchy[group].Count == 1)
                {
                    var grp = new ObjectBuilderGroup(Builder, document, group);

                    if (grp.IsInput)
                    {
                        // Input groups record this group's alias as their category.
                        grp.AsBuilderInput.Category = Alias;
                        Elements.Add(grp);
                        continue;
                    }

                    // An empty nested category is dropped. A non-empty one becomes its own element.
                    if (grp.Elements.Count <= 0) continue;
                    Elements.Add(grp);
                    continue;
                }

                var isContainedInAnotherGroup = false;
                // Objects owned by a nested group are handled by that group and must not be
                // counted twice here.
                foreach (var parent in hierarchy)
                {
                    if (parent.Key == Group) continue;
                    if (parent.Key.ObjectIDs.Contains(obj.InstanceGuid))
                    {
                        isContainedInAnotherGroup = true;
                        break;
                    }
                }
                if (isContainedInAnotherGroup)
                    continue;

                var panel = obj as GH_Panel;

                // A panel carrying the group's own nickname is the title and description panel,
                // not an input.
                if (panel != null && Equals(panel.NickName, Group.NickName))
                {
                    GetMetaDataFrom(panel);
                    continue;
                }

                nested.Add(obj);
            }

            var localInputs = GetLocalInputs(document, nested);
            if (localInputs != null && localInputs.Count > 0) Elements.AddRange(localInputs);

            // Elements are ordered top to bottom by canvas position. Inputs without a group keep
            // their place in this order but take no number.
            Elements = Elements.OrderBy(e => e.Boundary.Location.Y).ToList();

            // Only groups get a 1-based Order. For example, [group at Y=10, catalog item at Y=20,
            // group at Y=30] gives orders 1 and 2.
            var i = 0;
            foreach (var item in Elements)
            {
                var grp = item as ObjectBuilderGroup;
                if (grp == null) continue;

                ++i;
                grp.Order = i;
            }

            return Elements;
        }

        private static void AnalyzeGroupNesting(ref Dictionary<GH_Group, HashSet<GH_Group>> hierarchy, GH_Group group)
        {
            foreach (var parent in group.Objects().OfType<GH_Group>())
            {
                // The key is a contained group; the value collects the groups it sits in, so a
                // group shared by two containers ends with a count of 2.
                HashSet<GH_Group> childs;

                if (!hierarchy.TryGetValue(parent, out childs))
                {
                    childs = new HashSet<GH_Group>();
                    hierarchy[parent] = childs;
                }

                childs.Add(group);
                AnalyzeGroupNesting(ref hierarchy, parent);
            }
        }

        /// <summary>
        /// Implementation to get all inputs from the current group
        /// </summary>
        protected virtual IReadOnlyList<IObjectBuilderElement> GetLocalInputs(GH_Document document, IReadOnlyList<IGH_DocumentObject> objects)
        {
            var inputs = new List<IObjectBuilderElement>();

            var panels = objects.OfType<GH_Panel>().ToList();
            // With no alias yet and exactly one loose panel, that panel gives the title. With two
            // or more, none is used.
            if (string.IsNullOrEmpty(Alias) && panels.Count == 1)
            {
                GetMetaDataFrom(panels[0]);
            }

            var parameters = new List<RENDALOR_FloatingParameterAccessor>();
            // The first metadata object among the loose objects, if any, is shared by every
            // parameter accessor built below.
            var metadata = objects.OfType<GHC_Metadata>().FirstOrDefault();
            foreach (var obj in objects)
            {
                if (obj is GH_Panel) continue;

                var param = obj as IGH_Param;

                if (param != null)
                {
                    // Locked parameters are left out of the builder.
                    if (param.Locked) continue;

                    //Attempt to convert to builder control
                    var paramModifier = new RENDALOR_FloatingParameterAccessor(param, metadata);

                    if (paramModifier.IsEligible)
                    {
                        parameters.Add(paramModifier);
                        continue;
                    }

                    // A geometry selector with no metadata in the group gets a new metadata
                    // object. Later accessors in the same loop then receive it.
                    if (paramModifier.IsGeometrySelector && metadata == null)
                    {
                        metadata = CreateNewMetadata(document, paramModifier);
                    }

                    continue;
                }

                if (obj is IGH_ObjectBuilder builder)
                {
                    builder.Builder = Builder;
                    inputs.Add(builder);
                    continue;
                }

                var dynParam = obj as GHC_Dynamic;
                // Only unlocked dynamic objects drawn with catalog attributes become selectable
                // catalog items.
                if (dynParam == null || !(dynParam.Attributes is UI.GHCA_Catalog) || dynParam.Locked) continue;

                inputs.Add(new SelectableCatalogItem(Builder, dynParam));
            }

            if (parameters.Count > 0)
            {
                // The main parameter is the first eligible one with no incoming wires, that is,
                // the value source of the group.
                var mainParameter = parameters.FirstOrDefault(p => p.Parameter.SourceCount == 0);

                if (mainParameter != null)
                {
                    // A nickname from the main parameter fills the alias only when no panel has
                    // already set one.
                    if (string.IsNullOrEmpty(Alias) && !string.IsNullOrEmpty(mainParameter.Parameter.NickName))
                    {
                        Alias = mainParameter.Parameter.NickName;
                    }

                    var parameter = new DocumentParameter(Builder, mainParameter, metadata, Alias, Description);
                    // The first downstream eligible parameter marked as a modifier becomes the
                    // input's modifier. Its data is collected first, then its edited type is
                    // copied to the input.
                    foreach (var recipient in mainParameter.Parameter.Recipients)
                    {
                        var modifier = parameters.FirstOrDefault(p => Equals(p.Parameter, recipient) && p.IsModifier);
                        if (modifier == null) continue;

                        ((IGH_ActiveObject)modifier.Parameter).CollectData();
                        parameter.Modifier = modifier;

                        //Sync types to param
                        parameter.Parameter.EditedType = modifier.EditedType;
                        break;
                    }

                    // With no wired modifier, an Absolute-typed main parameter gets a standalone
                    // absolute modifier.
                    if (parameter.Modifier == null && typeof(RENDALOR.Units.Absolute.Absolute).IsAssignableFrom(mainParameter.EditedType))
                    {
                        parameter.Modifier = new RENDALOR_FloatingParameterAccessor(new AbsoluteParameter(), null);
                    }

                    AsBuilderInput = parameter;
                    inputs.Add(parameter);
                }
            }
        
            return inputs;
        }

        protected virtual void GetMetaDataFrom(GH_Panel panel)
        {
            // defines name and description for the button
            if (string.IsNullOrEmpty(Alias)) Alias = panel.NickName;
            Description = panel.UserText;
        }

        private GHC_Metadata CreateNewMetadata(GH_Document document, RENDALOR_FloatingParameterAccessor associatedParameter)
        {
            GHC_Metadata metadata;

            //expire layout to calculate new size
            associatedParameter.Parameter.Attributes.ExpireLayout();
            associatedParameter.Parameter.Attributes.PerformLayout();

            metadata = (GHC_Metadata)Grasshopper.Instances.ComponentServer.EmitObject(GHC_Metadata.Id);
            // The metadata is added to the document and to this group. A later analysis of the
            // group then finds it among the loose objects.
            document.AddObject(metadata, false);
            associatedParameter.Metadata = metadata;
            metadata.Attributes.PerformLayout();
            Group.AddObject(metadata.InstanceGuid);

            // Placed 30 units left of the group's left edge and 20 below its top, from the
            // boundary captured at construction.
            metadata.Attributes.Pivot = new PointF(Boundary.Left - 30, Boundary.Top + 20);
            metadata.Attributes.ExpireLayout();
            return metadata;
        }

        #region InputBuilderElement implementation
        /// <summary>
        /// Passes the call to each element; nested groups pass it on again, so it reaches the whole
        /// tree.
        /// </summary>
        public void OnLiveEditEnabled()
        {
            foreach (var element in Elements)
            {
                element.OnLiveEditEnabled();
            }
        }

        public void OnLiveEditDisabled()
        {
            foreach (var element in Elements)
            {
                element.OnLiveEditDisabled();
            }
        }

        public void RegisterReferencedRhinoObjects(GH_GuidTable table, IGH_ObjectBuilder builder)
        {
            foreach (var element in Elements)
            {
                element.RegisterReferencedRhinoObjects(table, builder);
            }
        }

        /// <summary>
        /// Each element expires with the same recompute flag.
        /// </summary>
        public void Expire(bool recompute)
        {
            foreach (var element in Elements)
            {
                element.Expire(recompute);
            }
        }
        #endregion
    }
}
