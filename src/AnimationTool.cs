using System.Collections.Generic;
using Holoville.HOTween;

namespace Dorrefen
{
	/// <summary>
	/// This animation tool class provides methods that can be applied to any object that 
	/// has animations applied. One of them is SkipAnimations();
	/// </summary>
	public class AnimationTool
	{
		//--------------------------------------------------------
		//--------[ applying animation related methods ]----------
		//--------------------------------------------------------

		/// <summary>
		/// Sends all animations (HOTween Animations) on this object and its childen to their final state.
		/// </summary>
		/// <param name="objectWithTweens">The object to inspect for HOTween animations and playing them to the end of animation.</param>
		public static void SkipAnimations (object objectWithTweens)
		{
			// Passing true also collects tweens on children of the target.
			List<Tweener> childTweens = HOTween.GetTweenersByTarget (objectWithTweens, true);
			if (childTweens != null) {
				foreach (Tweener tween in childTweens) {
					// Complete moves each tween to its end values at once.
					tween.Complete ();
				}
			}
		}
	}
}
