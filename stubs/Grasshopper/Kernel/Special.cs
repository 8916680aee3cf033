// Stand-in for Grasshopper (the host program), not the real one: the special objects (sliders, toggles, buttons, panels,
// value lists, swatches, groups, clusters) and the placeholders the host puts in place of objects it cannot load.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    /// <summary>A special parameter that makes its own data from its state.</summary>
    public abstract class GH_SpecialParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_SpecialParam(string name, string nickname, string description) : base(new GH_InstanceDescription(name, nickname, description, "Params", "Input")) { }
        protected abstract IEnumerable<T> Values { get; }
        protected override void CollectVolatileData_Custom() => m_data.AppendRange(Values, new GH_Path(0));
        protected void Changed()
        {
            ExpireSolution(false);
        }
    }

    public class GH_NumberSlider : GH_SpecialParam<GH_Number>
    {
        public GH_NumberSlider() : base("Number Slider", "Slider", "Numeric slider for single values") { }
        public override Guid ComponentGuid => new Guid("57da07bd-ecab-415d-9d86-af36d7073abc");
        public GH_SliderBase Slider { get; } = new GH_SliderBase();
        public decimal CurrentValue => Slider.Value;
        public bool SetSliderValue(decimal value) { Slider.Value = value; Changed(); return true; }
        protected override IEnumerable<GH_Number> Values => new[] { new GH_Number((double)CurrentValue) };
        public override bool Write(GH_IWriter writer)
        {
            writer.SetDecimal("Min", Slider.Minimum); writer.SetDecimal("Max", Slider.Maximum); writer.SetDecimal("Value", Slider.Value);
            writer.SetInt32("Digits", Slider.DecimalPlaces); writer.SetInt32("Accuracy", (int)Slider.Type);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("Min")) Slider.Minimum = reader.GetDecimal("Min");
            if (reader.ItemExists("Max")) Slider.Maximum = reader.GetDecimal("Max");
            if (reader.ItemExists("Digits")) Slider.DecimalPlaces = reader.GetInt32("Digits");
            if (reader.ItemExists("Accuracy")) Slider.Type = (GH_SliderAccuracy)reader.GetInt32("Accuracy");
            if (reader.ItemExists("Value")) Slider.Value = reader.GetDecimal("Value");
            return base.Read(reader);
        }
    }

    public class GH_BooleanToggle : GH_SpecialParam<GH_Boolean>
    {
        bool _value;
        public GH_BooleanToggle() : base("Boolean Toggle", "Toggle", "Boolean (true/false) toggle") { }
        public override Guid ComponentGuid => new Guid("2e78987b-9dfb-42a2-8b76-3923ac8bd91a");
        public bool Value { get => _value; set { if (_value == value) return; _value = value; Changed(); } }
        protected override IEnumerable<GH_Boolean> Values => new[] { new GH_Boolean(_value) };
        public override bool Write(GH_IWriter writer) { writer.SetBoolean("ToggleValue", _value); return base.Write(writer); }
        public override bool Read(GH_IReader reader) { reader.TryGetBoolean("ToggleValue", ref _value); return base.Read(reader); }
    }

    public class GH_ButtonObject : GH_SpecialParam<GH_Boolean>
    {
        bool _down;
        public GH_ButtonObject() : base("Button", "Button", "Button object with two values") { }
        public override Guid ComponentGuid => new Guid("a8b97322-2d53-47cd-905e-b932c3ccd74e");
        public bool ButtonDown { get => _down; set { if (_down == value) return; _down = value; Changed(); } }
        protected override IEnumerable<GH_Boolean> Values => new[] { new GH_Boolean(_down) };
    }

    public class GH_Panel : GH_SpecialParam<GH_String>
    {
        public GH_Panel() : base("Panel", "Panel", "A panel for custom notes and text values") { }
        public override Guid ComponentGuid => new Guid("59e0b89a-e487-49f8-bab8-b5bab16be14c");
        public string UserText { get; set; } = string.Empty;
        protected override IEnumerable<GH_String> Values => SourceCount > 0 ? Enumerable.Empty<GH_String>() : new[] { new GH_String(UserText) };
        public override bool Write(GH_IWriter writer) { writer.SetString("UserText", UserText); return base.Write(writer); }
        public override bool Read(GH_IReader reader) { string text = null; if (reader.TryGetString("UserText", ref text)) UserText = text; return base.Read(reader); }
    }

    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression) { Name = name; Expression = expression; }
        public string Name { get; set; }
        public string Expression { get; set; }
        public bool Selected { get; set; }
        public IGH_Goo Value => double.TryParse(Expression, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d) ? new GH_Number(d) : (IGH_Goo)new GH_String(Expression?.Trim('"'));
    }

    public class GH_ValueList : GH_SpecialParam<IGH_Goo>
    {
        public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from") { }
        public override Guid ComponentGuid => new Guid("00027467-0d24-4fa7-b178-8dc0ac5f42ec");
        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();
        public List<GH_ValueListItem> SelectedItems => ListItems.Where(i => i.Selected).DefaultIfEmpty(ListItems.FirstOrDefault()).Where(i => i != null).ToList();
        public void SelectItem(int index) { for (int i = 0; i < ListItems.Count; i++) ListItems[i].Selected = i == index; Changed(); }
        protected override IEnumerable<IGH_Goo> Values => SelectedItems.Select(i => i.Value);
    }

    public class GH_ColourSwatch : GH_SpecialParam<GH_Colour>
    {
        public GH_ColourSwatch() : base("Colour Swatch", "Swatch", "Colour (palette) swatch") { }
        public override Guid ComponentGuid => new Guid("9c53bac0-ba66-40bd-8154-ce9829b9db1a");
        public Color SwatchColour { get; set; } = Color.White;
        protected override IEnumerable<GH_Colour> Values => new[] { new GH_Colour(SwatchColour) };
    }

    public class GH_ColourPickerObject : GH_SpecialParam<GH_Colour>
    {
        public GH_ColourPickerObject() : base("Colour Picker", "Colour", "Colour picker") { }
        public override Guid ComponentGuid => new Guid("339c0ee1-cf11-444f-8e10-65c9150ea755");
        public Color Colour { get; set; } = Color.White;
        protected override IEnumerable<GH_Colour> Values => new[] { new GH_Colour(Colour) };
    }

    public class GH_ImageSampler : GH_SpecialParam<GH_Colour>
    {
        public GH_ImageSampler() : base("Image Sampler", "Image", "Sample an image") { }
        public override Guid ComponentGuid => new Guid("5a41528b-12b4-40e7-8d48-5b8e58dfc6ab");
        public string ImageFilePath { get; set; }
        protected override IEnumerable<GH_Colour> Values => Enumerable.Empty<GH_Colour>();
    }

    public class GH_DialKnob : GH_SpecialParam<GH_Number>
    {
        public GH_DialKnob() : base("Control Knob", "Knob", "A dial knob for single values") { }
        public override Guid ComponentGuid => new Guid("bc984576-7aa6-491f-a91d-e444c33675a7");
        public decimal Value { get; set; }
        public decimal Minimum { get; set; } = 0;
        public decimal Maximum { get; set; } = 1;
        protected override IEnumerable<GH_Number> Values => new[] { new GH_Number((double)Value) };
    }

    public enum GH_GroupBorder { Box = 0, Blob = 1, Rectangles = 2 }

    /// <summary>A group: a coloured frame around other objects of the document, known by their ids.</summary>
    public class GH_Group : GH_DocumentObject
    {
        public GH_Group() : base(new GH_InstanceDescription("Group", "Group", "A group of Grasshopper objects", "Params", "Util")) { }
        public override Guid ComponentGuid => new Guid("c552a431-af5b-46a9-a8a4-0fcbc27ef596");
        public override void CreateAttributes() => Attributes = new GH_GroupAttributes(this);
        public Color Colour { get; set; } = GUI.Canvas.GH_Skin.group_back;
        public GH_GroupBorder Border { get; set; } = GH_GroupBorder.Box;
        public List<Guid> ObjectIDs { get; } = new List<Guid>();
        public bool AddObject(Guid id) { if (ObjectIDs.Contains(id)) return false; ObjectIDs.Add(id); return true; }
        public bool RemoveObject(Guid id) => ObjectIDs.Remove(id);
        public void RemoveObjects() => ObjectIDs.Clear();
        public List<IGH_DocumentObject> Objects()
        {
            var document = OnPingDocument();
            return document == null ? new List<IGH_DocumentObject>() : ObjectIDs.Select(id => document.FindObject(id, true)).Where(o => o != null).ToList();
        }
        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("ID_Count", ObjectIDs.Count);
            for (int i = 0; i < ObjectIDs.Count; i++) writer.SetGuid("ID", i, ObjectIDs[i]);
            writer.SetDrawingColor("Colour", Colour);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            ObjectIDs.Clear();
            var count = 0;
            if (reader.TryGetInt32("ID_Count", ref count)) for (int i = 0; i < count; i++) ObjectIDs.Add(reader.GetGuid("ID", i));
            if (reader.ItemExists("Colour")) Colour = reader.GetDrawingColor("Colour");
            return base.Read(reader);
        }

        class GH_GroupAttributes : GH_Attributes<GH_Group>
        {
            public GH_GroupAttributes(GH_Group owner) : base(owner) { }
        }
    }

    public class GH_ClusterInputHook : GH_Param<IGH_Goo>
    {
        public GH_ClusterInputHook() : base(new GH_InstanceDescription("Cluster Input", "Input", "Represents a cluster input", "Params", "Util")) { }
        public override Guid ComponentGuid => new Guid("59daf374-bc21-4a5e-8282-5504fb7ae9ae");
    }

    public class GH_ClusterOutputHook : GH_Param<IGH_Goo>
    {
        public GH_ClusterOutputHook() : base(new GH_InstanceDescription("Cluster Output", "Output", "Represents a cluster output", "Params", "Util")) { }
        public override Guid ComponentGuid => new Guid("575660b1-8c79-4b8d-9222-7ab4a6ddb359");
    }

    /// <summary>A cluster: a component that holds a document of its own and solves it.</summary>
    public class GH_Cluster : GH_Component
    {
        GH_Document _document = new GH_Document();

        public GH_Cluster() : base("Cluster", "Cluster", "Contains a cluster of Grasshopper components", "Params", "Util") { }
        public override Guid ComponentGuid => new Guid("f31d8d7a-7536-4ac8-9c96-fde6ecda4d0a");
        public Guid DocumentId => _document.DocumentID;
        public GH_Document GetDocument() => _document;

        /// <summary>Moves the document's selected objects into this cluster's own document.</summary>
        public bool CreateFromSelection(GH_Document document, bool createInputs, bool createOutputs, bool removeSelection)
        {
            var selected = document.SelectedObjects();
            if (selected.Count == 0) return false;
            foreach (var o in selected)
            {
                if (removeSelection) document.RemoveObject(o, false);
                _document.AddObject(o, false);
            }
            return true;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager) { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
        protected override void SolveInstance(IGH_DataAccess DA) => _document.NewSolution(false);
    }
}

namespace Grasshopper.GUI.Base
{
    public enum GH_SliderAccuracy { Float = 0, Integer = 1, Even = 2, Odd = 3 }

    public class GH_SliderBase
    {
        decimal _value;
        public decimal Minimum { get; set; } = 0;
        public decimal Maximum { get; set; } = 1;
        public int DecimalPlaces { get; set; } = 3;
        public GH_SliderAccuracy Type { get; set; } = GH_SliderAccuracy.Float;
        public decimal Value
        {
            get => _value;
            set => _value = Math.Round(Math.Max(Minimum, Math.Min(Maximum, value)), Type == GH_SliderAccuracy.Float ? DecimalPlaces : 0);
        }
    }
}

namespace Grasshopper.Kernel.Components
{
    /// <summary>Stands in a document for a component whose type the host could not load.</summary>
    public class GH_PlaceholderComponent : GH_Component
    {
        public GH_PlaceholderComponent() : base("Placeholder", "Placeholder", "Placeholder for a missing component", "Params", "Util") { }
        public override Guid ComponentGuid => new Guid("8c3b1f3a-0f8b-4b4e-9d0a-3d3f4f2b6f41");
        protected override void RegisterInputParams(GH_InputParamManager pManager) { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
        protected override void SolveInstance(IGH_DataAccess DA) => AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This component could not be loaded.");
    }

    /// <summary>Stands in a document for a parameter whose type the host could not load.</summary>
    public class GH_PlaceholderParameter : GH_Param<IGH_Goo>
    {
        public GH_PlaceholderParameter() : base(new GH_InstanceDescription("Placeholder", "Placeholder", "Placeholder for a missing parameter", "Params", "Util")) { }
        public override Guid ComponentGuid => new Guid("2a4fd1d4-6c39-4d3e-8f8e-6d9c2d7e5b13");
    }
}
