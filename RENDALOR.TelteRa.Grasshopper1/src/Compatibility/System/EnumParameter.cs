/*
 * Grasshopper parameter for enum values. From an enum type it builds one table mapping each
 * numeric value to a sentence-style name and another mapping it to XML documentation. The context
 * menu offers the names as checkable options, and picking one replaces the persistent data. The
 * data tooltip shows names instead of integers. The enum type's name is saved with the document so
 * Deserialize can find the type again and rebuild the tables. NamedValues stays null until the
 * typed constructor or Deserialize calls AddNamedValues, and the menu and tooltip code depend on
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class EnumParameter : Parameter<EnumWrapper, Enum>
  {
    /// <summary>
    /// Key under which Serialize writes the enum type's short Name and Deserialize reads it back.
    /// </summary>
    const string EnumerationTypeNameKey = "EnumerationType";

    /// <summary>
    /// Hidden in the Internal category; this constructor leaves EnumerationType and both tables
    /// null, so Deserialize must fill them.
    /// </summary>
    public EnumParameter()
      : base
      (
        new Guid("{B339BDB9-94C6-40C7-A938-67FDA3DE0F68}"),
        false,
        TelteRa.Grasshopper1.Resources.Toolbar.CategoryName_Internal,
        GH_Exposure.hidden,
        TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.ChoiceParameter
      )
    {
    }

    /// <summary>
    /// A parameter offering the members of the given enumeration.
    /// </summary>
    public EnumParameter(Type enumerationType)
      : this()
    {
      // The type is stored before the tables are built because selection and Serialize read it
      // later.
      EnumerationType = enumerationType;
      AddNamedValues(enumerationType);
    }

    public override string NickName
    {
      get => base.NickName;
      set 
      {
        // An empty nickname on a top-level parameter falls back to the single persistent value's
        // name, or to the enum type name when no single value exists.
        if (Attributes is object && Attributes.IsTopLevel && string.IsNullOrEmpty(value))
        {
          var current = GetCurrentValue();
          base.NickName = string.IsNullOrEmpty(current) ? EnumerationType.Name : current;
          return;
        }

        base.NickName = value;
      }
    }

    /// <summary>
    /// Numeric value, widened to long, mapped to its sentence-convention name; enum aliases sharing
    /// a value keep the last name.
    /// </summary>
    Dictionary<long, string> NamedValues { get; set; }

    /// <summary>
    /// Per-value XML documentation used as option tooltips; unlike NamedValues, it is replaced on
    /// every AddNamedValues call.
    /// </summary>
    Dictionary<long, string> Documentation { get; set; }

    internal Type EnumerationType { get; private set; }

    protected override string VolatileDataDescription() 
    {
      var text = base.VolatileDataDescription();
      if (string.IsNullOrWhiteSpace(text))
        return text;

      // Blank lines are dropped; a line that parses as an int and has a named value is replaced by
      // that name, so a line "2" becomes the name stored under key 2.
      var lines = text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      for (int i = 0; i < lines.Length; i++)
      {
        if (!int.TryParse(lines[i], out int value))
          continue;

        if (NamedValues.TryGetValue(value, out var named))
          lines[i] = named;
      }
     
      text = string.Join(Environment.NewLine, lines);

      return text;
    } 

    public override bool AppendMenuItems(ToolStripDropDown menu)
    {
      // Options appear for input parameters with more than one named value, or for floating
      // parameters whatever the count.
      if ((NamedValues.Count > 1 && Kind == GH_ParamKind.input) || Kind == GH_ParamKind.floating)
      {
        if (Attributes.IsTopLevel)
          Menu_AppendObjectName(menu);

        GH_DocumentObject.Menu_AppendSeparator(menu);

        var font = new Font(menu.Font, FontStyle.Bold);
        menu.Items.Add(new ToolStripLabel("Options:"){Font = font});

        // Empty when wired or when there is not exactly one persistent value, so then no option is
        // ticked.
        var current = GetCurrentValue();
        for (int i = 0; i < NamedValues.Count; i++)
        {
          // value is declared inside the loop, so each menu item's handler captures its own pair.
          var value = NamedValues.ElementAt(i);
          // Options are disabled while wires feed the parameter, since persistent data would be
          // ignored then.
          var item = new ToolStripMenuItem(value.Value ?? "", null, (a, b) => OnNamedValueSelected(value))
          {           
            CheckOnClick = true,
            Enabled = SourceCount == 0,
            Checked = string.Equals(value.Value, current),
            Tag = value.Value,
            ToolTipText = Documentation[value.Key]
          };

          menu.Items.Add(item);
        }

        GH_DocumentObject.Menu_AppendSeparator(menu);
        Menu_AppendExtractParameter(menu);
        GH_DocumentObject.Menu_AppendSeparator(menu);

        // Clear Values is offered only for list or tree access, when unwired and holding
        // persistent values.
        if (Access != GH_ParamAccess.item && SourceCount == 0 && PersistentDataCount > 0)
        {
          GH_DocumentObject.Menu_AppendItem(menu, "Clear Values", (a, b) => 
          {         
            PersistentData.Clear();
            ExpireSolution(true);
          })
          .ToolTipText = "Clears specified values.";

          GH_DocumentObject.Menu_AppendSeparator(menu);
        }
      }

      if (Attributes.IsTopLevel)
        Menu_AppendEnableItem(menu);

      Menu_AppendRuntimeMessages(menu);
      GH_DocumentObject.Menu_AppendSeparator(menu);
      Menu_AppendWireDisplay(menu);

      if (Sources != null && Sources.Count > 0)
        Menu_AppendDisconnectWires(menu);

      Menu_AppendPrincipalParameter(menu);
      Menu_AppendReverseParameter(menu);
      Menu_AppendFlattenParameter(menu);
      Menu_AppendGraftParameter(menu);
      Menu_AppendSimplifyParameter(menu);
      AppendAdditionalMenuItems(menu);
      GH_DocumentObject.Menu_AppendSeparator(menu);
      Menu_AppendObjectHelp(menu);

      return true;
    }

    /// <summary>
    /// An existing NamedValues is kept, so repeated calls add or overwrite entries.
    /// </summary>
    public void AddNamedValues(Type enumerationType)
    {
      var names = Enum.GetNames(enumerationType);
      var values = Enum.GetValues(enumerationType);
      if (NamedValues == null)
        NamedValues = new Dictionary<long, string>(values.Length);

      Documentation = new Dictionary<long, string>(values.Length);
      for (int i = 0; i < values.Length; i++)
      {
        // Converting to long lets enums of any integral underlying type share one key type.
        var value = Convert.ToInt64(values.GetValue(i));
        var name = names[i];
        NamedValues[value] = name.ApplyStringConvention(StringConvention.Sentence);
        // names[i] pairs with values[i] because Enum.GetNames and Enum.GetValues both return
        // members in value order.
        Documentation[value] = enumerationType.GetField(name).GetXmlDocumentation();
      }
    }

    /// <summary>
    /// get_FirstItem(true) skips null items; the name is returned only when unwired and exactly one
    /// persistent value exists.
    /// </summary>
    string GetCurrentValue()
    {
      var result = string.Empty;
      if (SourceCount == 0)
      {
        var value = PersistentData.get_FirstItem(true);
        if (value is object && PersistentDataCount == 1)
          result = value.Value.ToString().ApplyStringConvention(StringConvention.Sentence);
      }

      return result;
    }

    void OnNamedValueSelected(KeyValuePair<long, string> value)
    {
      // The undo record is taken before mutation so the previous values can be restored.
      RecordUndoEvent("Set: " + value.Value);
      PersistentData.Clear();
      // The key turns back into an enum member via Enum.ToObject; key 2 yields the member whose
      // value is 2.
      PersistentData.Append(new EnumWrapper(EnumerationType) { Value = (Enum)Enum.ToObject(EnumerationType, value.Key) });
      ExpireSolution(true);
    }

    protected override bool Serialize(GH_IWriter writer)
    {
      var result = base.Serialize(writer);
      // Only the short Name is written, so the lookup in Deserialize works by that name alone.
      if (EnumerationType is object)
        writer.SetString(EnumerationTypeNameKey, EnumerationType.Name);

      return result;
    }
    
    protected override bool Deserialize(GH_IReader reader)
    {
      // The type is taken first from a stored EnumWrapper, otherwise looked up by saved name;
      // without a type this returns false even if the base succeeded.
      var result = base.Deserialize(reader);
      var wrapper = default(object);
      if (PersistentDataCount > 0)
        wrapper = PersistentData.get_FirstItem(false);
      else if (VolatileDataCount > 0)
        wrapper = VolatileData.AllData(false).FirstOrDefault();

      var typeName = string.Empty;
      var enumWrapper = wrapper as EnumWrapper;
      // Short-circuiting means the saved name is not read when a wrapper exists, so a wrapper with
      // no EnumerationType leads to false.
      if (enumWrapper is object || reader.TryGetString(EnumerationTypeNameKey, ref typeName))
      {
        var type = enumWrapper?.EnumerationType;
        if (type is null && !string.IsNullOrEmpty(typeName))
          type = Client.Instance.Content.Find(typeName, typeof(Enum));

        if (type is object)
        {
          EnumerationType = type;
          AddNamedValues(type);
          return result;
        }
      }
    
      return false;
    }
  }
}
