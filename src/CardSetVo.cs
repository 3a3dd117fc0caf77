/*
 * Holds a card set's id, asset name and display name.
 */
namespace Dorrefen
{
	public class CardSetVo
	{
		public CardSetVo ()
		{ }
		
		public int setId { get; set; }
		public string assetName { get; set; }
		public string name { get; set; }
	}
}
