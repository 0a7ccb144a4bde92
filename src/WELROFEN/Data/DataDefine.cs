/*
 * Holds the blood-type and sex-type enums used by the inputs and turns them into display strings.
 */
namespace WELROFEN.Data
{
	public static class DataDefine
    {
		public enum BloodType
        {
			None = 0,
            A = 1,
            B = 2,
            O = 3,
            AB = 4,
            Unknonw = 5,
        }
		/// <summary>
		/// None is 3, so the zero default of a SexType is not a named member; ConvertSexType
		/// returns an empty string for it, as for None.
		/// </summary>
		public enum SexType
        {
			None = 3,
			Male = 1,
			Female = 2
		}
        /// <summary>
        /// A, B, O and AB return their own names, Unknonw returns a question mark, and None or any
        /// other value returns an empty string.
        /// </summary>
        public static string ConvertBloodType (DataDefine.BloodType bloodType)
		{
			switch (bloodType) {
			case BloodType.A:
			case BloodType.B:
			case BloodType.O:
			case BloodType.AB:
				return bloodType.ToString ();
			case BloodType.Unknonw:
				return "?";
			default:
				return string.Empty;
			}
		}

		public static string ConvertSexType (DataDefine.SexType sexType)
		{
			switch (sexType) {
			
			case SexType.Male:
				return "male";
			case SexType.Female:
				return "female";
			default:
				return string.Empty;
			}
		}
    }
}
