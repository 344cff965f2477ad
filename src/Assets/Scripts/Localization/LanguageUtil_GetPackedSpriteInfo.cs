/*
 * MonoBehaviour with an empty constructor and no other members.
 */
using UnityEngine;

public class LanguageUtil_GetPackedSpriteInfo : MonoBehaviour
{
	public LanguageUtil_GetPackedSpriteInfo()
	{
	}
}
