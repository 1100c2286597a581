/*
 * Scales screen fractions to pixels; e.g. tx 0.5 on an 800-wide screen gives 400.
 */
using UnityEngine;


public static class ScreenHelper
{
	public static Rect screenRect(float tx, float ty, float tw, float th)
	{
		float x = tx * Screen.width;
		float y = ty * Screen.height;
		float w = tw * Screen.width;
		float h = th * Screen.height;
		return new Rect(x,y,w,h);
	}
}
