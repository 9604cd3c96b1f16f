/*
 * Groups print-setting enumerations as nested types of one class; only Orientation has explicit
 * values (1 and 2), and the rest number from zero.
 */
namespace ValdeTra.Enums {
	public class PrintEnums {
		#region Unions

		#region AdditionalType

		public enum AdditionalType {
			AfterEveryPage,
			AfterLastPage
		}

		#endregion

		#region BordersType

		public enum BordersType {
			EveryPage,
			None
		}

		#endregion

		#region Orientation

		public enum Orientation {
			Portrait = 1,
			Landscape = 2
		}

		#endregion

		#region ScalingType

		public enum ScalingType {
			Adjust,
			Fit,
			Default
		}

		#endregion

		#region SettingType

		public enum SettingType {
			View,
			Report
		}

		#endregion

		#region TRType

		public enum TRType {
			All,
			Range
		}

		#endregion

		#endregion
	}
}
