/*
 * Unity component that lets a card game object carry an integer card id.
 */
using UnityEngine;

namespace Dorrefen
{
	public class CardData : MonoBehaviour
	{
		public int cardId {get;set;}
	}
}
