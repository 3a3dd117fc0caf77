/*
 * Turns combat events into typed CombatEventDataVo subclasses along two paths. On the first, raw
 * LitJson data is deserialized with JsonMapper according to each event's type. On the second,
 * arrays of already-typed GenericCombatEventVo are mapped through each subclass's
 * CreateFromGenericEvent factory. TranslateReplayLogCombatEventLists walks a replay log and hands
 * each entry's event array to TranslateCombatEventList. Both paths switch on the combatEventType
 * string against the CombatEventType constants and drop any type that has no case. They also log
 * and skip any event whose conversion throws, so an output list can be shorter than its input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using Dorrefen;

namespace Dorrefen
{
public class CombatEventParseHelper
{
	
	public CombatEventParseHelper ()
	{

	}
	
	private static Dictionary<string, int>  flyingMap = new Dictionary<string, int> (){ {"true", 1}, {"false", 0}};
	private static Dictionary<string, int>  trueMap = new Dictionary<string, int> (){ {"true", 1}, {"false", 0}};

	/// <summary>
	/// Returns one inner list per replay entry, in order. Each entry that is not a round marker
	/// must be a JSON object holding data.combatEvents; otherwise the cast or the indexing throws
	/// out of this method, because there is no try block here.
	/// </summary>
	public static CustomList<CustomList<CombatEventDataVo>> TranslateReplayLogCombatEventLists (JsonData replayJsonData)
	{
		CustomList<CustomList<CombatEventDataVo>> combatEventListFinal = new CustomList<CustomList<CombatEventDataVo>> ();
	
		for (int i = 0; i < replayJsonData.Count; i++) {
			IDictionary replayJsonEntry = (IDictionary)replayJsonData [i];

			// Entries that carry a ___round key mark round boundaries and add no list, so the
			// result can have fewer entries than replayJsonData.
			if (replayJsonEntry.Contains ("___round")) {				
				// skip round notation entries in session log				
				continue;
			}			
			
			combatEventListFinal.Add (CombatEventParseHelper.TranslateCombatEventList (replayJsonData [i] ["data"] ["combatEvents"]));
		}
		
		return combatEventListFinal;
	}

	/// <summary>
	/// Maps a JSON boolean to an int: null gives -1, a value whose ToString is "True" gives 1, and
	/// anything else gives 0. The object cast makes this a plain reference null check. Example:
	/// true becomes "True" and returns 1, false returns 0.
	/// </summary>
	protected static int ConvertNullableBooleanToInt (JsonData booleanValue)
	{
		if ((object)booleanValue == null) {
			return -1;	
		}
		
		string strVal = booleanValue.ToString ();
		return strVal == "True" ? 1 : 0;
	}
	
	/// <summary>
	/// Typed path: each GenericCombatEventVo is copied into the subclass named by its
	/// combatEventType, and an unknown type adds nothing. BASE_DAMAGE and PROC_EFFECT both produce
	/// a ProcEventDataVo.
	/// </summary>
	public static CustomList<CombatEventDataVo> MapCombatEvents (GenericCombatEventVo[] combatEvents)
	{
		
		CustomList<CombatEventDataVo> combatEventList = new CustomList<CombatEventDataVo> ();
		
		for (int i = 0; i < combatEvents.Length; i++) {
			
			GenericCombatEventVo genericEvent = combatEvents [i];
			
			string eventType = genericEvent.combatEventType;
			
			try {
				switch (eventType) {
				case CombatEventType.INIT_GAME:
					combatEventList.Add (InitGameEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
					
				case CombatEventType.DRAW_CARD:
					combatEventList.Add (DrawCardEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
								
				case CombatEventType.REMOVE_CARD_FROM_HAND:
					combatEventList.Add (DiscardCardEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
					
				case CombatEventType.PLAY_CARD:
					combatEventList.Add (PlayCardEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
					
				case CombatEventType.BASE_DAMAGE:
				case CombatEventType.PROC_EFFECT:
					combatEventList.Add (ProcEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
								
				case CombatEventType.REARRANGE_CARDS:
					combatEventList.Add (RearrangeCardsEventDataVo.CreateFromGenericEvent (genericEvent));
					break;

				case CombatEventType.REMOVE_CARD_FROM_PLAY:
					combatEventList.Add (RemoveCardEventDataVo.CreateFromGenericEvent(genericEvent));
					break;
					
				case CombatEventType.EQUIP_ITEM:
					combatEventList.Add (EquipItemEventDataVo.CreateFromGenericEvent (genericEvent));
					break;

				case CombatEventType.END_OF_GAME:
					combatEventList.Add (EndOfGameEventDataVo.CreateFromGenericEvent (genericEvent));
					break;
					
				}
			} catch (Exception e) {
				// A throwing factory loses only that one event, and the loop goes on with the
				// next.
				Debug.LogWarning ("Exception bei Event " + eventType + "\n\n" + e.ToString () + "\n\n" + genericEvent.ToString ());
			}
		}
		
		return combatEventList;
	}
	
	
	/// <summary>
	/// JSON path: rewrites the flying field of PLAY_CARD, BASE_DAMAGE, PROC_EFFECT and EQUIP_ITEM
	/// entries in place, so the caller's JsonData is changed by this call.
	/// </summary>
	public static CustomList<CombatEventDataVo> TranslateCombatEventList (JsonData jsonEventArray)
	{
		
		CustomList<CombatEventDataVo> combatEventList = new CustomList<CombatEventDataVo> ();
		
		for (int i = 0; i < jsonEventArray.Count; i++) {
			
			IDictionary jsonEvent = (IDictionary)jsonEventArray [i];

			//Fallback / Exception Handling -> can happen with original replay logs
			if (jsonEvent.Contains ("combatEventType")) {
				// Entries without a combatEventType key are skipped without logging.
				string eventType = jsonEventArray [i] ["combatEventType"].ToString ();
					
				try {
					switch (eventType) {
					case CombatEventType.INIT_GAME:
						combatEventList.Add (JsonMapper.ToObject<InitGameEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					case CombatEventType.DRAW_CARD:
						combatEventList.Add (JsonMapper.ToObject<DrawCardEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					case CombatEventType.REMOVE_CARD_FROM_HAND:
						combatEventList.Add (JsonMapper.ToObject<DiscardCardEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					case CombatEventType.PLAY_CARD:
						// flying is stored as an int (-1, 0 or 1) before serializing, so
						// JsonMapper can fill the int flying property of the target class.
						jsonEventArray [i] ["flying"] = CombatEventParseHelper.ConvertNullableBooleanToInt (jsonEventArray [i] ["flying"]);
						combatEventList.Add (JsonMapper.ToObject<PlayCardEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					case CombatEventType.BASE_DAMAGE:
					case CombatEventType.PROC_EFFECT:
						jsonEventArray [i] ["flying"] = CombatEventParseHelper.ConvertNullableBooleanToInt (jsonEventArray [i] ["flying"]);
						combatEventList.Add (JsonMapper.ToObject<ProcEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
										
					case CombatEventType.REARRANGE_CARDS:
						combatEventList.Add (JsonMapper.ToObject<RearrangeCardsEventDataVo> (jsonEventArray [i].ToJson ()));						
						break;

					case CombatEventType.REMOVE_CARD_FROM_PLAY:
						combatEventList.Add (JsonMapper.ToObject<RemoveCardEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
								
					case CombatEventType.EQUIP_ITEM:
						jsonEventArray [i] ["flying"] = CombatEventParseHelper.ConvertNullableBooleanToInt (jsonEventArray [i] ["flying"]);
						combatEventList.Add (JsonMapper.ToObject<EquipItemEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					case CombatEventType.END_OF_GAME:
						combatEventList.Add (JsonMapper.ToObject<EndOfGameEventDataVo> (jsonEventArray [i].ToJson ()));
						break;
						
					}
	
				} catch (Exception e) {
					Debug.LogWarning ("Exception bei Event " + eventType + "\n\n" + e.ToString () + "\n\n" + jsonEventArray [i].ToJson ());
				}
			}
		}
		
		return combatEventList;
	}
}
}
