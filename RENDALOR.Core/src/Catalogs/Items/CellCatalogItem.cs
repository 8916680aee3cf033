using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Objects.Cells;
using RENDALOR.Resources;
using RENDALOR.Units.Length;
using RENDALOR.Units.Mass;
using NuGet.Protocol.Core.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Catalogs.Items
{
  /// <summary>
  /// Defines a catalog cell.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='CellCatalogItem']/remarks"/>
  /// </remarks>
  public class CellCatalogItem : CatalogItem<Cell>
  {
    #region [Constants]

    /// <summary>
    /// These titles are the keys SetDescription looks for when ordering description lines, so
    /// renaming one changes which entry is moved to the top.
    /// </summary>
    public const string PayloadDescriptionTitle = "Payload";
    public const string ReachDescriptionTitle = "Reach";
    public const string TravelDescriptionTitle = "Travel";
    public const string AxesDescriptionTitle = "Axes";

    #endregion [Constants]

    #region [Properties]

    /// <inheritdoc/>
    public override string Extension { get; } = FileExt.Cell;

    #endregion [Properties]

    #region [Constructors]

    #region [CellCatalogItem(...)]

    /// <summary>
    /// Creates a <see cref="CellCatalogItem"/> instance.
    /// </summary>
    public CellCatalogItem() :
      this(String.Empty, "", "", "")
    {
    }

    /// <inheritdoc/>
    public CellCatalogItem(String title, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(title, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public CellCatalogItem(ItemIdentifier identity, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(identity, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public CellCatalogItem(CatalogedAttribute attribute, Type type, Tag[] tags = null) :
      base(attribute, type, tags)
    {
    }

    #endregion [CellCatalogItem(...)]

    #region [CellCatalogItem(clonee)]

    /// <summary>
    /// Creates a <see cref="CellCatalogItem"/> as a clone of a given one.
    /// </summary>
    /// <param name="clonee">The item to be cloned.</param>
    protected CellCatalogItem(CellCatalogItem clonee) : base(clonee) { }

    #endregion [CellCatalogItem(clonee)]

    #region [CellCatalogItem(metadata)]

    /// <inheritdoc/>
    protected internal CellCatalogItem(IPackageSearchMetadata metadata) : base(metadata) { }

    #endregion [CellCatalogItem(metadata)]

    #endregion [Constructors]

    #region [Methods]

    /// <summary>
    /// Sets the cell catalog item description.
    /// </summary>
    /// <param name="reach">The reach of the <see cref="Cell"/>.</param>
    /// <param name="payload">The payload of the <see cref="Cell"/>.</param>
    public void SetDescription(m reach, kg payload, Int32 axes)
    {
      // Entries are listed reach, payload, axes, but the final order is decided by the key
      // reordering in the overload below, not by this list.
      var entries = new List<KeyValuePair<String, String>>()
      {
        new KeyValuePair<String, String>(ReachDescriptionTitle, reach.ToString()),
        new KeyValuePair<String, String>(PayloadDescriptionTitle, payload.ToString()),
        new KeyValuePair<String, String>(AxesDescriptionTitle, axes.ToString())
      };

      // Always replaces the current description, since append defaults to false.
      this.SetDescription(entries);
    }

    /// <summary>
    /// Sets or appends the info of this <see cref="CatalogItem"/>.
    /// </summary>
    /// <param name="append">Specifies whether the input description shall be appended to (rather than replace) the current description.</param>
    /// <param name="values">The description values.</param>
    public void SetDescription(Boolean append, params KeyValuePair<String, String>[] values)
    {
      // Forwards to the enumerable overload so both entry points share the same key ordering and
      // append rule.
      this.SetDescription(values, append);
    }

    /// <summary>
    /// Sets or appends the info of this <see cref="CatalogItem"/>.
    /// </summary>
    /// <param name="values">The description values.</param>
    /// <param name="append">Specifies whether the input description shall be appended to (rather than replace) the current description.</param>
    public void SetDescription(IEnumerable<KeyValuePair<String, String>> values, Boolean append = false)
    {
      // Copied into a list so entries can be removed and reinserted without touching the caller's
      // sequence.
      var orderedValues = values.ToList();

      // Each move inserts at index 0, so the last key moved ends up first: this call order yields
      // Reach, Payload, Travel, Axes, then any other keys in their input order.
      this.TryMoveKeyToFirst(ref orderedValues, CellCatalogItem.AxesDescriptionTitle);
      this.TryMoveKeyToFirst(ref orderedValues, CellCatalogItem.TravelDescriptionTitle);
      this.TryMoveKeyToFirst(ref orderedValues, CellCatalogItem.PayloadDescriptionTitle);
      this.TryMoveKeyToFirst(ref orderedValues, CellCatalogItem.ReachDescriptionTitle);

      // Produces one "Key: Value" line per entry, for example "Reach: 1.2 m" then "Payload: 5 kg";
      // an empty input gives an empty string.
      var description = String.Join(Environment.NewLine, orderedValues.Select(p => p.Key + ": " + p.Value));

      // Appending onto an empty or null description would leave a leading blank line, so that case
      // falls back to a plain replace.
      if (append && !String.IsNullOrEmpty(this.Description)) this.Description += Environment.NewLine + description;
      else this.Description = description;
    }

    /// <summary>
    /// Tries to move the key-value pair with the input key to the first position.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <param name="key">The key.</param>
    private void TryMoveKeyToFirst(ref List<KeyValuePair<String, String>> values, String key)
    {
      // FirstOrDefault on a KeyValuePair yields a default pair with a null key when nothing
      // matches, so the check below compares from the known non-null key side.
      var value = values.FirstOrDefault(v => v.Key.Equals(key));
      // Only the first entry with this key is moved; duplicates keep their place after it.
      if (key.Equals(value.Key))
      {
        // Remove finds the pair by value equality, which takes out the first equal pair, the same
        // one found above.
        values.Remove(value);
        values.Insert(0, value);
      }
    }

    /// <inheritdoc/>
    public override InfoItem Clone()
    {
      // Uses the protected copy constructor so the clone keeps the runtime type CellCatalogItem.
      return new CellCatalogItem(this);
    }

    #endregion [Methods]
  }
}
