/*
 * Brings a Resource in line with a flat string Model. PerformCheck stores the model, then runs one
 * helper per field. Each helper reads the model's text and the resource's current value, turns
 * null into empty on both sides, and writes the model text through SetField only when the two
 * differ. Type, StandardRate and CostPerUse are read from the resource through ToString. For those
 * fields, a match depends on the model string having exactly the same text form.
 */
using ValdeTra.Mpp;

namespace ValdeTra.MPPPCL.Mpp
{
	public class ResourceInfoHelper
	{
		public Resource Resource {get; set;}
		public Model ResourceModel {get; set;}

		public ResourceInfoHelper (Resource resource)
		{
			this.Resource = resource;
		}

		/// <summary>
		/// Checks if values for resource class are the same. If there are differences - changes resource class values
		/// </summary>
		public bool PerformCheck(Model model)
		{
			// Every helper reads ResourceModel, so it is assigned before any of them runs. A null
			// model makes the first helper throw.
			this.ResourceModel = model;

			// The non-short-circuit | makes every helper run, so all differing fields are written.
			// For example, if Notes and Name both differ, both are set and true is returned. With
			// ||, the chain would stop after Notes.
			return SetResourceNotesIfNeeded()
				| SetResourceMaterialLabelIfNeeded()
				| SetResourceGroupIfNeeded()
				| SetResourceCodeIfNeeded()
				| SetResourceEmailIfNeeded()
				| SetResourceInitialsIfNeeded()
				| SetResourceTypeIfNeeded()
				| SetResourceNameIfNeeded()
				| SetStandardRateIfNeeded()
				| SetCostPerUseIfNeeded();
		}

		/// <summary>
		/// Null and "" compare as equal, so a null model value against an empty resource value is
		/// no change. When a null model value does differ from the resource, the empty string is
		/// what gets written.
		/// </summary>
		private string GetRightValue(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}

			return value;
		}

		private bool SetResourceNotesIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Notes);
			var resource = GetRightValue(Resource.Notes);

			// string.Equals is ordinal and case-sensitive, so "abc" against "ABC" counts as a
			// difference and the field is rewritten.
			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Notes, resourceModel, null, false);
			return true;
		}

		private bool SetResourceMaterialLabelIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.MaterialLabel);
			var resource = GetRightValue(Resource.MaterialLabel);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.MaterialLabel, resourceModel, null, false);
			return true;
		}

		private bool SetResourceGroupIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Group);
			var resource = GetRightValue(Resource.Group);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Group, resourceModel, null, false);
			return true;
		}

		private bool SetResourceCodeIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Code);
			var resource = GetRightValue(Resource.Code);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Code, resourceModel, null, false);
			return true;
		}

		private bool SetResourceEmailIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Email);
			var resource = GetRightValue(Resource.EmailAddress);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.EmailAddress, resourceModel, null, false);
			return true;
		}

		private bool SetResourceInitialsIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Initials);
			var resource = GetRightValue(Resource.Initials);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Initials, resourceModel, null, false);
			return true;
		}

		private bool SetResourceTypeIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Type);
			// The enum value is compared by its name text, so the model's Type string must spell
			// that name exactly to count as unchanged.
			var resource = GetRightValue(Resource.Type.ToString());

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Type, resourceModel, null, false);
			return true;
		}

		private bool SetResourceNameIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.Name);
			var resource = GetRightValue(Resource.Name);

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.Name, resourceModel, null, false);
			return true;
		}

		private bool SetStandardRateIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.StandardRate);
			// The comparison is between texts, not amounts. If the resource's rate prints
			// differently from the model's spelling of the same amount, SetField is still called.
			var resource = GetRightValue(Resource.StandardRate.ToString());

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.StandardRate, resourceModel, null, false);
			return true;
		}

		private bool SetCostPerUseIfNeeded()
		{
			var resourceModel = GetRightValue(ResourceModel.CostPerUse);
			var resource = GetRightValue(Resource.CostPerUse.ToString());

			if (resourceModel.Equals(resource))
			{
				return false;
			}

			this.Resource.SetField(ResourceField.CostPerUse, resourceModel, null, false);
			return true;
		}

		/// <summary>
		/// Carries the wanted values as text, one property per compared field. That includes the
		/// type and the two cost fields.
		/// </summary>
		public class Model
		{
			public string Name { get; set;}
			public string Type {get; set;}
			public string Initials {get; set;}
			public string Email {get; set;}
			public string Code {get; set;}
			public string Group {get; set;}
			public string MaterialLabel {get; set;}
			public string Notes {get; set;}
			public string StandardRate {get; set;}
			public string CostPerUse {get; set;}
			public Model () {}
		}
	}
}
