/*
 * Pairs a label and an icon sprite with an integer id for a reusable entry.
 */
using UnityEngine;

namespace Dorrefen
{
	public class IconLabelBindings : MonoBehaviour
	{
		public int id;
		public UILabel label;
		public UISprite icon;
	}
}
