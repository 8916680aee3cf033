/*
 * Builds a view model that holds one sample value of many kinds (colors, primitives, network and
 * file types, collections, measurements, spatial frames and catalog objects) for display and
 * editing in a categorized property grid. Each property pairs a backing field with a setter that
 * stores the new value and calls OnPropertyChanged, in most cases only when the value differs.
 * Category and PropertyOrder attributes decide where each entry appears. The constructor changes
 * the default length and angle unit types on the static DefaultSettings.Current, so creating an
 * instance affects those shared settings. Two properties interact: ShowInvisible toggles whether
 * Invisible is visible, and NotEmptyString reports a validation error through AddError and
 * RemoveError.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Controls.PropertyGrid;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.ViewModels;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using m = RENDALOR.Units.Length.m;
using System.Net;
using System.Security;
using Uri = System.Uri;
using rad = RENDALOR.Units.Angle.rad;
using deg = RENDALOR.Units.Angle.deg;
using mm = RENDALOR.Units.Length.mm;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
    /// <summary>
    /// The second argument gives each category's position, not the order of the attributes, so
    /// Measurements (2) is shown between Primitives (1) and Collections (3) even though its
    /// attribute is listed last.
    /// </summary>
    [CategoryOrderAttribute(DisplayCategory, 0)]
    [CategoryOrderAttribute(PrimitivesCategory, 1)]
    [CategoryOrderAttribute(CollectionsCategory, 3)]
    [CategoryOrderAttribute(NestedCollectionsCategory, 4)]
    [CategoryOrderAttribute(SpatialCategory, 5)]
    [CategoryOrderAttribute(MeasurementsCategory, 2)]
    public class VM_Properties : VM_Base
    {
        /// <summary>
        /// These constants name the grid categories and are used both in the class-level
        /// CategoryOrder attributes and in each property's Category attribute, so renaming one
        /// keeps the two in step.
        /// </summary>
        public const string DisplayCategory = "Display";

        public const string PrimitivesCategory = "Primitives";

        public const string MeasurementsCategory = "Measurements";

        public const string SpatialCategory = "Spatial";

        public const string CollectionsCategory = "Collections";

        public const string NestedCollectionsCategory = "NestedCollections";

        /// <summary>
        /// Backing field for Invisible; it stays null until something assigns the property.
        /// </summary>
        private string invisible;

        /// <summary>
        /// Holds whether Invisible should be visible; it starts false, which matches Invisible's
        /// Browsable(false).
        /// </summary>
        private bool _showInvisible;

        private System.Drawing.Color color = System.Drawing.Color.OrangeRed;

        private bool boolean;

        /// <summary>
        /// Ten separate VM_ManyBooleans instances, so the grid has a list long enough to show many
        /// entries.
        /// </summary>
        private List<VM_ManyBooleans> manyBooleans = new List<VM_ManyBooleans>{ new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans(),
                                                                                new VM_ManyBooleans() };

        /// <summary>
        /// Created with the view model, so Numbers is never null unless a caller assigns null.
        /// </summary>
        private VM_NestedProperties numbers = new VM_NestedProperties();

        private string @string = "Yippee ki-yay";

        /// <summary>
        /// Starts non-empty, which means no validation error is present at construction; validation
        /// only runs when the setter receives a different value.
        /// </summary>
        private string _notEmptyString = "Not empty.";

        /// <summary>
        /// Password, ip and version have no initializer and stay null until assigned.
        /// </summary>
        private SecureString password;

        private IPAddress ip;

        private Version version;

        private MotionSpace enumeration = MotionSpace.Joint;

        /// <summary>
        /// Maps object keys to the strings shown as choices; both keys here are strings.
        /// </summary>
        private IChoice stringDictionary = new Choice(new Dictionary<object, string> { { "First Key", "My First Choice" }, { "Second Key", "My Second Choice" } });

        /// <summary>
        /// Creating DirectoryInfo or FileInfo does not require the path to exist, so these fields
        /// are built without touching the disk; the directory and file objects share one path.
        /// </summary>
        private DirectoryInfo customDirectory = new DirectoryInfo(@"C:\Users\user\Downloads\aa");

        private FileInfo customFile = new FileInfo(@"C:\Users\user\Downloads\aa");

        /// <summary>
        /// The Uri constructor parses its string when the view model is constructed and throws
        /// UriFormatException if the text is not a valid URI.
        /// </summary>
        private Uri customURL = new Uri("http://www.vendor.example/");

        private Identifier identifier = new Identifier("yo dude");

        /// <summary>
        /// Only changed through DependentDouble's private setter, which InitializeDependentDouble
        /// uses.
        /// </summary>
        private double dependentDouble;

        /// <summary>
        /// The array and the list hold the same five values, so the grid's array and list editors
        /// can be compared on equal data.
        /// </summary>
        private double[] doubleArray = new double[] { 0, 1.11, 2, 3.33, 4 };

        private List<double> doubleList = new List<double> { 0, 1.11, 2, 3.33, 4 };

        /// <summary>
        /// Seven strings, repeated in stringList so the array and list editors show the same
        /// content.
        /// </summary>
        private string[] stringArray = new string[] { "yo", "dude", "how", "are", "you", "today", "?" };

        private List<string> stringList = new List<string> { "yo", "dude", "how", "are", "you", "today", "?" };

        /// <summary>
        /// Eight elements of mixed types, including a null entry, a nested double array and a value
        /// taken from MatrixFrame.Identity, so the list editor must handle items of any type and
        /// missing items.
        /// </summary>
        private List<object> listOfStuff = new List<object> { "yo",
                                                               true, 
                                                               .666,
                                                               MotionSpace.Joint,
                                                               null,
                                                              new RENDALOR.Units.Angle.Angle(0.666),
                                                              new double[] { 0, 1, 2, 3, 4.345},
                                                              MatrixFrame.Identity.Values};

        /// <summary>
        /// Four different IMeasurement types in one list: an angle, a length, an angular speed and
        /// a linear speed.
        /// </summary>
        private List<IMeasurement> measurementList = new List<IMeasurement> { new RENDALOR.Units.Angle.Angle(.666), new RENDALOR.Units.Length.Length(666.666), new AngularSpeed(.666), new LinearSpeed(6.666) };

        /// <summary>
        /// The sample procedure comes from ProcedureMocks.Create when the view model is built.
        /// </summary>
        private Procedure procedure = ProcedureMocks.Create();

        /// <summary>
        /// Assigned from the integer 666 through the m type's conversion.
        /// </summary>
        private m unit = 666;

        /// <summary>
        /// The last two constructor arguments are the same in Measurement, OptionalMeasurement, the
        /// proportional measurement and ReadOnlyMeasurement; only the first value differs.
        /// </summary>
        private RENDALOR.Units.Length.Length measurement = new RENDALOR.Units.Length.Length(666.666, 664, 668);

        /// <summary>
        /// Same as measurement except that the value is double.NaN.
        /// </summary>
        private RENDALOR.Units.Length.Length optionalMeasurement = new RENDALOR.Units.Length.Length(double.NaN, 664, 668);

        /// <summary>
        /// Factor is set by the object initializer after the constructor returns, so the wrapped
        /// length is built first and the factor 0.5 is applied to it afterwards.
        /// </summary>
        private ProportionalMeasurement<RENDALOR.Units.Length.Length> proportionalMeasurement = new ProportionalMeasurement<RENDALOR.Units.Length.Length>(new RENDALOR.Units.Length.Length(666.666, 664, 668))
        {
            Factor = 0.5,
        };

        /// <summary>
        /// Eight separate VM_ManyMeasurements instances.
        /// </summary>
        private List<VM_ManyMeasurements> manyMeasurements = new List<VM_ManyMeasurements> { new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements(),
                                                                                              new VM_ManyMeasurements() };

        private IPosition position = Vector3D.XAxis;

        /// <summary>
        /// Built from Euler angles of 90, 20 and 0 degrees with axes X, Z and Y; the three frame
        /// fields below reuse these same angles and axes.
        /// </summary>
        private IRotation rotation = new RotationMatrix(new EulerRotation(90.0.deg(), 20.0.deg(), 0.0.deg(), Spatial.Axis.X, Spatial.Axis.Z, Spatial.Axis.Y));

        /// <summary>
        /// The same translation and Euler angles as the two fields below, held here as a rotation
        /// matrix, so the three frame representations of one pose can be compared in the grid.
        /// </summary>
        private MatrixFrame matrixFrame = new MatrixFrame(new Vector3D(23.3, 234.2, 345.53),
                                                          new RotationMatrix(new EulerRotation(90.0.deg(), 20.0.deg(), 0.0.deg(), Spatial.Axis.X, Spatial.Axis.Z, Spatial.Axis.Y)));

        /// <summary>
        /// The same pose as matrixFrame, held as a quaternion; the meaning of the trailing true
        /// argument is defined by QuaternionFrame.
        /// </summary>
        private QuaternionFrame quaternionFrame = new QuaternionFrame(new Vector3D(23.3, 234.2, 345.53),
                                                          new Quaternion(new EulerRotation(90.0.deg(), 20.0.deg(), 0.0.deg(), Spatial.Axis.X, Spatial.Axis.Z, Spatial.Axis.Y)), true);

        /// <summary>
        /// The same pose again, kept directly as an EulerRotation.
        /// </summary>
        private EulerFrame eulerFrame = new EulerFrame(new Vector3D(23.3, 234.2, 345.53),
                                                          new EulerRotation(90.0.deg(), 20.0.deg(), 0.0.deg(), Spatial.Axis.X, Spatial.Axis.Z, Spatial.Axis.Y));

        /// <summary>
        /// Field initializers run before the constructor body, so this reads Client.Instance's
        /// mechanism catalog when the object is created; FirstOrDefault yields the type's default
        /// value when the catalog has no items.
        /// </summary>
        private CatalogItem _catalogItem = Client.Instance.Catalogs.Mechanisms.Items.FirstOrDefault();

        /// <summary>
        /// Backing field for Cataloguable; it has no initializer and is only set through that
        /// property.
        /// </summary>
        private Mechanism catalogable;

        /// <summary>
        /// Read by a field initializer, so it is fetched before the constructor body changes the
        /// default unit types.
        /// </summary>
        private MotionSettings motionSettings = DefaultSettings.Get<MotionSettings>(true);

        /// <summary>
        /// Runs after all field initializers, so the sample measurements above already exist when
        /// the defaults change. It sets the default unit type for Length to mm and for Angle to deg
        /// through TrySetDefaultUnitType on the shared DefaultSettings.Current; the return values
        /// of both calls are ignored.
        /// </summary>
        public VM_Properties()
        {
            DefaultSettings.Current.Measurements.TrySetDefaultUnitType<Length, mm>(true);
            DefaultSettings.Current.Measurements.TrySetDefaultUnitType<RENDALOR.Units.Angle.Angle, deg>(true);
        }

        #region Display

        /// <summary>
        /// Browsable(false) hides this entry at first; ShowInvisible passes its own flag for this
        /// property name to PropertyGridHelpers.SetPropertyVisibility to change that.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Browsable(false)]
        [Category(DisplayCategory)]
        public string Invisible
        {
            get => invisible;
            set
            {
                if (invisible != value)
                {
                    invisible = value;
                    OnPropertyChanged(nameof(Invisible));
                }
            }
        }

        /// <summary>
        /// The setter updates Invisible's visibility before raising the change notification, so
        /// when RefreshProperties.All makes the grid re-query the property list, the new visibility
        /// is already in place. Setting the same value again does nothing.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(DisplayCategory)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowInvisible { get => _showInvisible; set { if (value != _showInvisible) { _showInvisible = value; PropertyGridHelpers.SetPropertyVisibility(this, nameof(Invisible), _showInvisible, true); OnPropertyChanged(nameof(ShowInvisible)); } } }

        /// <summary>
        /// Get-only with an initializer, so the grid has no setter to call and the color stays
        /// OrangeRed.
        /// </summary>
        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(DisplayCategory)]
        public System.Drawing.Color ColorReadonly { get; } = System.Drawing.Color.OrangeRed;

        /// <summary>
        /// Starts as OrangeRed, the same color as ColorReadonly, so the editable and read-only
        /// color editors can be compared.
        /// </summary>
        [PropertyOrder(2, UsageContextEnum.Categorized)]
        [Category(DisplayCategory)]
        public System.Drawing.Color Color
        {
            get => color;
            set
            {
                if (color != value)
                {
                    color = value;
                    OnPropertyChanged(nameof(Color));
                }
            }
        }

        #endregion

        #region Primitives

        /// <summary>
        /// As in most setters here, the change check means assigning the current value raises no
        /// PropertyChanged event.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public bool Boolean
        {
            get => boolean;
            set
            {
                if (boolean != value)
                {
                    boolean = value;
                    OnPropertyChanged(nameof(Boolean));
                }
            }
        }

        /// <summary>
        /// Get-only and initialized to true, so it cannot be changed through the property.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public bool BooleanReadonly { get; } = true;

        /// <summary>
        /// The setter only notifies when a different list instance is assigned; adding to, removing
        /// from or editing items of the current List does not go through it and raises nothing.
        /// </summary>
        [PropertyOrder(2, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public List<VM_ManyBooleans> ManyBooleans
        {
            get => manyBooleans;
            set
            {
                if (manyBooleans != value)
                {
                    manyBooleans = value;
                    OnPropertyChanged(nameof(ManyBooleans));
                }
            }
        }

        /// <summary>
        /// ExpandableObject lets the grid show the nested object's own properties under this entry;
        /// the setter compares with Equals rather than the != operator.
        /// </summary>
        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        [ExpandableObject]
        public VM_NestedProperties Numbers
        {
            get => numbers;
            set
            {
                if (!Equals(numbers, value))
                {
                    numbers = value;
                    OnPropertyChanged(nameof(Numbers));
                }
            }
        }

        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public string String
        {
            get => @string;
            set
            {
                if (@string != value)
                {
                    @string = value;
                    OnPropertyChanged(nameof(String));
                }
            }
        }

        /// <summary>
        /// Get-only, so it keeps its initial text; DisplayName changes only the label shown in the
        /// grid.
        /// </summary>
        [PropertyOrder(5, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        [DisplayName("Read-only String")]
        public string ReadOnlyString { get; } = "Yippee ki-yay readonly";

        /// <summary>
        /// After a change the setter first notifies and then validates, so listeners see the new
        /// value before its error state is updated.
        /// </summary>
        [PropertyOrder(4, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public string NotEmptyString
        {
            get => _notEmptyString;
            set
            {
                if (_notEmptyString != value)
                {
                    _notEmptyString = value;
                    OnPropertyChanged(nameof(NotEmptyString));
                    ValidateNotEmptyString();
                }
            }
        }

        /// <summary>
        /// Reads the property, not the field. For example, setting an empty string makes
        /// IsNullOrEmpty true and adds an Argument alert at Error level under the key
        /// "NotEmptyString"; setting "a" afterwards removes that error.
        /// </summary>
        void ValidateNotEmptyString()
        {
            if (string.IsNullOrEmpty(NotEmptyString))
                AddError(nameof(NotEmptyString), new Alert(AlertTopics.Argument, AlertLevel.Error, "The specified value is invalid.", "Please enter a non-null string."));
            else RemoveError(nameof(NotEmptyString));
        }

        /// <summary>
        /// Uses the != operator on SecureString instances, so the grid must supply a different
        /// instance for a change to be stored and announced.
        /// </summary>
        [PropertyOrder(6, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public SecureString Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        /// <summary>
        /// Compares with Equals, so a new IPAddress instance that Equals considers equal to the
        /// current one is not stored and raises no event.
        /// </summary>
        [PropertyOrder(7, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public IPAddress IP
        {
            get => ip;
            set
            {
                if (!Equals(ip, value))
                {
                    ip = value;
                    OnPropertyChanged(nameof(IP));
                }
            }
        }

        /// <summary>
        /// Declared with the fully qualified RENDALOR.Catalogs.Version type; the backing field's
        /// Version resolves to the same type, so the two match.
        /// </summary>
        [PropertyOrder(8, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public RENDALOR.Catalogs.Version Version
        {
            get => version;
            set
            {
                if (version != value)
                {
                    version = value;
                    OnPropertyChanged(nameof(Version));
                }
            }
        }

        /// <summary>
        /// Starts at MotionSpace.Joint from the field initializer.
        /// </summary>
        [PropertyOrder(8, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public MotionSpace Enumeration
        {
            get => enumeration;
            set
            {
                if (enumeration != value)
                {
                    enumeration = value;
                    OnPropertyChanged(nameof(Enumeration));
                }
            }
        }

        /// <summary>
        /// Get-only with no initializer, so it holds MotionSpace's default value for the object's
        /// lifetime.
        /// </summary>
        [PropertyOrder(9, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        [DisplayName("Read-only Enumeration")]
        public MotionSpace ReadOnlyEnumeration { get; }

        /// <summary>
        /// Unlike the other setters there is no change check, so every assignment, even of the same
        /// instance, stores the value and raises PropertyChanged.
        /// </summary>
        [PropertyOrder(10, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public IChoice StringDictionary
        {
            get => stringDictionary;
            set
            {
                stringDictionary = value;
                OnPropertyChanged(nameof(StringDictionary));
            }
        }

        /// <summary>
        /// Replacing the DirectoryInfo is detected with the != operator; whether the new path
        /// exists is not checked here.
        /// </summary>
        [PropertyOrder(11, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public DirectoryInfo CustomDirectory
        {
            get => customDirectory;
            set
            {
                if (customDirectory != value)
                {
                    customDirectory = value;
                    OnPropertyChanged(nameof(CustomDirectory));
                }
            }
        }

        /// <summary>
        /// Same pattern as CustomDirectory for a FileInfo.
        /// </summary>
        [PropertyOrder(12, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public FileInfo CustomFile
        {
            get => customFile;
            set
            {
                if (customFile != value)
                {
                    customFile = value;
                    OnPropertyChanged(nameof(CustomFile));
                }
            }
        }

        /// <summary>
        /// Uses Uri's != operator; Uri overloads it to compare the URIs' values, so an equal URI in
        /// a new instance is not stored and raises no event.
        /// </summary>
        [PropertyOrder(13, UsageContextEnum.Categorized)]
        [Category(PrimitivesCategory)]
        public Uri CustomURL
        {
            get => customURL;
            set
            {
                if (customURL != value)
                {
                    customURL = value;
                    OnPropertyChanged(nameof(CustomURL));
                }
            }
        }

        /// <summary>
        /// Has no Category or PropertyOrder attribute, so unlike its neighbours its place in the
        /// grid is not set by them; only its label is changed to "Unknown".
        /// </summary>
        [DisplayName("Unknown")]
        public Identifier Identifier
        {
            get => identifier;
            set
            {
                if (identifier != value)
                {
                    identifier = value;
                    OnPropertyChanged(nameof(Identifier));
                }
            }
        }

        #endregion

        #region Collections

        /// <summary>
        /// The Requires attribute names InitializeDependentDouble and DoubleList as strings, so
        /// renaming either member requires updating this attribute. The setter is private, so
        /// outside code can read DependentDouble but not assign it.
        /// </summary>
        [Requires("InitializeDependentDouble", nameof(DoubleList))]
        public double DependentDouble
        {
            get => dependentDouble;
            private set
            {
                if (dependentDouble != value)
                {
                    dependentDouble = value;
                    OnPropertyChanged(nameof(DependentDouble));
                }
            }
        }
        /// <summary>
        /// Sets DependentDouble to the number of items in the list. With the initial five-element
        /// DoubleList the result is 5. A null argument would throw when Count is read.
        /// </summary>
        private void InitializeDependentDouble(List<double> doubles)
        {
            DependentDouble = doubles.Count;
        }

        /// <summary>
        /// The setter only sees array replacement; writing an element of the current array does not
        /// call it and raises no notification.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        public double[] DoubleArray
        {
            get => doubleArray;
            set
            {
                if (doubleArray != value)
                {
                    doubleArray = value;
                    OnPropertyChanged(nameof(DoubleArray));
                }
            }
        }

        /// <summary>
        /// Get-only, so the property cannot be pointed at another array, but the elements of this
        /// array can still be written through it.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        [DisplayName("Read-only double array")]
        public double[] ReadOnlyDoubleArray { get; } = new double[] { 0, 1.11, 2, 3.33, 4 };

        /// <summary>
        /// Replacing the list raises a notification; editing it in place does not, so anything
        /// depending on its count only sees the change when a new list is assigned.
        /// </summary>
        [PropertyOrder(2, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        public List<double> DoubleList
        {
            get => doubleList;
            set
            {
                if (doubleList != value)
                {
                    doubleList = value;
                    OnPropertyChanged(nameof(DoubleList));
                }
            }
        }

        /// <summary>
        /// Same replace-only notification rule as DoubleArray, for strings.
        /// </summary>
        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        public string[] StringArray
        {
            get => stringArray;
            set
            {
                if (stringArray != value)
                {
                    stringArray = value;
                    OnPropertyChanged(nameof(StringArray));
                }
            }
        }

        /// <summary>
        /// Same replace-only notification rule as DoubleList, for strings.
        /// </summary>
        [PropertyOrder(4, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        public List<string> StringList
        {
            get => stringList;
            set
            {
                if (stringList != value)
                {
                    stringList = value;
                    OnPropertyChanged(nameof(StringList));
                }
            }
        }

        /// <summary>
        /// Can contain null and items of any type, including arrays, so the list editor has to cope
        /// with all of them.
        /// </summary>
        [PropertyOrder(5, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        [DisplayName("Random object list")]
        public List<object> ListOfStuff
        {
            get => listOfStuff;
            set
            {
                if (listOfStuff != value)
                {
                    listOfStuff = value;
                    OnPropertyChanged(nameof(ListOfStuff));
                }
            }
        }

        /// <summary>
        /// Typed as IMeasurement, so elements of different measurement types can share the list.
        /// </summary>
        [PropertyOrder(6, UsageContextEnum.Categorized)]
        [Category(CollectionsCategory)]
        public List<IMeasurement> MeasurementList
        {
            get => measurementList;
            set
            {
                if (measurementList != value)
                {
                    measurementList = value;
                    OnPropertyChanged(nameof(MeasurementList));
                }
            }
        }

        #endregion

        #region Nested Collections

        /// <summary>
        /// Get-only with no initializer, and nothing in this class assigns it.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Category(NestedCollectionsCategory)]
        public ObjectGraph ObjectGraph { get; }

        /// <summary>
        /// Compares with Equals, so the Procedure type's own equality decides whether an assignment
        /// counts as a change.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(NestedCollectionsCategory)]
        public Procedure Procedure
        {
            get => procedure;
            set
            {
                if (!Equals(procedure, value))
                {
                    procedure = value;
                    OnPropertyChanged(nameof(Procedure));
                }
            }
        }

        #endregion

        #region Measurements

        /// <summary>
        /// Compared with the m type's != operator before storing.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        public m Unit
        {
            get => unit;
            set
            {
                if (unit != value)
                {
                    unit = value;
                    OnPropertyChanged(nameof(Unit));
                }
            }
        }

        /// <summary>
        /// Uses Length's != operator, so how two lengths count as different is defined by that
        /// type.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        public RENDALOR.Units.Length.Length Measurement
        {
            get => measurement;
            set
            {
                if (measurement != value)
                {
                    measurement = value;
                    OnPropertyChanged(nameof(Measurement));
                }
            }
        }

        /// <summary>
        /// Get-only, so it keeps the values it was created with.
        /// </summary>
        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        [DisplayName("Read-only Measurement")]
        public RENDALOR.Units.Length.Length ReadOnlyMeasurement { get; } = new RENDALOR.Units.Length.Length(666.666, 664, 668);

        /// <summary>
        /// Starts with a NaN value; whether a new assignment counts as a change depends on Length's
        /// != operator.
        /// </summary>
        [PropertyOrder(2, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        public RENDALOR.Units.Length.Length OptionalMeasurement
        {
            get => optionalMeasurement;
            set
            {
                if (optionalMeasurement != value)
                {
                    optionalMeasurement = value;
                    OnPropertyChanged(nameof(OptionalMeasurement));
                }
            }
        }

        /// <summary>
        /// Compares with Equals; setting a new ProportionalMeasurement replaces the whole object,
        /// including its factor.
        /// </summary>
        [PropertyOrder(4, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        public ProportionalMeasurement<RENDALOR.Units.Length.Length> ProportionalMeasurement
        {
            get => proportionalMeasurement;
            set
            {
                if (!Equals(proportionalMeasurement, value))
                {
                    proportionalMeasurement = value;
                    OnPropertyChanged(nameof(ProportionalMeasurement));
                }
            }
        }

        /// <summary>
        /// Replace-only notification as for the other lists; editing an item inside the list does
        /// not call this setter.
        /// </summary>
        [PropertyOrder(5, UsageContextEnum.Categorized)]
        [Category(MeasurementsCategory)]
        public List<VM_ManyMeasurements> ManyMeasurements
        {
            get => manyMeasurements;
            set
            {
                if (manyMeasurements != value)
                {
                    manyMeasurements = value;
                    OnPropertyChanged(nameof(ManyMeasurements));
                }
            }
        }

        #endregion

        #region Spatial

        /// <summary>
        /// Starts as Vector3D.XAxis; compared with Equals, so equality is decided by the concrete
        /// IPosition type.
        /// </summary>
        [PropertyOrder(0, UsageContextEnum.Categorized)]
        [Category(SpatialCategory)]
        public IPosition Position
        {
            get => position;
            set
            {
                if (!Equals(position, value))
                {
                    position = value;
                    OnPropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Typed as the IRotation interface, so any rotation representation can be assigned;
        /// equality uses Equals.
        /// </summary>
        [PropertyOrder(1, UsageContextEnum.Categorized)]
        [Category(SpatialCategory)]
        public IRotation Rotation
        {
            get => rotation;
            set
            {
                if (!Equals(rotation, value))
                {
                    rotation = value;
                    OnPropertyChanged(nameof(Rotation));
                }
            }
        }

        /// <summary>
        /// ExpandableObject lets the grid edit the frame's parts; unlike the other two frames, this
        /// setter uses the != operator.
        /// </summary>
        [PropertyOrder(2, UsageContextEnum.Categorized)]
        [Category(SpatialCategory)]
        [ExpandableObject]
        public MatrixFrame MatrixFrame
        {
            get => matrixFrame;
            set
            {
                if (matrixFrame != value)
                {
                    matrixFrame = value;
                    OnPropertyChanged(nameof(MatrixFrame));
                }
            }
        }

        /// <summary>
        /// Same pose as MatrixFrame, expanded for editing; a change is detected with Equals.
        /// </summary>
        [PropertyOrder(3, UsageContextEnum.Categorized)]
        [Category(SpatialCategory)]
        [ExpandableObject]
        public QuaternionFrame QuaternionFrame
        {
            get => quaternionFrame;
            set
            {
                if (!Equals(quaternionFrame, value))
                {
                    quaternionFrame = value;
                    OnPropertyChanged(nameof(QuaternionFrame));
                }
            }
        }

        /// <summary>
        /// Same pose again in Euler form; a change is detected with Equals.
        /// </summary>
        [PropertyOrder(4, UsageContextEnum.Categorized)]
        [Category(SpatialCategory)]
        [ExpandableObject]
        public EulerFrame EulerFrame
        {
            get => eulerFrame;
            set
            {
                if (!Equals(eulerFrame, value))
                {
                    eulerFrame = value;
                    OnPropertyChanged(nameof(EulerFrame));
                }
            }
        }

        #endregion

        #region Catalog

        /// <summary>
        /// Starts as the first item from the mechanism catalog, read when the view model was
        /// created; changes are detected with Equals.
        /// </summary>
        public CatalogItem CatalogItem { get => _catalogItem; set { if (!Equals(_catalogItem, value)) { _catalogItem = value; OnPropertyChanged(nameof(CatalogItem)); } } }

        /// <summary>
        /// Public name Cataloguable over the field catalogable; it notifies under the property's
        /// name, not the field's.
        /// </summary>
        public Mechanism Cataloguable { get => catalogable; set { if (!Equals(catalogable, value)) { catalogable = value; OnPropertyChanged(nameof(Cataloguable)); } } }

        #endregion

        /// <summary>
        /// Starts from DefaultSettings.Get, read before the constructor changed the unit defaults;
        /// the setter uses the != operator.
        /// </summary>
        public MotionSettings MotionSettings { get => motionSettings; set { if (motionSettings != value) { motionSettings = value; OnPropertyChanged(nameof(MotionSettings)); } } }
    }
}
