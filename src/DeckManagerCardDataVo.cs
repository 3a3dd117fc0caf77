/*
 * Per-card row for the deck manager: item id, usable and owned counts, and a lock flag.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class DeckManagerCardDataVo
{
	public DeckManagerCardDataVo ()
	{
		
	}
	
	public int itemId {set; get;}
	public int useableQuantity {get;set;}
	public int ownedQuantity {get;set;}
	public bool locked {get;set;}
}
}
