/*
 * Builds a tree of placeholder settings nodes for debugging. Each node whose maxNesting is above
 * zero creates one to five children with maxNesting one lower, so maxNesting bounds the depth
 * below a node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENDALOR.UI.ViewModels;
namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
	public class NestedSettingsMockup : IVM_Identified, INested
	{
		public NestedSettingsMockup(string alias, string description, int maxNesting)
		{
			Alias = alias;
			Description = description;

			var settings = new List<NestedSettingsMockup>();

			var (min, max) = (1, 6);
			if (maxNesting > 0)
			{
				// The seed depends only on maxNesting, so every node at the same depth gets the
				// same child count; Next(1, 6) returns 1 to 5.
				var rand = new Random(666 - maxNesting * 4);
				var amount = rand.Next(min, max);
				for (var i = 0; i < amount; i++)
				{
					var tab = new NestedSettingsMockup("Tab", "Tab description", maxNesting - 1);

					settings.Add(tab);
				}
			}

			InnerSettings = settings;
		}

		public string Alias { get; }
		public string Description { get; }
		public List<NestedSettingsMockup> InnerSettings { get; }
		public IEnumerable GetNestedItems() => InnerSettings;
	}
}
