using UnityEngine;

namespace WELROFEN.Util{
	public enum BGMEnum : int
	{
		MainMenuBGM = 0 ,
		AnimationBGM = 1,
        ResultBGM = 2,
        MariageBGM = 3
	}

	/// <summary>
	/// The values are meant as indices into the sound list, so the order must match it. NoSound
	/// comes after the last real sound.
	/// </summary>
	public enum SEEnum : int
	{
		SoundSE_1 = 0,
		SoundSE_2 = 1,
        SoundSE_3 = 2,
        SoundSE_4 = 3,
        SoundSE_5 = 4,
        SoundSE_6 = 5,
        SoundSE_7 = 6,
        SoundSE_8 = 7,
        SoundSE_9 = 8,
        SoundSE_10 = 9,
        SoundSE_11 = 10,
        SoundSE_12 = 11,
        SoundSE_13 = 12,
        SoundSE_14 = 13,
        SoundSE_15 = 14,
        SoundSE_16 = 15,
        SoundSE_17 = 16,

        NoSound = 17,
	}
}
