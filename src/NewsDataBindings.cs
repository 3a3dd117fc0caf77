/*
 * Declares the same title, text, x and y fields twice: once as a component on a game object, once
 * as a plain class.
 */
using UnityEngine;

namespace Dorrefen
{
	public class NewsDataBindings : MonoBehaviour
	{
		public string title; 
		public string text;
		public int x;
		public int y;
    }

    public class NewsDataBindingsNonMonoBehaviour
    {
        public string title;
        public string text;
        public int x;
        public int y;

    }
}
