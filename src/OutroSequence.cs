/*
 * Runs the scripted ending as one coroutine that yields on each textbox, fade, timed wait and
 * movement so every step finishes before the next one begins. Face, layout and fade helpers are
 * called along the way, and the objects they act on are public fields set on the component. After
 * the scene, achievements are worked out from the save data's stage list and caught count, and the
 * Startup scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OutroSequence : Cutscene
	{
		public GameObject fire;
		public RetroAnimator Balrog;
		public Player player;
		public TextMeshProUGUI ThankYou;
		public Image JenkaFace;
		public TextMeshProUGUI text;
		public TextMeshProUGUI credits;
    /// <summary>
    /// The music pauses at the explosion and resumes before the thank-you fade. Achievements are
    /// granted only after the whole scene, just before the Startup scene loads.
    /// </summary>
    public override IEnumerator Scene()
    {
		yield return new WaitForSeconds(0.5f);
		UIController.CreateTextbox("OUTRO_STORY_1", true);
		yield return WaitForText();
		yield return UIController.Instance.fader.FadeIn();
		yield return new WaitForSeconds(1);
		// Switches the textbox to the narrower face layout used for stories 2 to 4; ResetText
		// restores the wide layout before story 5.
		SetUpText();
		{
			jenkaTurnPage();
			jenkaFaceTalk();
			UIController.CreateTextbox("OUTRO_STORY_2", false);
		}
		yield return WaitForText();
		{
			jenkaTurnPage();
			jenkaFaceTalk();
			UIController.CreateTextbox("OUTRO_STORY_3", false);
		}
		yield return WaitForText();
		{
			jenkaTurnPage();
			jenkaFaceTalk();
			UIController.CreateTextbox("OUTRO_STORY_4", false);
		}
		yield return WaitForText();
		jenkaLaugh();
		CameraController.Shake(2, 0.5f);
		surpriseKids();
		ResetText();
		SoundManager.PauseMusic();
		SoundManager.PlaySound(SoundManager.SoundType.explosion);
		// Passes a method instead of a term key, so the textbox gets the localized story 5 text
		// wrapped in a red colour tag.
		UIController.CreateTextbox(update_text_outro_5);
		yield return WaitForText();
		Balrog.Play("fall");
		SoundManager.PlaySound(SoundManager.SoundType.falling);
		// Drops the object to the world origin at the default 200 units per second and waits until
		// it lands exactly there.
		yield return MoveObject(Balrog.transform, new Vector3(0,0,0));
		Balrog.Play("land");
		CameraController.Shake(2, 0.2f);
		SoundManager.PlaySound(SoundManager.SoundType.land);
		yield return new WaitForSeconds(1);
		Balrog.Play("die");
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySound(SoundManager.SoundType.fallover);
		UIController.CreateTextbox(update_text_outro_6);
		yield return WaitForText();
		yield return new WaitForSeconds(1);
		SoundManager.PlaySound(SoundManager.SoundType.door_open);
		Destroy(fire);
		yield return new WaitForSeconds(0.8f);
		// Each step down or left waits until the player's isMoving reports false, so the next step
		// starts only after the last one ends.
		player.Move(new Vector2(0, -1));
		while (player.isMoving()) yield return null;
		player.Move(new Vector2(0, -1));
		yield return new WaitForSeconds(0.8f);
		while (player.isMoving()) yield return null;
		player.Move(new Vector2(-1, 0));
		while (player.isMoving()) yield return null;
		player.Move(new Vector2(-1, 0));
		yield return new WaitForSeconds(0.8f);
		SoundManager.PlaySound(SoundManager.SoundType.alert);
		surpriseKids();
		yield return new WaitForSeconds(1.5f);
		yield return UIController.Instance.fader.FadeOut();
		SoundManager.UnpauseMusic();
		yield return FadeInThankYou();
		yield return new WaitForSeconds(3);
		yield return FadeOutThankYou();

		AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.SavedChristmas);
		int cookies = 0;
		// Granted only when exactly 19 stage entries are recorded.
		if (Save.Instance.Data.m_StageInfo.Count == 19)
			AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.SantasList);
		foreach(Save.Stage s in Save.Instance.Data.m_StageInfo)
        {
			// A stage counts only if its stored bonus equals the localized cookies name with an
			// exclamation mark added, compared as exact strings.
			if (s.m_Bonus == GameLocalization.GetTerm("ITEM_NAME_COOKIES") + "!")
				cookies++;
        }
		// 19 matches means a cookie bonus on every stage, and 0 means none at all; any other count
		// grants neither.
		if (cookies == 19)
			AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.CookieMonster);
		if (cookies == 0)
			AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.IHunger);
		if (Save.Instance.Data.m_Caught == 0)
			AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.SecretSanta);

		SceneController.LoadScene((int)SceneController.scenes.Startup);
    }

	IEnumerator ScrollCredits()
    {
		Vector2 pos = credits.rectTransform.anchoredPosition;
		// The target is 670 units higher, and at 25 units per second the scroll takes about 26.8
		// seconds.
		Vector3 targetpos = new Vector2(pos.x, pos.y + 670);
		while(pos != new Vector2(targetpos.x,targetpos.y))
        {
			pos = Vector2.MoveTowards(pos, targetpos, Time.deltaTime * 25);
			credits.rectTransform.anchoredPosition = pos;
			yield return null;
        }
    }

	IEnumerator FadeInThankYou()
    {
		Color newcolor = ThankYou.color;
		// Alpha rises by deltaTime each frame, so a fade from 0 takes about one second; alpha is
		// not clamped, so the last frame can end slightly above 1.
		while(ThankYou.color.a < 1)
        {
			newcolor.a += Time.deltaTime;
			ThankYou.color = newcolor;
			yield return null;
        }
    }

	IEnumerator FadeOutThankYou()
	{
		Color newcolor = ThankYou.color;
		while (ThankYou.color.a > 0)
		{
			newcolor.a -= Time.deltaTime;
			ThankYou.color = newcolor;
			yield return null;
		}
	}

	/// <summary>
	/// speed is in units per second. The loop ends when the position exactly equals the target,
	/// which MoveTowards reaches on its last step.
	/// </summary>
	IEnumerator MoveObject(Transform t, Vector3 target, float speed = 200)
    {
		Vector3 pos = t.position;
		while(t.position != target)
        {
			pos = Vector3.MoveTowards(pos, target, speed * Time.deltaTime);
			t.position = pos;
			yield return null;
        }
    }

	//textbox things
	void SetUpText()
    {
		// The face layout is 200 wide at x -105 and aligned bottom-left; ResetText sets 240 wide
		// at x -130 and aligned bottom-right.
		JenkaFace.enabled = true;
		text.rectTransform.sizeDelta = new Vector2(200, text.rectTransform.sizeDelta.y);
		text.rectTransform.anchoredPosition = new Vector2(-105, text.rectTransform.anchoredPosition.y);
		text.alignment = TextAlignmentOptions.BottomLeft;
    }
	void ResetText()
    {
		JenkaFace.enabled = false;
		text.rectTransform.sizeDelta = new Vector2(240, text.rectTransform.sizeDelta.y);
		text.rectTransform.anchoredPosition = new Vector2(-130, text.rectTransform.anchoredPosition.y);
		text.alignment = TextAlignmentOptions.BottomRight;
	}
	/// <summary>
	/// Fills the textbox text and centring through out parameters, with the localized term
	/// recoloured red and left uncentred.
	/// </summary>
	void update_text_outro_5(out string Text, out bool Center)
	{
		Text = "<color=#ff0000>" + GameLocalization.GetTerm("OUTRO_STORY_5") + "</color>";
		Center = false;
	}
	void update_text_outro_6(out string Text, out bool Center)
	{
		Text = "<color=#ff0000>" + GameLocalization.GetTerm("OUTRO_STORY_6") + "</color>";
		Center = false;
	}
}
