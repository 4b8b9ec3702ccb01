/*
 * Tests the menu scene at build index 0. It checks that the audio singleton plays and stops sounds
 * by name, and what it logs. It checks which scene each menu button leads to, that the menu music
 * starts, that quitting raises the quit event, and that the intro text appears late. Each case
 * starts with Play.Load(0), so nothing left over from an earlier button or test carries into the
 * next check.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void AudioManagerPlaysAndStopsSoundsByName()
    {
        Play.Load(0);
        AudioManager audio = AudioManager.GetInstance;
        // By the time Load has run one frame, each sound's AudioSource already holds that sound's
        // own clip.
        Assert.All(audio.sounds, s => Assert.Same(s.clip, s.source.clip));
        string output = Play.Output(() =>
        {
            audio.Play("Finish");
            audio.Play("Finish");
            audio.Play("Finish", false);
            audio.Play("Nope");
        });
        // Only two Finish lines are expected, so the call with false writes nothing. An unknown
        // name logs a warning rather than throwing.
        Assert.Equal("  ♪ Finish\n  ♪ Finish\nWarning: Sound: Nope not found!\n", output);
        audio.Stop("Finish");
        Assert.False(Play.Source("Finish").isPlaying);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesPlaySoundsAndQuit()
    {
        // Each pair is a menu action and the build index it should lead to. A scene load shows
        // only after the next frame, hence the Frames(1) after each click.
        foreach (var (button, scene) in new (Action<Menu>, int)[]
            { (m => m.PlayGame(), 5), (m => m.NextScene(), 1), (m => m.GetBackToMenu(), 3), (m => m.GuideButton(), 4) })
        {
            Play.Load(0);
            button(Play.Find<Menu>());
            Play.Frames(1);
            Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        }
        Play.Load(0);
        Assert.Equal("  ♪ MenuMusic\n", Play.Output(() => Play.Frames(1)));
        Assert.Equal("  ♪ MenuMusic\n", Play.Output(() => Play.Find<Menu>().TriggerSound("MenuMusic")));
        bool quit = false;
        Application.quitting += () => quit = true;
        Play.Find<Menu>().QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void IntroTextAppearsAfterEightAndAHalfSeconds()
    {
        Play.Load(0);
        Play.Frames(1);
        GameObject text = Play.Find<AppearText>().TextObj;
        // Together with the two 0.02 s frames before, time reaches 8.44 s, still short of 8.5 s.
        // Two more steps bring it to 8.64 s, when the text must be showing.
        Play.Frames(84, 0.1f);
        Assert.False(text.activeSelf);
        Play.Frames(2, 0.1f);
        Assert.True(text.activeSelf);
        Assert.NotEmpty(text.GetComponent<Text>().text);
    }
}
