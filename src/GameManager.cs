/*
 * Holds a scene singleton that records the game state, spawns UI prefabs and runs the lose and win
 * sequences. SetGameState starts the Lose or Win coroutine on the instance; every other state is
 * only stored. Instance is assigned in OnEnable, so the static calls need an enabled GameManager
 * in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public enum assetType
	{
		alert,
		curious
	}

	public enum gameState
	{
		play,
		textbox,
		menu,
		pause,
		lose,
		transition,
		win
	}

	public gameState GameState;

	public static GameManager Instance;

	public StageInfo stageInfo;

	public CRTPostProcess tvEffect;

	public GameObject[] UIAssets;

	public SoundManager.MusicTrack Music;

	public static GameObject CreateAsset(assetType type, Vector3 position)
	{
		// The enum value is used as an index, so UIAssets must list its prefabs in assetType
		// order: alert at 0, curious at 1.
		GameObject result = Object.Instantiate(Instance.UIAssets[(int)type]);
		result.transform.position = position;
		return result;
	}

	private void OnEnable()
	{
		Instance = this;
		Cursor.visible = false;
	}

	private void Start()
	{
		SoundManager.PlayMusic(Music);
	}

	public static void SetGameState(gameState state, bool hurt = false)
	{
		switch (state)
		{
		case gameState.transition:
			break;
		case gameState.lose:
			Instance.StartCoroutine(Instance.Lose(hurt));
			break;
		case gameState.win:
			Instance.StartCoroutine(Instance.Win());
			break;
		case gameState.play:
			break;
		case gameState.textbox:
			break;
		case gameState.menu:
			break;
		case gameState.pause:
			break;
		}
		// The coroutine started above runs up to its first yield before this assignment, so Lose's
		// opening steps still see the previous state.
		Instance.GameState = state;
	}

	public static gameState GetGameState()
	{
		return Instance.GameState;
	}

	public static StageInfo GetStageInfo()
	{
		return Instance.stageInfo;
	}

	private IEnumerator Lose(bool hurt = false)
	{
		Player[] players = Object.FindObjectsOfType<Player>();
		foreach (Player player in players)
		{
			// Stops every player's coroutines so that no action keeps running once the lose
			// sequence begins.
			player.StopAllCoroutines();
		}
		if (hurt)
		{
			UIController.CreateTextbox("PLAYER_HURT", false);
		}
		else
		{
			UIController.CreateTextbox("PLAYER_CAUGHT", false);
		}
		yield return new WaitForSeconds(1.25f);
		UIController.RemoveTextbox();
		RetroLight[] lights = Object.FindObjectsOfType<RetroLight>();
		foreach (RetroLight light in lights)
		{
			Object.Destroy(light.gameObject);
		}
		GiftTarget[] gifts = Object.FindObjectsOfType<GiftTarget>();
		foreach (GiftTarget gift in gifts)
		{
			Object.Destroy(gift.gameObject);
		}
		UIController.GetTime();
		SoundManager.PauseMusic();
		stageInfo.Lighting.SetShadowAlpha(1f);
		// Raises the player's sorting order to 99 so it draws above the shadow, which was just set
		// to full opacity.
		Object.FindObjectOfType<Player>().rend.sortingOrder = 99;
		SoundManager.PlayMusic(SoundManager.MusicTrack.lose);
		Save.Instance.Data.AddCatch();
		UIController.GameOver();
	}

	private IEnumerator Win()
	{
		yield return UIController.Instance.fader.FadeOut();
		UIController.ShowWinScreen();
	}

	private void OnApplicationQuit()
	{
		Save.Instance.Shutdown();
	}
}
