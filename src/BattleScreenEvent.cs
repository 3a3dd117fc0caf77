/*
 * Carries one battle screen notification: a type string, usually one of the constants below, plus
 * optional slot, winner, event id and text data.
 */
namespace Dorrefen {
  public class BattleScreenEvent {
    public const string ANIMATION_TUTORIAL_WAIT_EVENT = "ANIMATION_TUTORIAL_WAIT_EVENT";
    public const string PLAY_HAND_CARD = "PLAY_HAND_CARD";
    public const string GAME_FINISHED = "GAME_FINISHED";
    public const string ANIMATION_RENDERING_FINISHED = "ANIMATION_RENDERING_FINISHED";
    public const string EVENT_EXCEPTION = "EVENT_EXCEPTION";

    /// <summary>
    /// The constructor does not set textInfo, so it stays null until assigned.
    /// </summary>
    public string type;
    public string textInfo;
    public int selectedCardSlot;
    public int playerIdWinner;
    public int eventId;

    /// <summary>
    /// Numeric fields left out default to 0.
    /// </summary>
    public BattleScreenEvent(string type, int selectedCardSlot = 0, int playerIdWinner = 0, int eventId = 0) {
      this.type = type;
      this.selectedCardSlot = selectedCardSlot;
      this.playerIdWinner = playerIdWinner;
      this.eventId = eventId;
    }
  }
}
