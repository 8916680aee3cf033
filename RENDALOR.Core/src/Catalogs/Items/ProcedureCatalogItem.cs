/*
 * A catalog entry for Procedure objects whose Extension is fixed to FileExt.Procedure. Each
 * constructor passes its arguments unchanged to CatalogItem<Procedure>, so any validation or
 * defaults beyond the shown empty strings and null tags come from that base. The no-argument form
 * routes through the title overload with an empty title. Because Extension is an initialized
 * auto-property, its value is assigned before any base constructor runs. The
 * IPackageSearchMetadata constructor is protected internal, which keeps creation from NuGet search
 * results within this assembly or subclasses.
 */
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Procedures;
using RENDALOR.Resources;
using NuGet.Protocol.Core.Types;
using System;

namespace RENDALOR.Catalogs.Items
{
  /// <summary>
  /// Defines a procedure catalog item.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ProcedureCatalogItem']/remarks"/>
  /// </remarks>
  public class ProcedureCatalogItem : CatalogItem<Procedure>
  {
    #region [Properties]

    /// <inheritdoc/>
    public override String Extension { get; } = FileExt.Procedure;

    #endregion [Properties]

    #region [Constructors]

    #region [ProcedureCatalogItem(...)]

    /// <summary>
    /// Creates a <see cref="ProcedureCatalogItem"/> instance.
    /// </summary>
    public ProcedureCatalogItem() :
      this(String.Empty, "", "", "")
    {
    }

    /// <inheritdoc/>
    public ProcedureCatalogItem(String title, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(title, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public ProcedureCatalogItem(ItemIdentifier identity, String description = "",
      String url = "", String illustration = "", Tag[] tags = null) :
      base(identity, description, url, illustration, tags)
    {
    }

    /// <inheritdoc/>
    public ProcedureCatalogItem(CatalogedAttribute attribute, Type type, Tag[] tags = null) :
      base(attribute, type, tags)
    {
    }

    #endregion [ProcedureCatalogItem(...)]

    #region [ProcedureCatalogItem(clonee)]

    /// <summary>
    /// Creates a <see cref="ProcedureCatalogItem"/> as a clone of a given one.
    /// </summary>
    /// <param name="clonee">The item to be cloned.</param>
    protected ProcedureCatalogItem(ProcedureCatalogItem clonee) : base(clonee) { }

    #endregion [ProcedureCatalogItem(clonee)]

    #region [ProcedureCatalogItem(metadata)]

    /// <inheritdoc/>
    protected internal ProcedureCatalogItem(IPackageSearchMetadata metadata) :
      base(metadata)
    {
    }

    #endregion [ProcedureCatalogItem(metadata)]

    #endregion [Constructors]

    #region [Methods]

    /// <inheritdoc/>
    public override InfoItem Clone()
    {
      // The copy is produced through the protected copy constructor, so what gets copied is
      // decided by the base class. A subclass that does not override this method will clone into a
      // plain ProcedureCatalogItem and lose its own type.
      return new ProcedureCatalogItem(this);
    }

    #endregion [Methods]
  }
}
