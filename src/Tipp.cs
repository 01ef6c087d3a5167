/*
 * A serializable loading-screen tip: an image, text and an optional display condition.
 */
using UnityEngine;

[System.Serializable]
public class Tipp
{
	public Sprite image;
	public string text;
	public string feltetel = string.Empty;
	/// <summary>
	/// Valid when feltetel is empty or the special save under it is exactly "true".
	/// </summary>
	public bool isValid()
	{
		if (feltetel == string.Empty)
		{
			return true;
		}
		else
		{
			if (TheGame.curSave.GetSpecialSave(feltetel) == "true")
			{
				return true;
			}
		}
		return false;
	}
}
