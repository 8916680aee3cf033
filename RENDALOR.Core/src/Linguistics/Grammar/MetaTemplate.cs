/*
 * Holds an ordered list of syntax arguments, indexes them by name into two dictionaries, fills
 * them with text or objects through those dictionaries, and renders the valid ones to a code block
 * or a string. BuildTemplate, or a lookup name containing "@", has to build the dictionaries
 * before any assignment; until then lookups return null and assignments do nothing. Simplify
 * merges neighbouring string arguments in place, and SetLanguage pushes one language down the
 * argument tree.
 */
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using static System.String;

namespace RENDALOR.Linguistics.Grammar
{
	#region MetaTemplate
	[DataContract]
	public partial class MetaTemplate : ICloneable<MetaTemplate>
	{
		/// <summary>
		/// The top-level arguments in render order; this list is serialized, while both lookup
		/// dictionaries below are not and stay null until rebuilt.
		/// </summary>
		[DataMember] internal List<IHAL_MetaSyntaxArgument> Arguments { get; set; } =
			new List<IHAL_MetaSyntaxArgument>();

		internal MetaTemplate()
		{
		}

		[DataMember] internal MachineLanguage Language { get; set; }
		/// <summary>
		/// Maps a completable argument's Name to every argument carrying that name, in tree order,
		/// so that one assignment fills all of them.
		/// </summary>
		internal Dictionary<string, List<IHAL_CompletableMetaSyntaxArgument>> Variables { get; set; }

		internal Dictionary<string, List<IHAL_MetaSyntaxArgument>> ValidationVariables { get; set; }

		internal List<IHAL_CompletableMetaSyntaxArgument> GetArguments(string name)
		{
			// Only the part before the first "@" is used as the key, and the dictionary is rebuilt
			// first; "size@2" looks up "size".
			if (name.Contains("@"))
			{
				name = name.Split('@')[0];
				BuildVariableDictionary();
			}

			if (Variables == null)
				return null;
			if (!Variables.TryGetValue(name, out var args))
				return null;
			return args;
		}

		internal List<IHAL_MetaSyntaxArgument> GetValidationArguments(string name)
		{
			if (name.Contains("@"))
			{
				name = name.Split('@')[0];
				BuildValidationDictionary();
			}

			if (ValidationVariables == null)
				return null;
			if (!ValidationVariables.TryGetValue(name, out var args))
				return null;
			return args;
		}

		internal void AssignToVariables(string name, string text)
		{
			// An unknown name, or dictionaries not yet built, gives null, which is treated as
			// empty, so the call does nothing.
			foreach (var argument in GetArguments(name) ?? Enumerable.Empty<IHAL_CompletableMetaSyntaxArgument>())
				argument.Add(text);
		}

		/// <summary>
		/// The object goes only to RENDALOR_MetaCompleteArgument entries, while every validation
		/// argument of the name gets it as validation data.
		/// </summary>
		internal void AssignToVariables(string name, object obj, int index = -1)
		{
			foreach (var argument in (GetArguments(name)?.OfType<RENDALOR_MetaCompleteArgument>() ?? Enumerable.Empty<RENDALOR_MetaCompleteArgument>()))
				argument.AddObject(obj, index);

			foreach (var argument in GetValidationArguments(name) ?? Enumerable.Empty<IHAL_MetaSyntaxArgument>())
				argument.AddValidationData(obj, index);
		}

		/// <summary>
		/// Each property is assigned under its key's Name; the template is returned so calls can be
		/// chained, and a null manager leaves it unchanged.
		/// </summary>
		internal MetaTemplate AssignToVariables(PropertyManager properties)
		{
			if (properties != null)
			{
				foreach (var variable in properties)
					AssignToVariables(variable.Key.Name, variable.Value);
			}

			return this;
		}

		internal MetaTemplate AssignToVariables(IExtensible extensible)
		{
			return AssignToVariables(extensible?.ExtensionProperties);
		}

		/// <summary>
		/// Reaches link arguments at the top level and those returned by GetAtomicArguments of
		/// top-level compound arguments.
		/// </summary>
		internal void SetLinkStart(bool link)
		{
			foreach (var link_obj in Arguments.OfType<RENDALOR_MetaLinkSyntax>())
				link_obj.LinkedAtStart = link;

			foreach (var compound_args in Arguments.OfType<IHAL_MetaCompoundArgument>())
			{
				foreach (var link_obj in compound_args.GetAtomicArguments().OfType<RENDALOR_MetaLinkSyntax>())
					link_obj.LinkedAtStart = link;
			}
		}

		internal void SetLinkEnd(bool link)
		{
			foreach (var link_obj in Arguments.OfType<RENDALOR_MetaLinkSyntax>())
				link_obj.LinkedAtEnd = link;

			foreach (var compound_args in Arguments.OfType<IHAL_MetaCompoundArgument>())
			{
				foreach (var link_obj in compound_args.GetAtomicArguments().OfType<RENDALOR_MetaLinkSyntax>())
					link_obj.LinkedAtEnd = link;
			}
		}

		internal void BuildTemplate()
		{
			// Both dictionaries are replaced from scratch, so lists obtained before this call no
			// longer belong to the template.
			BuildValidationDictionary();
			BuildVariableDictionary();
		}

		internal CodeBlock RenderToCodeBlock(
			LanguageExportGraph graph,
			DeclarationMode declarationMode = DeclarationMode.Inline,
			SyntacticFunction hostFunction = null,
			string propertyChain = ""
		)
		{
			var results = new List<CodeBlock>(Arguments.Count);

			foreach (var argument in Arguments)
			{
				// Invalid arguments and arguments that render to null are skipped; when none
				// remain, null is returned rather than an empty block.
				if (!argument.IsValid)
					continue;

				var tmp = argument.RenderToCodeBlock(graph, declarationMode, hostFunction, propertyChain);

				if (tmp == null)
					continue;

				results.Add(tmp);
			}

			if (results.Count == 0)
				return null;

			return CodeBlock.FromCollection(results, graph, "");
		}

		/// <summary>
		/// Unlike RenderToCodeBlock, this returns an empty string when nothing renders.
		/// </summary>
		internal string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline)
		{
			var result = new StringBuilder();

			foreach (var arg in Arguments)
			{
				if (!arg.IsValid)
					continue;

				string tmp = arg.RenderToString(declarationMode);

				if (IsNullOrEmpty(tmp))
					continue;

				result.Append(tmp);
			}

			return result.ToString();
		}

		internal void BuildVariableDictionary()
		{
			Variables = new Dictionary<string, List<IHAL_CompletableMetaSyntaxArgument>>();

			foreach (var arguments in Arguments)
				BuildSubVariableDictionary(arguments);
		}

		private void BuildSubVariableDictionary(IHAL_MetaSyntaxArgument argument)
		{
			var variable = argument as IHAL_CompletableMetaSyntaxArgument;

			// A completable argument is recorded and its children are not searched, even if it is
			// also compound.
			if (variable != null)
			{
				if (!Variables.TryGetValue(variable.Name, out var linked_variables))
					Variables[variable.Name] = linked_variables = new List<IHAL_CompletableMetaSyntaxArgument>();

				linked_variables.Add(variable);
				return;
			}

			var compound_argument = argument as IHAL_MetaCompoundArgument;

			if (compound_argument != null)
			{
				foreach (var compound_arg in compound_argument.Values)
					BuildSubVariableDictionary(compound_arg);
			}
		}

		internal void BuildValidationDictionary()
		{
			ValidationVariables = new Dictionary<string, List<IHAL_MetaSyntaxArgument>>();

			foreach (var arguments in Arguments)
				BuildSubValidationDictionary(arguments);
		}

		private void BuildSubValidationDictionary(IHAL_MetaSyntaxArgument argument)
		{
			// Children are indexed before their compound parent, which may itself be added under
			// its ValidationName.
			if (argument is IHAL_MetaCompoundArgument compound_argument)
			{
				foreach (var compound_arg in compound_argument.Values)
					BuildSubValidationDictionary(compound_arg);
			}

			if (argument.RequiresValidationMethodInvoke)
			{
				if (!ValidationVariables.TryGetValue(argument.ValidationName, out var list))
					ValidationVariables[argument.ValidationName] = list = new List<IHAL_MetaSyntaxArgument>();

				list.Add(argument);
			}
		}

		internal bool CheckStateChanged(Dictionary<string, List<object>> currentState)
		{
			// True if any state-change argument either is not marked as a state change or reports
			// StateChanged; with no such arguments the result is false.
			return Arguments.OfType<IHAL_StateChangeMetaSyntaxArgument>().Any(arg =>
			{
				if (arg.IsStateChange)
					return arg.StateChanged;
				return true;
			});
		}

		internal void Simplify()
		{
			// Holds one flag per argument, parallel to Arguments, marking entries merged into an
			// earlier string.
			var toRemove = new List<bool>(Arguments.Count);
			IHAL_MetaSyntaxArgument last = null;

			foreach (var current in Arguments)
			{
				// last is not advanced after a merge, so a run of strings all joins into the first
				// one; "a","b",X,"c" becomes "ab",X,"c" with flags false,true,false,false.
				if (last is RENDALOR_MetaSyntaxString last_string)
				{
					if (current is RENDALOR_MetaSyntaxString current_string)
					{
						last_string.Text += current_string.Text;
						toRemove.Add(true);
						continue;
					}
				}

				toRemove.Add(false);
				last = current;
			}

			// Removing from the end keeps the indices of entries not yet visited valid.
			for (var i = toRemove.Count - 1; i >= 0; i--)
			{
				if (toRemove[i])
					Arguments.RemoveAt(i);
			}
		}

		internal void SetLanguage(MachineLanguage language)
		{
			Language = language;

			// Null entries are skipped; the language is set on each remaining argument and
			// whatever RecursivelySetLanguage reaches from it.
			foreach (var argument in Arguments.Where(a => a != null))
				Helpers.RecursivelySetLanguage(argument, language);
		}

		public override string ToString()
		{
			var result = new StringBuilder();
			// Writes a header line, then one line per argument from its ToString.
			result.AppendLine("OriginalString:");
			foreach (var argument in Arguments)
				result.AppendLine(argument.ToString());

			return result.ToString();
		}


		public MetaTemplate Clone()
		{
			return new MetaTemplate(this);
		}
	}
	#endregion
}
