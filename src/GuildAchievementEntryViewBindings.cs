/*
 * Quest image texture and text string for one guild achievement entry.
 */
using UnityEngine;

namespace Dorrefen
{
	public class GuildAchievementEntryViewBindings : MonoBehaviour
	{
		public UITexture textureQuestImage;
		public string text;
	}
}
