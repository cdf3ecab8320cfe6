using System.Collections.Generic;
using UnityEngine;


public class Menu : MonoBehaviour
{
    public List<MenuOption> Options;
    /// <summary>
    /// Leaving the play state stops MapPlayer's controls while a menu is up.
    /// </summary>
    private void OnEnable()
    {
        GameManager.SetGameState(GameManager.gameState.menu, false);
    }
}
