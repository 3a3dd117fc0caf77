/*
 * Holds one card's stats, texts and asset paths as settable properties. The two image setters keep
 * the assigned path and store a translated path, which is what the getters return. A static helper
 * sorts card lists by order value, then by name.
 */
using System;
using System.Collections.Generic;

namespace Dorrefen {

	public class CardServerDataVo {

		public int cardId { get; set; }
		public int baseCardId { get; set; }
		public int health { get; set; }
		public int baseDamage { get; set; }
		public int bloodlust { get; set; }
		public int decayCounter { get; set; }
		public bool uniqueCard { get; set; }
		public bool hasWeaponSlot { get; set; }
		public bool hasArmourSlot { get; set; }
		public string type { get; set; }
		public string rarity { get; set; }
		public string creatureType { get; set; }
		public string baseDamageType { get; set; }
		public int orderValue { get; set; }
		public int level { get; set; }
		public int procCount { get; set; }
		public string textName { get; set; }
		public string textType { get; set; }
		public string description { get; set; }
		public string textUniqueCard { get; set; }
		public string textCreatureType { get; set; }
		public string textSetIndexNumber { get; set; }
		public string imageUrlSetFilterIcon { get; set; }
		public int setId { get; set; }
		public string textSetName { get; set; }
		public string procType1 { get; set; }
		public string procType2 { get; set; }
		public string procType3 { get; set; }
		public string nameProc1 { get; set; }
		public string nameProc2 { get; set; }
		public string nameProc3 { get; set; }
		public string textProc1 { get; set; }
		public string textProc2 { get; set; }
		public string textProc3 { get; set; }
		protected string originalImageUrl;
		protected string _imageUrl;
		
		/// <summary>
		/// Reading this returns the translated path, not the assigned one; the assigned text is
		/// kept in originalImageUrl.
		/// </summary>
		public string imageUrl {
			get {
				return _imageUrl;
			}
			set {
				originalImageUrl = value;
				_imageUrl = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(value);
			}
		}
		
		protected string originalImageUrlSmall;
		protected string _imageUrlSmall;
		
		/// <summary>
		/// Works like imageUrl: the assigned path goes to originalImageUrlSmall, and the getter
		/// returns the translated one.
		/// </summary>
		public string imageUrlSmall {
			get {
				return _imageUrlSmall;
			}
			set {
				originalImageUrlSmall = value;
				_imageUrlSmall = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(value);
			}
		}
		
		public string soundFileUrl { get; set; }
		public string imageUrlSetIcon { get; set; }
		
		public CardServerDataVo() {
			
		}
		
		/// <summary>
		/// Sorts the list in place, ascending by orderValue, with ties broken by textName. For
		/// example, order values 5, 2 and 2, where the 2s are named "Bat" and "Ash", come out as
		/// Ash, Bat, then the card with 5. When order values tie, the first card's textName must
		/// not be null, or CompareTo throws.
		/// </summary>
		public static void SortCardServerDataVoList(List<CardServerDataVo> cards){
			cards.Sort(delegate(CardServerDataVo c1, CardServerDataVo c2){
				if (c1.orderValue == c2.orderValue){
					return c1.textName.CompareTo(c2.textName);
				}
				else if (c1.orderValue > c2.orderValue){
					return 1;
				}
				return -1;
			});
		}

        public bool isDarkGiftProc1 { get; set; }
        public string imageUrlProc1 { get; set; }
		public string imageUrlProc2 { get; set; }
		public string imageUrlProc3 { get; set; }
		public string imageUrlGreyProc1 { get; set; }
		public string imageUrlGreyProc2 { get; set; }
		public string imageUrlGreyProc3 { get; set; }
	}
}
