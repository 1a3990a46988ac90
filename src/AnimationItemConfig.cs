/*
 * Holds sprite sets for coins at three levels and for gems, plus the sample and keyframe-step
 * numbers that AnimationItem divides into frame and blink durations.
 */
using UnityEngine;

public class AnimationItemConfig : ScriptableObject
{
	#region Fields
	[Element("Coin"), SerializeField] private Sprite[] _coinLv1s;
	[Element("Coin"), SerializeField] private Sprite[] _coinLv2s;
	[Element("Coin"), SerializeField] private Sprite[] _coinLv3s;

	[Element("Gem"), SerializeField] private Sprite[] _gems;

	/// <summary>
	/// With these defaults each sprite frame lasts 10 / 120 s.
	/// </summary>
	[Header("Normal"), SerializeField] private int _samples = 120;
	[SerializeField] private int _keyframeStep = 10;

	[Header("Blink")]
	[InspectorName ("Samples"), SerializeField] private int _blinkSamples = 90;
	[InspectorName("Sprite Keyframe Step"), SerializeField] private int _blinkSpriteKeyframeStep = 10;
	[InspectorName ("Alpha Keyframe Step"), SerializeField] private int _blinkAlphaKeyframeStep = 5;
	#endregion

	#region Methods
	/// <summary>
	/// Coins are chosen by level 1 to 3 and gems ignore the level. Any other type or coin level
	/// returns null.
	/// </summary>
	public Sprite[] GetSprites(ItemType type, int level)
	{
		if (type == ItemType.Coin)
		{
			if (level == 1)
				return _coinLv1s;
			else if (level == 2)
				return _coinLv2s;
			else if (level == 3)
				return _coinLv3s;
		}
		else if (type == ItemType.Gem)
			return _gems;

		return null;
	}
	#endregion

	#region Properties
	public int Samples { get { return _samples; } }
	public int KeyframeStep { get { return _keyframeStep; } }

	public int BlinkSamples { get { return _blinkSamples; } }
	public int BlinkSpriteKeyframeStep { get { return _blinkSpriteKeyframeStep; } }
	public int BlinkAlphaKeyframeStep { get { return _blinkAlphaKeyframeStep; } }
	#endregion
}
