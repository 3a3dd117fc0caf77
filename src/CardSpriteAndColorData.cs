/*
 * Holds the sprite names used to draw small and big cards: fixed names for backgrounds, the card
 * back and counter states, plus lookup tables that turn a card's upper-case category strings (card
 * type, damage type, weapon type, creature type, rarity) into sprite names. The constructor fills
 * every table through InitSpriteMappingTables, so a new instance can be read at once. All fields
 * except the back-side constant are public and writable, so callers can swap any name or table
 * after construction.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Dorrefen
{
	/// <summary>
	/// Each instance builds its own eleven dictionaries, so changing one instance's mapping leaves
	/// every other instance untouched.
	/// </summary>
	public class CardSpriteAndColorData
	{

		/// <summary>
		/// Background sprite names for the small card in its bright, dark and inactive states. As
		/// instance fields they can be overwritten per instance, unlike the back-side constant
		/// below.
		/// </summary>
		public string spriteNameCardSmallBrightBackground = "card_small_vanilla_bright";
		public string spriteNameCardSmallDarkBackground = "card_small_vanilla";
		public string spriteNameCardSmallInactiveBackground = "card_small_grey";

		/// <summary>
		/// Being const, this name is fixed at compile time and shared by every instance, and it is
		/// read through the class name rather than through an object.
		/// </summary>
		public const string SPRITE_NAME_CARD_SMALL_BACKSIDE_BRIGHT = "card_small_backside_bright";


		/// <summary>
		/// Only a bright background is kept for the big card; it has no dark or inactive
		/// counterpart.
		/// </summary>
		public string spriteNameCardBigBrightBackground = "card_big_vanilla_bright";

		/// <summary>
		/// Small-card lookup tables keyed by upper-case category strings and filled in the
		/// constructor. The default string comparer is case-sensitive, so a lower-case key such as
		/// creature finds no entry.
		/// </summary>
		public Dictionary<string, string> smallCardHeadlineDict;
		public Dictionary<string, string> smallCardTypeIconDict;
		/// <summary>
		/// Both NONE and ANY are keys here and map to the generic sprite, so every listed damage
		/// type, including those two, yields an icon.
		/// </summary>
		public Dictionary<string, string> smallCreatureDamageIconTypeDict;
		/// <summary>
		/// This table has no NONE or ANY key. Looking either up with the indexer throws
		/// KeyNotFoundException, and TryGetValue returns false, which is how those values end up
		/// with no weapon icon.
		/// </summary>
		public Dictionary<string, string> smallCreatureWeaponIconDict;
		public Dictionary<string, string> smallCreatureTypeDict;

		/// <summary>
		/// The big-card tables repeat the small ones key for key, with card_big sprite names in
		/// place of card_small.
		/// </summary>
		public Dictionary<string, string> bigCardHeadlineDict;
		public Dictionary<string, string> bigCardTypeIconDict;
		public Dictionary<string, string> bigCreatureDamageIconTypeDict;
		public Dictionary<string, string> bigCreatureWeaponIconDict;
		public Dictionary<string, string> bigCreatureTypeDict;
		/// <summary>
		/// Rarity has a table only for big cards, with the keys COMMON, UNCOMMON, RARE, EPIC and
		/// LEGENDARY.
		/// </summary>
		public Dictionary<string, string> bigCardRarityBackgroundDict;

		/// <summary>
		/// Sprite names for the empty and full state of the small artifact decay counter.
		/// </summary>
		public string smallArtifactDecayCounterEmpty = "card_small_decay_empty";
		public string smallArtifactDecayCounterFull = "card_small_decay";

		/// <summary>
		/// Sprite names for the empty and full state of the small creature bloodlust counter.
		/// </summary>
		public string smallCreatureBloodLustEmpty = "card_small_bloodlust_empty";
		public string smallCreatureBloodLustFull = "card_small_bloodlust";


		/// <summary>
		/// Big-card versions of the decay and bloodlust sprite pairs above.
		/// </summary>
		public string bigArtifactDecayCounterEmpty = "card_big_decay_empty";
		public string bigArtifactDecayCounterFull = "card_big_decay";

		public string bigCreatureBloodLustEmpty = "card_big_bloodlust_empty";
		public string bigCreatureBloodLustFull = "card_big_bloodlust";




		/// <summary>
		/// All mapping tables are filled before the constructor returns, so no dictionary field is
		/// null right after construction.
		/// </summary>
		public CardSpriteAndColorData ()
		{
			InitSpriteMappingTables();
		}


		/// <summary>
		/// Each run replaces every table with a new dictionary, so calling it again discards any
		/// entries callers have added or changed. Several keys share a sprite: SCOURGE and VAMPIRE
		/// both map to the vampirelord sprites, ARMOUR and WEAPON share the item headline but keep
		/// separate footline icons, and NONE and ANY share the generic damage icon. For example,
		/// bigCardHeadlineDict["WEAPON"] gives card_big_headline_item, while
		/// bigCardTypeIconDict["WEAPON"] gives card_big_footline_cardtype_weapon.
		/// </summary>
		protected void InitSpriteMappingTables(){

			//********** SMALL Card Mappings ******************************
			//**Headline**
			smallCardHeadlineDict = new Dictionary<string, string>(){
				{"ARMOUR","card_small_headline_item"},
				{"ARTIFACT","card_small_headline_artifact"},
				{"CREATURE","card_small_headline_creature"},
				{"MOUNT","card_small_headline_mount"},
				{"POWER","card_small_headline_spell"},
				{"SCOURGE","card_small_headline_vampirelord"},
				{"VAMPIRE","card_small_headline_vampirelord"},
				{"WEAPON","card_small_headline_item"},
				{"LOCATION","card_small_headline_location"}
			};
			//**Footline**
			//1. Card Type Icon (rage, vamp and location have also text line icons)
			smallCardTypeIconDict = new Dictionary<string, string>(){
				{"ARMOUR","card_small_footline_cardtype_armor"},
				{"ARTIFACT","card_small_footline_cardtype_artifact"},
				{"CREATURE","card_small_footline_cardtype_creature"},
				{"MOUNT","card_small_footline_cardtype_mount"},
				{"POWER","card_small_footline_cardtype_spell"},
				{"SCOURGE","card_small_footline_cardtype_vampirelord"},
				{"VAMPIRE","card_small_footline_cardtype_vampirelord"},
				{"WEAPON","card_small_footline_cardtype_weapon"},
				{"LOCATION","card_small_footline_location"}
			};
			//2. Damage Icon CREATURE ONLY
			smallCreatureDamageIconTypeDict = new Dictionary<string, string>(){
				{"NONE","card_small_icon_rage_generic"},
				{"ANY","card_small_icon_rage_generic"},
				{"BALLISTIC","card_small_icon_rage_ballistic"},
				{"ELECTRIC","card_small_icon_rage_thunder"},
				{"FIRE","card_small_icon_rage_fire"},
				{"HOLY","card_small_icon_rage_holy"},
				{"ICE","card_small_icon_rage_ice"},
				{"MYSTIC","card_small_icon_rage_mystic"},
				{"PHYSICAL","card_small_icon_rage_physical"},
				{"PSYCHIC","card_small_icon_rage_psychic"},
				{"SHADOW","card_small_icon_rage_shadow"},
				{"TOXIC","card_small_icon_rage_bio"}
			};
			//3. Weapon Icon  ANY and NONE generates NO ICON!!!
			smallCreatureWeaponIconDict = new Dictionary<string, string>(){
				{"BALLISTIC","card_small_icon_weapon_ballistic"},
				{"ELECTRIC","card_small_icon_weapon_thunder"},
				{"FIRE","card_small_icon_weapon_fire"},
				{"HOLY","card_small_icon_weapon_holy"},
				{"ICE","card_small_icon_weapon_ice"},
				{"MYSTIC","card_small_icon_weapon_mystic"},
				{"PHYSICAL","card_small_icon_weapon_physical"},
				{"PSYCHIC","card_small_icon_weapon_psychic"},
				{"SHADOW","card_small_icon_weapon_shadow"},
				{"TOXIC","card_small_icon_weapon_bio"}
			};
			//4. Creature Type
			smallCreatureTypeDict = new Dictionary<string, string>(){
				{"ABOMINABLE","card_small_footline_creaturetype_abominable"},
				{"BESTIAL","card_small_footline_creaturetype_bestial"},
				{"CORRUPTED","card_small_footline_creaturetype_corrupted"},
				{"DEMONIC","card_small_footline_creaturetype_demonic"},
				{"DRACONIC","card_small_footline_creaturetype_draconic"},
				{"ETHEREAL","card_small_footline_creaturetype_etheral"},
				{"LYCANTHROPE","card_small_footline_creaturetype_lycanthrope"},
				{"RIGHTEOUS","card_small_footline_creaturetype_righteous"},
				{"TECHNO","card_small_footline_creaturetype_techno"},
				{"UNDEAD","card_small_footline_creaturetype_undead"},
				{"VAMPIRIC","card_small_footline_creaturetype_vampiric"},
				{"XENO","card_small_footline_creaturetype_xeno"}
			};



			//********** BIG Card Mappings ****************************
			//*************** CREATURES AND ARTIFACTS ***************
			//**Headline**
			bigCardHeadlineDict = new Dictionary<string, string>(){
				{"ARMOUR","card_big_headline_item"},
				{"ARTIFACT","card_big_headline_artifact"},
				{"CREATURE","card_big_headline_creature"},
				{"MOUNT","card_big_headline_mount"},
				{"POWER","card_big_headline_spell"},
				{"SCOURGE","card_big_headline_vampirelord"},
				{"VAMPIRE","card_big_headline_vampirelord"},
				{"WEAPON","card_big_headline_item"},
				{"LOCATION","card_big_headline_location"}
			};
			//**Footline**
			//1. Card Type Icon (rage, vamp and location have also text line icons)
			bigCardTypeIconDict = new Dictionary<string, string>(){
				{"ARMOUR","card_big_footline_cardtype_armor"},
				{"ARTIFACT","card_big_footline_cardtype_artifact"},
				{"CREATURE","card_big_footline_cardtype_creature"},
				{"MOUNT","card_big_footline_cardtype_mount"},
				{"POWER","card_big_footline_cardtype_spell"},
				{"SCOURGE","card_big_footline_cardtype_vampirelord"},
				{"VAMPIRE","card_big_footline_cardtype_vampirelord"},
				{"WEAPON","card_big_footline_cardtype_weapon"},
				{"LOCATION","card_big_footline_cardtype_location"}
			};
			//2. Damage Icon CREATURE ONLY
			bigCreatureDamageIconTypeDict = new Dictionary<string, string>(){
				{"NONE","card_big_icon_rage_generic"},
				{"ANY","card_big_icon_rage_generic"},
				{"BALLISTIC","card_big_icon_rage_ballistic"},
				{"ELECTRIC","card_big_icon_rage_thunder"},
				{"FIRE","card_big_icon_rage_fire"},
				{"HOLY","card_big_icon_rage_holy"},
				{"ICE","card_big_icon_rage_ice"},
				{"MYSTIC","card_big_icon_rage_mystic"},
				{"PHYSICAL","card_big_icon_rage_physical"},
				{"PSYCHIC","card_big_icon_rage_psychic"},
				{"SHADOW","card_big_icon_rage_shadow"},
				{"TOXIC","card_big_icon_rage_bio"}
			};
			//3. Weapon Icon  ANY and NONE generates NO ICON!!!
			bigCreatureWeaponIconDict = new Dictionary<string, string>(){
				{"BALLISTIC","card_big_icon_weapon_ballistic"},
				{"ELECTRIC","card_big_icon_weapon_thunder"},
				{"FIRE","card_big_icon_weapon_fire"},
				{"HOLY","card_big_icon_weapon_holy"},
				{"ICE","card_big_icon_weapon_ice"},
				{"MYSTIC","card_big_icon_weapon_mystic"},
				{"PHYSICAL","card_big_icon_weapon_physical"},
				{"PSYCHIC","card_big_icon_weapon_psychic"},
				{"SHADOW","card_big_icon_weapon_shadow"},
				{"TOXIC","card_big_icon_weapon_bio"}
			};
			//4. Creature Type
			bigCreatureTypeDict = new Dictionary<string, string>(){
				{"ABOMINABLE","card_big_footline_creaturetype_abominable"},
				{"BESTIAL","card_big_footline_creaturetype_bestial"},
				{"CORRUPTED","card_big_footline_creaturetype_corrupted"},
				{"DEMONIC","card_big_footline_creaturetype_demonic"},
				{"DRACONIC","card_big_footline_creaturetype_draconic"},
				{"ETHEREAL","card_big_footline_creaturetype_etheral"},
				{"LYCANTHROPE","card_big_footline_creaturetype_lycanthrope"},
				{"RIGHTEOUS","card_big_footline_creaturetype_righteous"},
				{"TECHNO","card_big_footline_creaturetype_techno"},
				{"UNDEAD","card_big_footline_creaturetype_undead"},
				{"VAMPIRIC","card_big_footline_creaturetype_vampiric"},
				{"XENO","card_big_footline_creaturetype_xeno"}
			};

			//5. Rarity Marker
			bigCardRarityBackgroundDict = new Dictionary<string, string>(){
				{"COMMON","card_big_footline_rarity_common"},
				{"UNCOMMON","card_big_footline_rarity_uncommon"},
				{"RARE","card_big_footline_rarity_rare"},
				{"EPIC","card_big_footline_rarity_epic"},
				{"LEGENDARY","card_big_footline_rarity_legendary"}
			};
			//***************************************************************

		}



	}
}
