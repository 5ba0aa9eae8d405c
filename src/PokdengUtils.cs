/*
 * Commands and parameter names of the card tables (leave or cancel leaving, game state).
 */
public class PokdengUtils
{
    public const string SEND_DECK_REUQEST_EXIT_ROOM = "requestExitRoom";
    public const string SEND_DECK_REUQEST_CANCEL_EXIT_ROOM = "requestCancelExitRoom";
    public const string PARAM_GAMESTATE = "gameState";
    public const string PARAM_DOWNTIME = "downTime";
}
