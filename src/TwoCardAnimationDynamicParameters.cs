/*
 * Holds the per-call inputs for one TwoCardAnimation: the source and target cards with their
 * positions, game objects and attached cards, an optional modifier animation for the target, and
 * two flags. The constructor only copies its arguments into public fields. TwoCardAnimation reads
 * those fields when it computes timings and while the animation runs.
 */
using UnityEngine;

namespace Dorrefen
{
	public class TwoCardAnimationDynamicParameters
	{
		public BattleScreenCardVo								sourceCardBattleScreenCard;
		/// <summary>
		/// The projectile path and the effects use this value's localPosition, so it is relative to
		/// the animation's parent container.
		/// </summary>
		public PositionAndRotationVo							sourcePosition;
		public GameObject										sourceCardGameObject;
		public CustomList <PositionAndRotationVo>				sourceAttachedPositions;
		/// <summary>
		/// Shake code iterates this list and its target counterpart without null checks, so an
		/// empty list is needed when no cards are attached.
		/// </summary>
		public CustomList<GameObject>							sourceAttachedCardGameObjects;

		public BattleScreenCardVo								targetCardBattleScreenCard;
		public PositionAndRotationVo							targetPosition;
		/// <summary>
		/// Compared with sourceCardGameObject to decide whether a projectile flies; equal objects
		/// mean a self-targeted animation with no flight.
		/// </summary>
		public GameObject										targetCardGameObject;
		public CustomList <PositionAndRotationVo>				targetAttachedPositions;
		public CustomList<GameObject>							targetAttachedCardGameObjects;

		public ModifierAnimationBinding							targetModifierAnimationBinding;	// quick hack for absence of targetCards

		/// <summary>
		/// When true, the projectile flies to the target and back, the target effect appears at the
		/// source, and shakes land on the opposite side.
		/// </summary>
		public bool												reflected;
		/// <summary>
		/// Gates the global source effect and the flight sound; together with reflected, it also
		/// gates the hit sound.
		/// </summary>
		public bool												firstAnimationInGroup;

	
		public TwoCardAnimationDynamicParameters(PositionAndRotationVo sourcePosition,
		                                         BattleScreenCardVo sourceBattleScreenCard,
		                                         GameObject sourceCardGameObject,
		                                         CustomList<PositionAndRotationVo> sourceAttachedPositions,
		                                         CustomList<GameObject> sourceAttachedCardGameObjects,
		                                         PositionAndRotationVo targetPosition,
		                                         BattleScreenCardVo targetBattleScreenCard,
		                                         GameObject targetCardGameObject,
		                                         CustomList<PositionAndRotationVo> targetAttachedPositions,
		                                         CustomList<GameObject> targetAttachedCardGameObjects,
		                                         ModifierAnimationBinding targetModifierAnimationBinding, // quick hack for absence of targetCards
		                                         bool reflected,
		                                         bool firstAnimationInGroup)
		{
			this.sourcePosition = sourcePosition;
			this.sourceCardBattleScreenCard = sourceBattleScreenCard;
			this.sourceCardGameObject = sourceCardGameObject;
			this.sourceAttachedPositions = sourceAttachedPositions;
			this.sourceAttachedCardGameObjects = sourceAttachedCardGameObjects;

			this.targetPosition = targetPosition;
			this.targetCardBattleScreenCard = targetBattleScreenCard;
			this.targetCardGameObject = targetCardGameObject;
			this.targetAttachedPositions = targetAttachedPositions;
			this.targetAttachedCardGameObjects = targetAttachedCardGameObjects;

			this.targetModifierAnimationBinding = targetModifierAnimationBinding;

			this.reflected = reflected;
			this.firstAnimationInGroup = firstAnimationInGroup;
		}
	}
}
