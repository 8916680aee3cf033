/*
 * Holds a flat table of public string constants, each a GUID-formatted identifier under a readable
 * name. Because they are const, C# copies each literal into every compiled caller, so a changed
 * value reaches another assembly only after that assembly is rebuilt. Most values are uppercase
 * and wrapped in braces, but a few are lowercase or bare, which matters wherever they are compared
 * as plain strings rather than parsed.
 */
#region

using RENDALOR.Catalogs;
using RENDALOR;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System.Collections.Concurrent;

#endregion

// ReSharper disable CheckNamespace

namespace RENDALOR.Reflection;

public static class Suite
{
	/// <summary>
	/// This is the braced uppercase form; System.Guid parsing accepts it as well as the bare
	/// lowercase form used elsewhere, and gives equal Guid values for the same digits.
	/// </summary>
	public const string CellCatalog			  = "{F7A0F776-0B8C-4522-B688-E7B9C6679231}";
	public const string ControllerCatalog	  = "{3DDCFE09-EF01-4987-8AA3-53D1AF55245B}";
	// ReSharper disable once InconsistentNaming
	public const string PartCatalog			  = "{B887BC2B-C4A0-4788-B16D-CD4202A0B347}";
	public const string PositionerCatalog	  = "{1391382A-8DFF-47A6-85A3-324568A3FC10}";
	public const string RobotCatalog		  = "{5A448CC9-661A-4EEC-A88B-323F08DC9CD5}";
	public const string SensorCatalog		  = "{98D4ED6D-B0F1-4536-984A-A771DAE8258D}";
	public const string ToolCatalog			  = "{E01A5A16-B5EC-41BA-A559-71C702B9D223}";
	public const string Assemble			  = "{617077B0-D649-4BF9-8AD9-759C59B39BBF}";
	public const string Disassemble			  = "{2E465AA6-A91C-486D-81FD-63C082A49EAB}";
	/// <summary>
	/// Like every member here, this value is a compile-time constant, so it can appear in attribute
	/// arguments and switch case labels.
	/// </summary>
	public const string CellFactory			  = "{F61FD45C-E98E-42DF-8D0F-834922533944}";
	public const string ControllerFactory	  = "{425ADF6C-D8E0-4475-92F4-66FA840B6E27}";
	public const string JointFactory		  = "{95170D8A-703C-46E1-AC7F-3007B6727493}";
	// ReSharper disable once InconsistentNaming
	public const string PartFactory			  = "{56834E96-F9AA-4E2A-8ABA-241570EB5DA3}";
	public const string ToolFactory			  = "{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}";
	public const string Relocate			  = "{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}";
	public const string Place				  = "{68EFB28E-002B-40A4-89C2-4609C9BF5F50}";
	public const string Attach				  = "{5F7D8604-ECEA-47CE-8D85-A6FE815D6B78}";
	/// <summary>
	/// Braced but lowercase: an ordinal string comparison against an uppercase spelling of the same
	/// digits would not match, while comparing parsed Guid values would.
	/// </summary>
	public const string Calibrate			  = "{ead29fe5-78ce-4822-a1b7-fdbf9d2584de}";
	public const string Frame				  = "{3B6D71E3-31C4-48FB-9406-1BA60015A674}";
	/// <summary>
	/// Has no braces, so any code that concatenates these strings or checks for a leading brace
	/// sees a different shape here.
	/// </summary>
	public const string DecomposeFrame		  = "a5886f51-51cb-41db-bc90-63f01e6f159b";
	public const string Reference			  = "{D1D6B5C7-EEA8-4D63-B61A-6197CD7ED010}";
	public const string Acceleration		  = "{42898A05-F29A-427E-A30B-4BF16B40B623}";
	public const string Blend				  = "{34C7094E-3F75-430A-BDF4-E886C15B1022}";
	/// <summary>
	/// Kinematics is stored bare and lowercase, like DecomposeFrame, InverseSolverSettings and
	/// SimulationExport.
	/// </summary>
	public const string Kinematics			  = "d704e930-0fb6-43c3-9e3e-c0372869d4c8";
	public const string Constraints			  = "{8121981E-84E2-41DF-8907-5CA59CBABBE6}";
	public const string InverseSolverSettings = "6013bdbe-73cb-4e7e-8794-3471ee89e26a";
	public const string Settings			  = "{D072590B-F390-4214-AFBB-41B12144319D}";
	public const string Speed				  = "{A5B0D551-0333-4853-89A0-CD59F86E8958}";
	public const string Target				  = "{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}";
	public const string TargetFilter		  = "{11B7DFF1-1257-40B0-BA4A-74DDEFCF0C4E}";
	public const string TargetProperties	  = "{DF11138A-C3C3-4831-BABF-86D37804F805}";
	public const string OrientTarget		  = "{32A226CB-45CA-447D-A5F8-3184954D3FF8}";
	public const string Sync				  = "{AFE21B2B-DBEF-44B9-B3D8-273161C165DA}";
	public const string TargetResolver        = "{D54BDE18-B003-4494-A38E-5913388DE546}";
	public const string ForceControl		  = "{838DF853-5F51-4F8D-A373-E934794FFE08}";
	public const string Call				  = "{945CC3EC-B212-4B48-85B9-41C752CD1DCA}";
	public const string ChangeSignal		  = "{DB6CD449-C8B8-4ECB-83FF-67F886ABE394}";
	public const string ChangeTool			  = "{9C9397CB-5844-4F1F-8F05-4B061F8F307B}";
	public const string CustomAction		  = "{7546EC92-56F8-42B1-A6E7-6ED625812321}";
	public const string Move				  = "{94AD082F-0C7D-4745-995F-BEA3740AC70D}";
	public const string Procedure			  = "{69A88E66-9D47-4EC2-9B00-E62895E3F650}";
	public const string Wait				  = "{DED04210-9A8C-46A9-AD79-3CA9DB873E2B}";
	public const string GCodeParser			  = "{E0106273-A189-4D70-B740-FADB83E23892}";
	public const string GCodeInterpreter	  = "{4F8DDE0B-1534-4497-AEED-1A745EE2532A}";
    /// <summary>
    /// From here on, spaces replace tabs for alignment; whitespace outside the quotes does not
    /// change any value.
    /// </summary>
    public const string ChangePartLocation    = "{D4523A83-2F5D-476A-9608-D44142C5196E}";
    public const string Backup                = "{3DBDC9FB-B0DA-4CAB-8973-4F029CED284F}";
    public const string Control               = "{21E5B1E8-76CD-48AC-BA58-9A63A8C9CA0F}";
    public const string Export                = "{0EB76AAF-045C-4C3C-87BC-CA7DDFE16B5F}";
    public const string Monitor               = "{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}";
    public const string Signal                = "{9A4C2BBD-0206-41EF-B456-25715E4E40BC}";
    public const string Upload                = "{0459433E-589A-4AB7-A79C-8423127AA971}";
    public const string SubsystemManagement   = "{17551872-CB5B-402B-81DD-BFC5A250F628}";
    public const string SubsystemFactory      = "{D7ABD638-77D0-48AD-9CBC-80CF3B27420B}";
    public const string Diagnosis             = "{2F70315C-9D94-49F0-8B54-F7F55453FFAF}";
    /// <summary>
    /// Bare and lowercase, in the same form as Kinematics.
    /// </summary>
    public const string SimulationExport      = "8b47fe7f-55b0-4335-ab01-04021dc7e8dc";
    public const string VirtualSensor         = "{ABDEB4C4-8C9E-4702-8E1F-AB2CFC9A8055}";
    public const string SensorManager         = "{E5E8D6C7-CDBC-4E4F-BCDE-025CA174B8DE}";
    public const string Log                   = "{DBBC3567-CF92-4E74-987F-47EE408EDB35}";
    public const string Deserialize           = "{CF4CD42F-AE7E-406B-9B49-23EE304FB62D}";
    public const string Serialize           = "{F7AEC697-6BF9-4EB0-8DB8-ABC7032270BE}";
}
