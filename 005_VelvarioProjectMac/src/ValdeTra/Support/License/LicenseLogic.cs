using System;

namespace ValdeTra.Support.License
{
	/// <summary>
	/// A product key checked for one platform, application, product, version and restriction.
	/// The key check itself is not part of this source, so every key is refused: Result stays
	/// Invalid and IsValid answers false, and the application runs as it does without a key.
	/// </summary>
	public class LicenseLogic
	{
		public enum PlatformType
		{
			MAC,
			MAC64
		}

		public enum ApplicationType
		{
			MPP
		}

		public enum ProductType
		{
			BASIC,
			PRO,
			Timeline = BASIC,
			Velvario = BASIC,
			HPP = PRO,
			VelvarioProjectPlan = PRO
		}

		public enum VersionType
		{
			V1
		}

		public enum RestrictionType
		{
			DEFAULT_,
			ENTERPRISE,
			Individual = DEFAULT_,
			Personal = DEFAULT_,
			Instore = ENTERPRISE,
			Corporate = ENTERPRISE
		}

		public enum LicenseType
		{
			Invalid,
			TRIAL,
			Commercial,
			CompleteEditor,
			TrialLicense = TRIAL
		}

		public static VersionType CurrentVersion { get { return VersionType.V1; } }

		public string Key { get; private set; }
		public PlatformType Platform { get; private set; }
		public ApplicationType Application { get; private set; }
		public ProductType Product { get; private set; }
		public VersionType Version { get; private set; }
		public RestrictionType Restriction { get; private set; }
		public DateTime InstallDate { get; private set; }

		public LicenseType Result { get; private set; }

		public LicenseLogic(string key, PlatformType platform, ApplicationType application, ProductType product, VersionType version, RestrictionType restriction, DateTime installDate, int days)
		{
			Key = key;
			Platform = platform;
			Application = application;
			Product = product;
			Version = version;
			Restriction = restriction;
			InstallDate = installDate;
			Result = LicenseType.Invalid;
		}

		public bool IsValid()
		{
			return Result != LicenseType.Invalid;
		}

		public string GetLicenseText(bool viewer)
		{
			switch (Result)
			{
				case LicenseType.TRIAL:
					return "Trial";
				case LicenseType.Commercial:
				case LicenseType.CompleteEditor:
					return viewer ? "Advanced Viewer" : "Standard Editor";
				default:
					return string.IsNullOrEmpty(Key) ? "No licence key" : "Invalid licence key";
			}
		}
	}
}
