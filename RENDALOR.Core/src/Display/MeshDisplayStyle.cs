using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using static System.Drawing.Color;

namespace RENDALOR.Display
{
	/// <summary>
	/// Represents the display style for a mesh, includes lighting and coloring
	/// </summary>
	[DataContract]
	public partial class MeshDisplayStyle : ICloneable<MeshDisplayStyle>, IEquatable<MeshDisplayStyle>
	{
		/// <summary>
		/// Ctor used for deserialization
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		protected MeshDisplayStyle() { }

		/// <summary>
		/// A colour left null keeps its default; shine is the gloss, reflection the reflectivity
		/// and reserved the emissivity.
		/// </summary>
		public MeshDisplayStyle(Color color, Color? ambient = null, Color? diffuse = null, Color? specular = null, byte shine = 30, byte reflection = 0, byte reserved = 0)
		{
			Color = color;
			AmbientColor = ambient ?? AmbientColor;
			EmissiveColor = diffuse ?? EmissiveColor;
			SpecularColor = specular ?? SpecularColor;
			Gloss = shine;
			Reflectivity = reflection;
			Emissivity = reserved;
		}

		protected MeshDisplayStyle(MeshDisplayStyle clonee)
			: this(clonee.Color, clonee.AmbientColor, clonee.EmissiveColor, clonee.SpecularColor, clonee.Gloss, clonee.Reflectivity, clonee.Emissivity)
		{
		}
		
		/// <summary>
		/// Empty differs under Equals from every ARGB colour, including transparent black.
		/// </summary>
		[DataMember]
		public Color Color { get; set; } = Empty;
		[DataMember]
		public Color AmbientColor { get; set; } = Black;
		[DataMember]
		public Color EmissiveColor { get; set; } = Black;
		[DataMember]
		public Color SpecularColor { get; set; } = White;
		[DataMember]
		public byte Gloss { get; set; } = 30;
		
		/// <summary>
		/// Reflectivity and Emissivity default to 0, and like Gloss take 0 to 255.
		/// </summary>
		[DataMember]
		public byte Reflectivity { get; set; }
		[DataMember]
		public byte Emissivity { get; set; }

		/// <summary>
		/// Create a deep copy of this <see cref="MeshDisplayStyle"/>
		/// </summary>
		/// <returns>the new, deep copied object</returns>
		public MeshDisplayStyle Clone() => new MeshDisplayStyle(this);

		/// <summary>
		/// Compare to another <see cref="MeshDisplayStyle"/>
		/// </summary>
		/// <param name="other">the object to compare</param>
		/// <returns>true if same values, otherwise false</returns>
		public override bool Equals(object other) => Equals(other as MeshDisplayStyle);

		/// <summary>
		/// Compare to another <see cref="MeshDisplayStyle"/>
		/// </summary>
		/// <param name="other">the object to compare</param>
		/// <returns>true if same values, otherwise false</returns>
		public bool Equals(MeshDisplayStyle other)
		{
			if (other is null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// Color.Equals also compares name and known-colour state, so Black and FromArgb(255,
			// 0, 0, 0) make two styles unequal.
			return Color.Equals(other.Color)
				&& AmbientColor.Equals(other.AmbientColor)
				&& EmissiveColor.Equals(other.EmissiveColor)
				&& SpecularColor.Equals(other.SpecularColor)
				&& Gloss == other.Gloss
				&& Reflectivity == other.Reflectivity
				&& Emissivity == other.Emissivity;
		}

		/// <summary>
		/// Hashes the same seven fields that Equals compares, so equal styles get equal hashes.
		/// Unchecked lets the multiply wrap instead of throwing on overflow.
		/// </summary>
		public override int GetHashCode()
			=> new object[] { Color, AmbientColor, EmissiveColor, SpecularColor, Gloss, Reflectivity, Emissivity }
				.Aggregate(1887887799, (hash, obj) => unchecked(hash * -1521134295 + obj.GetHashCode()));
	}
}
