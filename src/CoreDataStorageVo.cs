/*
 * Keeps card definitions in a dictionary keyed by cardId, plus an achievement array and the
 * longest proc text seen. AddCardDefinition replaces any definition with the same id and raises
 * maxProcLength, which starts at 20 and only grows here: texts of length 12, 35 and 8 lift it to
 * 35. All three textProc fields must be non-null. DeleteAllCardData swaps in an empty dictionary
 * but leaves maxProcLength as it was. GetCardIdList returns the ids in ascending order, and
 * GetCardDefinition returns null for an unknown id.
 */
using System.Collections.Generic;

namespace Dorrefen
{
	public class CoreDataStorageVo 
	{
		protected Dictionary<int, CardServerDataVo> cardDefinitionDict;
	    public SteamAchievementVo[] achievements;
	    protected int maxProcLength = 20;
		
		public CoreDataStorageVo()
		{
			cardDefinitionDict = new Dictionary<int, CardServerDataVo>();
		}
		
		public CustomList<int> GetCardIdList()
		{
			CustomList<int> cardIdList = new CustomList<int>();
			
			cardIdList.AddRange(cardDefinitionDict.Keys);
			cardIdList.Sort();
			
			return cardIdList;
		}

		public void DeleteAllCardData()
		{
			cardDefinitionDict = new Dictionary<int, CardServerDataVo>();
		}
		
		public void AddCardDefinition(CardServerDataVo cardServerDataVo)
		{
            var procLength1 = cardServerDataVo.textProc1.Length;
            var procLength2 = cardServerDataVo.textProc2.Length;
            var procLength3 = cardServerDataVo.textProc3.Length;
            var procLength = System.Math.Max(System.Math.Max(procLength1, procLength2), procLength3);
		    if (procLength > maxProcLength)
		    {
		        maxProcLength = procLength;
		    }
			cardDefinitionDict[cardServerDataVo.cardId] = cardServerDataVo;
		}
		
		public CardServerDataVo GetCardDefinition(int cardId)
		{
			if (cardDefinitionDict.ContainsKey(cardId))
			{
				return cardDefinitionDict[cardId];
			}
			else
			{
				return null;
			}
		}
	} //class
} //namespace
