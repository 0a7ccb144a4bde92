/*
 * Serializable container holding result data and a score that starts at 5000.
 */
using WELROFEN.Data;

namespace WELROFEN.Util {
	[System.Serializable]
	public class SaveFile {
		public ResultData[] resultDatas;

		public int score = 5000;

		public SaveFile() { }
	}

}
