// The match being played: Desk passes SYSTEMSTATUS.INDESK on each desk state change, which starts a READY (signed-up) match.
public class MatchInfo
{
    public GameMode mode = GameMode.Match;
    public MatchState state = MatchState.NULL;
    public bool showNick = true;
    public int character;

    public void CheckMatchState(int status)
    {
        if (mode == GameMode.Match && state == MatchState.READY && status == (int)SYSTEMSTATUS.INDESK)
        {
            state = MatchState.MATCHING;
        }
    }
}
