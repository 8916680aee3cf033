/*
 * A catalog entry for Controller objects that sets its file extension to FileExt.Controller and
 * forwards every constructor to CatalogItem<Controller>. The parameterless constructor chains to
 * the title constructor with empty strings and null tags. The Extension initializer runs before
 * the base constructor is called, so the value is already set while the base class is being built.
 * Copies come from Clone through the protected copy constructor, which leaves all field copying to
 * the base. The metadata constructor is protected internal, so building entries from NuGet package
 * search results stays inside this assembly or derived classes.
 */
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Control;
using RENDALOR.Resources;
using NuGet.Protocol.Core.Types;
using System;

namespace RENDALOR.Catalogs.Items
{
  /// <summary>
  /// Defines a controller catalog item.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ControllerCatalogItem']/remarks"/>
  /// </remarks>
  public class ControllerCatalogItem : CatalogItem<Controller>
  {
    #region [Properties]

    /// <inheritdoc/>
    public override String Extension { get; } = FileExt.Controller;

    #endregion [Properties]

    #region [Constructors]

    #region [ControllerCatalogItem(...)]

    /// <summary>
    /// Creates a <see cref="ControllerCatalogItem"/> instance.
    /// </summary>
    public ControllerCatalogItem() :
      this(String.Empty, "", "", "")
    {
    }

    /// <inheritdoc/>
    public ControllerCatalogItem(String title, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(title, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public ControllerCatalogItem(ItemIdentifier identity, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(identity, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public ControllerCatalogItem(CatalogedAttribute attribute, Type type,
      Tag[] tags = null) :
      base(attribute, type, tags)
    {
    }

    #endregion [ControllerCatalogItem(...)]

    #region [ControllerCatalogItem(clonee)]

    /// <summary>
    /// Creates a <see cref="ControllerCatalogItem"/> as a clone of a given one.
    /// </summary>
    /// <param name="clonee">The item to be cloned.</param>
    protected ControllerCatalogItem(ControllerCatalogItem clonee) : base(clonee) { }

    #endregion [ControllerCatalogItem(clonee)]

    #region [ControllerCatalogItem(metadata)]

    /// <inheritdoc/>
    protected internal ControllerCatalogItem(IPackageSearchMetadata metadata) : base(metadata) { }

    #endregion [ControllerCatalogItem(metadata)]

    #endregion [Constructors]

    #region [Methods]

    /// <inheritdoc/>
    public override InfoItem Clone()
    {
      // This always builds an exact ControllerCatalogItem, so a derived class must override Clone
      // to get copies of its own type. The protected copy constructor lets such classes chain to
      // the base copying.
      return new ControllerCatalogItem(this);
    }

    #endregion [Methods]
  }
}
