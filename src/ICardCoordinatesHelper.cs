/*
 * Contract for card layout maths: card, hand-blocker collider and camera positions with rotations,
 * card spacing, and preview marker scale.
 */
using UnityEngine;

namespace Dorrefen
{
    public interface ICardCoordinatesHelper
    {
        int GetMaximizedCardDistBetweenMoreCards();
        void UpdateClickAndDragContainerFieldCards(ClickAndDragContainer clickAndDragContainerFieldCards);
        PositionAndRotationVo GetHandCardsBlockingColliderPos();
        PositionAndRotationVo GetCameraStandardPosition(int maxCardsPerLine);
        /// <summary>
        /// When the caller omits attachedCardIndex, it is -1.
        /// </summary>
        PositionAndRotationVo CalcCardPosition(string positionType, int slot, bool flyingCard, int attachedCardIndex = -1);
        float GetPreviewMarkerScale();
    }
}
