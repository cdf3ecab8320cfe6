/*
 * Checks which achievement backend is chosen, how long sound sources live, music fades and the
 * intro-to-loop hand-over, and the achievements granted at the end of the outro. Unlocks are
 * observed through SteamUserStats.Stored, which holds each achievement's value plus one as a
 * string. Without steam_appid.txt the no-op backend is used and nothing is stored. PlayTheOutro
 * writes a save, dismisses the six outro textboxes and checks the walk and the return to scene 0.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class SoundAndOutroTests : GameTest
{
    [Fact]
    public void AchievementsReachSteamAsTheirValuePlusOneOrGoNowhere()
    {
        Program.Start(0);
        Assert.IsType<AchievementManager_None>(AchievementManager.Instance);
        AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.Rampage);
        Assert.Empty(SteamUserStats.Stored);

        // An empty steam_appid.txt is enough to select the Steam backend, but the backend from the
        // previous start has to be forgotten first.
        File.WriteAllText("steam_appid.txt", "");
        ForgetAchievementBackend();
        Program.Start(0);
        Assert.IsType<AchievementManager_Steam>(AchievementManager.Instance);
        AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.Blocked);
        AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.SecretSanta);
        // Blocked and SecretSanta arrive as "1" and "8", that is, values 0 and 7 plus one.
        Assert.Equal(new[] { "1", "8" }, SteamUserStats.Stored);
    }

    [Fact]
    public void SoundsPlayOnceOrLoopAndALoadFadesTheMusicOut()
    {
        Program.Start(2);
        SoundManager.PlaySound(SoundManager.SoundType.door_open);
        SoundManager.PlaySound(SoundManager.SoundType.drag, true);
        // After half a second the one-shot door sound is gone, and the looping drag source is the
        // only sound besides the music.
        Program.Run(0.5f);
        Assert.Equal(new[] { "drag" }, Object.FindObjectsOfType<AudioSource>().Where(s => s != SoundManager.Instance.music).Select(s => s.name));

        // A reload fades the music out: a quarter second in its volume is between 0.6 and 0.9, and
        // by 0.75 s no sound is playing and the intro track is loaded.
        SceneController.ReloadScene();
        Program.Run(0.25f);
        Assert.InRange(SoundManager.Instance.music.volume, 0.6f, 0.9f);
        Program.Run(0.5f);
        Assert.False(SoundManager.isPlayingSound());
        Assert.Equal("delivery_intro", SoundManager.Instance.music.clip.name);

        SoundManager.fadeMusicOut();
        Program.Run(0.5f);
        // A track started after a fade-out comes back to full volume.
        SoundManager.PlayMusic(SoundManager.MusicTrack.lose);
        Program.Run(1);
        Assert.Equal(1, SoundManager.Instance.music.volume);
    }

    [Fact]
    public void AnIntroHandsOverToItsLoopAndAPauseHoldsIt()
    {
        Program.Start(2);
        // While paused, the intro does not hand over to its loop even after three seconds.
        SoundManager.PauseMusic();
        Program.Run(3);
        Assert.Equal("delivery_intro", SoundManager.Instance.music.clip.name);
        Assert.False(SoundManager.Instance.music.isPlaying);

        // Once unpaused, the intro hands over to the loop between one and two seconds later.
        SoundManager.UnpauseMusic();
        Program.Run(1);
        Assert.Equal("delivery_intro", SoundManager.Instance.music.clip.name);
        Program.Run(1);
        Assert.Equal("delivery_loop", SoundManager.Instance.music.clip.name);
        Assert.True(SoundManager.Instance.music.isPlaying);
    }

    static void PlayTheOutro(Save.SaveData data)
    {
        WriteSave(data);
        File.WriteAllText("steam_appid.txt", "");
        Program.Start((int)SceneController.scenes.OUTRO);
        // Each of the six textboxes is awaited for up to 600 frames and then dismissed with e.
        for (int text = 1; text <= 6; text++)
        {
            for (int frame = 0; frame < 600 && !UIController.Instance.textbox.activeSelf; frame++)
                Program.Run(Program.FrameTime);
            if (text == 1)
                Assert.Contains("[White] Christmas morning came at last.", Program.Screen());
            Program.Type("e");
        }
        Program.Run(5);
        Assert.Equal(new Vector2(8, 24), (Vector2)Find<Player>().transform.position);
        Program.Run(6);
        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void TheOutroEndsWithTheAchievementsTheSaveEarned()
    {
        // Scenes 2 to 20 are all completed, and each one is given a bonus.
        Save.SaveData data = Completed(Enumerable.Range(2, 19).Select(i => (SceneController.scenes)i).ToArray());
        data.m_StageInfo.ForEach(s => s.m_Bonus = "Cookies!");
        PlayTheOutro(data);
        Assert.Equal(new[] { "4", "5", "6", "8" }, SteamUserStats.Stored);
    }

    [Fact]
    public void TheOutroOfAHungryCaughtPlayer()
    {
        Save.SaveData data = Completed(SceneController.scenes.santashouse);
        // With only Santa's house done and two catches, the outro grants "4" and "7".
        data.m_Caught = 2;
        PlayTheOutro(data);
        Assert.Equal(new[] { "4", "7" }, SteamUserStats.Stored);
    }
}
