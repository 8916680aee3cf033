/*
 * Describes one input of a signature, either reflected from a method parameter or built from a
 * user alias, and exposes its type shape and marker attributes. The constructors all end in one
 * private constructor, which unwraps by-ref types, works out collection element types and caches
 * the first attribute of each known kind. The static helpers add category attributes for a
 * property grid. Toolkit attribute types are resolved by name at runtime into shared static
 * fields, and a static flag turns every toolkit step off once a type lookup fails.
 */
using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Helpers;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace RENDALOR.Reflection
{
    [DataContract]
    public partial class ParameterSignature : SignatureBase, ICustomAttributeProvider
    {
        #region Factory

        private static readonly Type _signatureAttributeType = typeof(SignatureAttribute);
        /// <summary>
        /// Validates the alias before building a signature with no attributes and isCloned set.
        /// Every unsupported character is collected so one alert can list them all, with whitespace
        /// reported as "space". Only after that is the leading digit checked. For "1a b", if space
        /// is not supported, the alert lists "space"; for "1ab" the digit alert is raised instead.
        /// Null, empty or whitespace-only aliases raise the empty-name alert.
        /// </summary>
        public static ParameterSignature CreateFromAlias(string alias, Type type, int order)
        {
            if (!String.IsNullOrWhiteSpace(alias))
            {
                var first = alias[0];
                List<String> invalids = null;

                string name = null;
                for (var i = 0; i < alias.Length; i++)
                {
                    var c = alias[i];
                    if (!ExtensionProperty.SupportedChars.Contains(c))
                    {
                        invalids = invalids ?? new List<string>();
                        name = c.ToString();

                        invalids.Add(String.IsNullOrWhiteSpace(name) ? "space" : name);
                    }
                }

                if (invalids != null && invalids.Count > 0)
                {
                    throw new ArgumentInvalidAlert(
                        AlertTopics.Argument,
                        AlertLevel.Error,
                        "Invalid property name",
                        "The property name contains invalid characters: " + String.Join(", ", invalids)
                    );
                }
                // int.TryParse on a single character succeeds only for a digit, so this rejects
                // aliases whose first character is 0 to 9.
                if (int.TryParse(first.ToString(), out _))
                    throw new ArgumentInvalidAlert(
                        AlertTopics.Argument,
                        AlertLevel.Error,
                        "Invalid property name",
                        "A property name cannot start with a number."
                    );
            }
            else
                throw new ArgumentInvalidAlert(
                    AlertTopics.Argument,
                    AlertLevel.Error,
                    "Invalid property name",
                    "The property name is empty."
                );

            return new ParameterSignature
            (
                isCloned: true,
                type: type,
                name: alias,
                docString: null,
                order: order,
                attributes: null,
                isRefParam: false
            );
        }


        /// <summary>
        /// An out parameter's ParameterType is a by-ref type, so its element type is passed
        /// instead. A ref parameter's by-ref type is passed as it is, and the private constructor
        /// unwraps it and sets IsRefParameter.
        /// </summary>
        public ParameterSignature
        (
            ParameterInfo parameter,
            int order
        )
        : this
        (
            isCloned: false,
            type: parameter.IsOut ? parameter.ParameterType.GetElementType() : parameter.ParameterType,
            name: parameter.Name,
            docString: parameter.GetXmlDocumentation(),
            order: order,
            attributes: parameter.GetCustomAttributes(),
            isRefParam: false

        )
        {
            // A SignatureAttribute on the parameter is also handed to Merge. This runs after the
            // private constructor has cached the attribute list.
            if (parameter.IsDefined(_signatureAttributeType))
            {
                var attribute = parameter.GetCustomAttribute<SignatureAttribute>();
                Merge(attribute, false);
            }

            ParameterInfo = parameter;
            IsOutParameter = parameter.IsOut;
        }

        /// <summary>
        /// Describes a parameter built by hand rather than reflected; it is optional through the
        /// DefaultAttribute among its attributes.
        /// </summary>
        public ParameterSignature(bool isOptional, Type paramType, string name, string description, int setIndex, IEnumerable<Attribute> attributes)
            : this(true, paramType, name, description, setIndex, attributes, false)
        {
        }

        /// <summary>
        /// Reads the parameter's kind from its type and its options from its attributes.
        /// </summary>
        private ParameterSignature(bool isCloned, Type type, string name, string docString, int order, IEnumerable<Attribute> attributes, bool isRefParam)
            : base(name, name, docString, order)
        {
            // A ref parameter is described by the type it refers to.
            Type = type?.IsByRef == true ? type.GetElementType() : type;
            // IsRefParameter is read from the type before it is unwrapped. An out parameter
            // arrives already unwrapped, so it is not flagged as ref.
            IsRefParameter = isRefParam || type?.IsByRef == true;
            type = Type;
            // The attributes are copied into a list so later lookups and the
            // ICustomAttributeProvider methods enumerate a stable snapshot.
            Attributes = attributes?.ToList();
            IsEnum = type?.IsEnum == true;
            IsArray = type?.IsArray == true;
            // Arrays use their element type. Other generic IEnumerable types use their first
            // generic argument, so List<int> gives int and Dictionary<string,int> gives string.
            // Non-generic collections and scalars give null.
            ElementType = IsArray ? type.GetElementType()
                : type != null && type != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && type.IsGenericType ? type.GetGenericArguments()[0] : null;
            IsCollection = ElementType != null;
            // Each marker keeps only the first matching attribute. When Attributes is null, every
            // marker is null and the matching Is/Has flag is false.
            CachedAttribute = Attributes?.OfType<CachedAttribute>().FirstOrDefault();
            DefaultAttribute = Attributes?.OfType<DefaultAttribute>().FirstOrDefault();
            // Default holds the DefaultAttribute's value, and HasDefault is what marks the
            // parameter optional.
            Default = DefaultAttribute?.Value;
            DisplayAttribute = Attributes?.OfType<DisplayAttribute>().FirstOrDefault();
            SignatureAttribute = Attributes?.OfType<SignatureAttribute>().FirstOrDefault();
            FromCatalogAttribute = Attributes?.OfType<FromCatalogAttribute>().FirstOrDefault();
            HiddenAttribute = Attributes?.OfType<HiddenAttribute>().FirstOrDefault();
            RenderedAttribute = Attributes?.OfType<RenderedAttribute>().FirstOrDefault();
            BrokenAttribute = Attributes?.OfType<BrokenAttribute>().FirstOrDefault();
        }
        #endregion
        #region Properties
        [DataMember]
        public Type Type { get; private set; }
        internal ParameterInfo ParameterInfo { get; }
        internal PropertyInfo PropertyInfo { get; }
        [DataMember]
        public bool IsProperty { get; private set; }
        [DataMember]
        public bool IsDynamicProperty { get; private set; }
        public bool IsOutParameter { get; }
        public bool IsRefParameter { get; }
        [DataMember]
        public bool IsReadOnly { get; private set; }
        public bool IsCollection { get; }
        public bool IsEnum { get; }
        public bool IsArray { get; }
        public Type ElementType { get; }
        public IEnumerable<Attribute> Attributes { get; private set; }

        #region From Attributes
        public bool IsCached => CachedAttribute != null;
        public CachedAttribute CachedAttribute { get; }

        public bool HasDefault => DefaultAttribute != null;
        public DefaultAttribute DefaultAttribute { get; }
        public object Default { get; }

        public bool HasDisplayOverride => DisplayAttribute != null;
        public DisplayAttribute DisplayAttribute { get; }

        public bool HasSignatureOverride => SignatureAttribute != null;
        public SignatureAttribute SignatureAttribute { get; }

        public bool IsFromCatalog => FromCatalogAttribute != null;
        public FromCatalogAttribute FromCatalogAttribute { get; }

        public bool IsHidden => HiddenAttribute != null;

        public HiddenAttribute HiddenAttribute { get; }
        public bool IsRendered => RenderedAttribute != null;
        public RenderedAttribute RenderedAttribute { get; }
        public bool IsBroken => BrokenAttribute != null;
        public BrokenAttribute BrokenAttribute { get; }
        #endregion
        #endregion
        #region Methods

        public override string ToString() => (IsBroken ? "BROKEN/OBSOLETE: REPLACE! " : "") +
            (IsCollection ? "[collection] " : IsArray ? "[array] " : "") +
            (IsEnum ? "[enum] " : "") +
            Type.Name + " (" +
            (HasDefault ? "optional, " : "") +
            "from " + (IsProperty ? $"[Property] {PropertyInfo}" : $"[Parameter] {ParameterInfo}") + ")";


        /// <summary>
        /// The inherit flag is ignored because only the stored attribute list is searched. When
        /// there are no attributes, an empty array is returned rather than null.
        /// </summary>
        public object[] GetCustomAttributes(bool inherit) => Attributes?.ToArray<object>() ?? Array.Empty<Object>();
        /// <summary>
        /// IsInstanceOfType also matches subclasses of attributeType.
        /// </summary>
        public object[] GetCustomAttributes(Type attributeType, bool inherit) => Attributes?.Where(attributeType.IsInstanceOfType).ToArray<object>() ?? Array.Empty<Object>();
        public bool IsDefined(Type attributeType, bool inherit) => Attributes?.Any(attributeType.IsInstanceOfType) ?? false;

        /// <summary>
        /// Two signatures match when they are the same instance, or when the names are equal
        /// ignoring case, the out flags and collection flags are equal, and the item types are
        /// equal. The item type is the element type when present, otherwise the type. A
        /// List&lt;int&gt; "Values" and an int[] "values" are similar.
        /// </summary>
        public bool IsSimilarTo(ParameterSignature signature) =>
            signature != null &&
            (this == signature ||
            String.Equals(Name, signature.Name, StringComparison.OrdinalIgnoreCase) &&
            IsOutParameter == signature.IsOutParameter &&
            IsCollection == signature.IsCollection &&
            (ElementType ?? Type) == (signature.ElementType ?? signature.Type));
        #endregion




        internal const string DynamicPropertyDeserializationToleranceKey = "isDynamicProperty";


        private static readonly Type _stringType = typeof(String);



        /// <summary>
        /// The zero-width space pads category names so they can carry an order without showing any
        /// extra text.
        /// </summary>
        internal const char InvisibleChar = '\u200B';

        /// <summary>
        /// These three fields cache values resolved once per process from the toolkit assembly.
        /// </summary>
        private static object _categorizedUsageContext;
        private static Type _propertyEditorAttributeType;
        private static Type _categoryOrderAttributeType;




        /// <summary>
        /// Starts true and is set false when a toolkit type cannot be resolved. No shown code sets
        /// it back, so later calls skip the toolkit for the rest of the process.
        /// </summary>
        private static bool _isXCTKAvailable = true;
        /// <summary>
        /// This assembly-qualified suffix is appended to toolkit type names given to Type.GetType,
        /// which returns null rather than throwing when the assembly cannot be found.
        /// </summary>
        private const string _xctk = " Xceed.Wpf.Toolkit, Version=3.8.0.0, Culture=neutral, PublicKeyToken=3e4669d2f30244f4";
        /// <summary>
        /// Copies this signature's category-order attribute, if it has one, onto the extended
        /// object's descriptor. RemoveInjectedClassAttributes undoes this step.
        /// </summary>
        internal void InjectClassAttributes(IExtensible extended)
        {
            if (_isXCTKAvailable && EnsureCategoryOrderType())
            {
                // The type field is resolved by EnsureCategoryOrderType before the lookup below.
                var attribute = Attributes?.FirstOrDefault(a => _categoryOrderAttributeType.IsInstanceOfType(a));
                if (attribute != null)
                {
                    if (EnsureCategoryOrderType())
                        extended.ExtensionProperties.Descriptor.AddAttribute(attribute);
                }
            }
        }
        /// <summary>
        /// Mirrors InjectClassAttributes by removing the same attribute instance from the
        /// descriptor.
        /// </summary>
        internal void RemoveInjectedClassAttributes(IExtensible extended)
        {
            if (_isXCTKAvailable && EnsureCategoryOrderType())
            {
                var attribute = Attributes?.FirstOrDefault(a => _categoryOrderAttributeType.IsInstanceOfType(a));
                if (attribute != null)
                {

                    if (EnsureCategoryOrderType())
                        extended.ExtensionProperties.Descriptor.RemoveAttribute(attribute);
                }
            }
        }

        /// <summary>
        /// Appends a CategoryAttribute to a copy of the attributes, or to a new list when
        /// attributes is null. The input sequence itself is not changed.
        /// </summary>
        internal static IEnumerable<Attribute> InjectCategoryAttribute(IEnumerable<Attribute> attributes, string categoryAlias, int? categoryOrder = null)
        {
            // The pad length is 1001 minus the order: order 1 gives 1000 characters, order 10
            // gives 991, order 1001 gives none. An order above 1001 makes the count negative, and
            // the string constructor throws.
            if (categoryOrder.HasValue)
                categoryAlias = new string(InvisibleChar, 1000 - categoryOrder.Value + 1) + categoryAlias;

            var injected = new List<Attribute>() { new CategoryAttribute(categoryAlias) };
            // The order attribute gets the padded alias assigned above, so its name matches the
            // CategoryAttribute's name exactly.
            if (categoryOrder.HasValue && TryCreateCategoryOrderAttribute(categoryAlias, categoryOrder.Value, out var attribute))
                injected.Add(attribute);

            if (attributes == null)
                attributes = injected;
            else
            {
                var attributeList = new List<Attribute>(attributes);
                attributeList.AddRange(injected);
                attributes = attributeList;
            }
            return attributes;
        }
        /// <summary>
        /// Builds the toolkit's category-order attribute through Activator with the name and order.
        /// A failed type lookup clears the availability flag. A failed construction only returns
        /// false and leaves the flag set.
        /// </summary>
        private static bool TryCreateCategoryOrderAttribute(string categoryAlias, int order, out Attribute attribute)
        {
            attribute = null;
            if (!_isXCTKAvailable)
                return false;


            try
            {
                if (EnsureCategoryOrderType())
                    attribute = (Attribute)Activator.CreateInstance(_categoryOrderAttributeType, new object[] { categoryAlias, order });
                else
                {
                    _isXCTKAvailable = false;
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resolves the category-order type on first use and caches it. A null lookup result clears
        /// the availability flag, so the lookup is not repeated.
        /// </summary>
        private static bool EnsureCategoryOrderType()
        {
            if (_isXCTKAvailable)
            {
                if (_categoryOrderAttributeType == null)
                {
                    _categoryOrderAttributeType = Type.GetType("Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrderAttribute," +
                        _xctk); // Reference to standalone .dll
                }
                var result = _categoryOrderAttributeType != null;
                if (!result)
                    _isXCTKAvailable = false;
                return result;
            }
            return false;
        }
        /// <summary>
        /// Builds a property-order attribute from the order and the enum value "Categorized", which
        /// is parsed ignoring case and cached. If the enum type cannot be resolved, Enum.Parse
        /// throws, and the catch returns false without clearing the flag.
        /// </summary>
        private bool TryCreatePropertyOrderAttribute(int order, out Attribute attribute)
        {
            attribute = null;
            if (!_isXCTKAvailable)
                return false;

            try
            {
                if (_propertyEditorAttributeType == null)
                    _propertyEditorAttributeType = Type.GetType("Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute," +
                        _xctk); // Reference to standalone .dll

                if (_propertyEditorAttributeType != null)
                {
                    if (_categorizedUsageContext == null)
                        _categorizedUsageContext = Enum.Parse(Type.GetType("Xceed.Wpf.Toolkit.PropertyGrid.Attributes.UsageContextEnum," +
                            _xctk),
                            "Categorized", true);

                    attribute = (Attribute)Activator.CreateInstance(_propertyEditorAttributeType, new object[] { order, _categorizedUsageContext });
                }
                else
                {
                    _isXCTKAvailable = false;
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
