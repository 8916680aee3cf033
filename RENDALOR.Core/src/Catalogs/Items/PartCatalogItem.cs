using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Objects.Parts;
using RENDALOR.Resources;
using NuGet.Protocol.Core.Types;
using System;

namespace RENDALOR.Catalogs.Items
{
  /// <summary>
  /// Defines a part catalog item.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='PartCatalogItem']/remarks"/>
  /// </remarks>
  public class PartCatalogItem : CatalogItem<Part>
  {
    #region [Properties]

    /// <inheritdoc/>
    public override String Extension { get; } = FileExt.Part;

    #endregion [Properties]

    #region [Constructors]

    #region [PartCatalogItem(...)]

    /// <summary>
    /// Creates a <see cref="PartCatalogItem"/> instance.
    /// </summary>
    public PartCatalogItem() :
      this(String.Empty, "", "", "")
    {
    }

    /// <inheritdoc/>
    public PartCatalogItem(String title, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(title, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public PartCatalogItem(ItemIdentifier identity, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(identity, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public PartCatalogItem(CatalogedAttribute attribute, Type type, Tag[] tags = null) :
      base(attribute, type, tags)
    {
    }

    #endregion [PartCatalogItem(...)]

    #region [PartCatalogItem(clonee)]

    /// <summary>
    /// Creates a <see cref="PartCatalogItem"/> as a clone of a given one.
    /// </summary>
    /// <param name="clonee">The item to be cloned.</param>
    protected PartCatalogItem(PartCatalogItem clonee) : base(clonee) { }

    #endregion [PartCatalogItem(clonee)]

    #region [PartCatalogItem(metadata)]

    /// <inheritdoc/>
    protected internal PartCatalogItem(IPackageSearchMetadata metadata) : base(metadata) { }

    #endregion [PartCatalogItem(metadata)]

    #endregion [Constructors]

    #region [Methods]

    /// <inheritdoc/>
    public override InfoItem Clone()
    {
      // Uses the protected copy constructor so the clone keeps the runtime type PartCatalogItem
      // rather than the base type.
      return new PartCatalogItem(this);
    }

    #endregion [Methods]
  }
}
