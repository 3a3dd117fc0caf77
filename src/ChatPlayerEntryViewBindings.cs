/*
 * Avatar sprite, name label and user id for one chat player entry.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ChatPlayerEntryViewBindings : MonoBehaviour
    {
        public UISprite spriteAvatar;
        public UILabel labelPlayer;
        public string userId;
    }
}
