/*
 * Describes one image to preload: its name, a category from the constants below, a database id,
 * and whether it is the last image of its entity.
 */
namespace Dorrefen
{
public class PreloadRequest
{
	public const string ITEM_SMALL = "ITEM_SMALL";
	public const string ITEM_BIG = "ITEM_BIG";
	public const string FACTION = "FACTION";
	public const string LOCATION = "LOCATION";
	public const string QUEST_DECK = "QUEST_DECK";
	public const string BOOSTER = "BOOSTER";
	public const string PRECONSTRUCTED_DECK = "PRECONSTRUCTED_DECK";

    public string image;
	public string type;
	public int dbId;
    public bool lastImageOfEntity;

	public PreloadRequest(string image, string type, int dbId, bool lastImageOfEntity)
	{
		this.image = image;
		this.type = type;
		this.dbId = dbId;
        this.lastImageOfEntity = lastImageOfEntity;
	}
}
}
