/*
 * Deck record holding card ids, a slot, a name and attack and defence flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Dorrefen
{
public class DeckDataVo
{
	public object playerDeckId;
	
	public DeckDataVo ()
	{
		
	}
	
	/// <summary>
	/// playerDeckId is an untyped object. This returns -1 when it is null and otherwise
	/// Convert.ToInt32, so "12" and 12L both give 12, while a non-numeric string throws.
	/// </summary>
	public int playerDeckIdAsInt {
		get{
			if (this.playerDeckId == null) {
				return -1;	
			}
			return Convert.ToInt32 (this.playerDeckId);	
		}
	}
	public List<int> deckCards { get; set; }
	public int slot { get; set; }
	public string name { get; set; }
	public bool isAttackDeck { get; set; }
	public bool isDefensiveDeck { get; set; }
	
}
}
