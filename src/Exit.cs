/// <summary>
/// A house's way out: stepping on it once every gift is delivered wins the house, once.
/// </summary>
public class Exit : StepOn
{
    bool used;

    public override void Step()
    {
        if (!used && StageInfo.AllDelivered())
        {
            used = true;
            GameManager.SetGameState(GameManager.gameState.win);
        }
    }
}
