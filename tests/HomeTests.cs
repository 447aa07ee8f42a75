/*
 * Tests the home screen, the diploma scene, LucyBonus's sound and RotateFlareHolder's spin. Each
 * test saves the PlayerPrefs for its case, builds the scene with the World helpers, runs the
 * engine clock, and reads back saved keys, the active scene name and component state. HomeScreen
 * and DiplomaScene fill in the fields those components read, so each test only changes the saved
 * values that decide its case.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home screen, the diploma, LucyBonus and RotateFlareHolder.
/// </summary>
public class HomeTests : World
{
    /// <summary>
    /// Builds an Accueil with its fader and 14 portrait images named Caca0 to Caca13, one per slot
    /// index; the tests read slots 0, 3, 4 and 13.
    /// </summary>
    Accueil HomeScreen()
    {
        Accueil accueil = Add<Accueil>();
        accueil.screenfader = Fader("Fader");
        accueil.spriteCacaList = new Image[14];
        for (int i = 0; i < 14; i++)
        {
            accueil.spriteCacaList[i] = Add<Image>("Caca" + i);
        }
        return accueil;
    }

    [Fact]
    public void HomeShowsUnlockedPortraitsAndStartGoesToLoadingScreen()
    {
        // Only Character3 is saved, so after the first frames slot 3 is shown while slots 4 and 0
        // stay hidden.
        PlayerPrefs.SetString("Character3", "OK");
        Accueil accueil = HomeScreen();
        Play(0.1f);

        Assert.True(accueil.spriteCacaList[3].gameObject.activeSelf);
        Assert.False(accueil.spriteCacaList[4].gameObject.activeSelf);
        Assert.False(accueil.spriteCacaList[0].gameObject.activeSelf);

        accueil.GoToMap();
        // 0.7 seconds covers the time before the scene change; with no saved CharacterName the
        // expected SceneToLoad is -1, against 0 in the named-player test below.
        Engine.Run(0.7f);
        Assert.Equal(-1, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NamedPlayerGoesToMapAndPapisPortraitShows()
    {
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        PlayerPrefs.SetString("ChezPapi01", "OK");
        Accueil accueil = HomeScreen();
        Play(0.1f);

        Assert.True(accueil.spriteCacaList[0].gameObject.activeSelf);
        // Slot 0 shows here because a CharacterName is saved, and slot 13 because ChezPapi01 is
        // saved.
        Assert.True(accueil.spriteCacaList[13].gameObject.activeSelf);
        accueil.GoToMap();
        Engine.Run(0.7f);
        Assert.Equal(0, PlayerPrefs.GetInt("SceneToLoad"));
    }

    [Theory]
    [InlineData("OK", "Calendrier")]
    [InlineData("", "Classique")]
    public void ClassiqueSaveMovesToCalendrierOnceMaj02IsSet(string maj02, string mode)
    {
        // A save in Classique mode becomes Calendrier only when MAJ02 reads OK; with an empty
        // MAJ02 the mode stays Classique.
        PlayerPrefs.SetString("Mode", "Classique");
        PlayerPrefs.SetString("MAJ02", maj02);
        HomeScreen();
        Play();
        Assert.Equal(mode, PlayerPrefs.GetString("Mode"));
    }

    Diplome DiplomaScene()
    {
        Diplome diplome = Add<Diplome>();
        diplome.herosName = Add<Text>("Heros");
        diplome.cacaName = Add<Text>("Caca");
        diplome.date = Add<Text>("Date");
        diplome.screenfader = Fader("Fader");
        return diplome;
    }

    [Fact]
    public void DiplomaShowsNamesAndReturnsToMap()
    {
        PlayerPrefs.SetString("Heros", "Lucie");
        PlayerPrefs.SetString("CharacterName", "Bouboule");
        Diplome diplome = DiplomaScene();
        Play(0.1f);

        Assert.Equal("Lucie", diplome.herosName.text);
        Assert.Equal("Bouboule", diplome.cacaName.text);
        // With no DiplomeDate saved, the date text is today's date in day/month/year form.
        Assert.Equal(System.DateTime.Today.ToString("dd/MM/yyyy"), diplome.date.text);

        diplome.ReturnMap();
        Engine.Run(1.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DiplomaKeepsTheDateOfItsFirstShowing()
    {
        // A saved DiplomeDate is shown in place of today's date, so the diploma keeps the day it
        // was first shown.
        PlayerPrefs.SetString("DiplomeDate", "24/12/2025");
        Diplome diplome = DiplomaScene();
        Play();
        Assert.Equal("24/12/2025", diplome.date.text);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void LucyBonusPlaysOnlyWhileEffectsAreOn(int disableFX, bool heard)
    {
        PlayerPrefs.SetInt("DisableFX", disableFX);
        SoundManager sound = Add<SoundManager>();
        // Only the third win clip is named Lucy. The test looks for any AudioSource playing that
        // clip, so with DisableFX at 1 no such source may exist.
        sound.winClips = new[] { new AudioClip(), new AudioClip(), new AudioClip { name = "Lucy", length = 1f } };
        LucyBonus lucy = Add<LucyBonus>();
        Play();

        lucy.PlaySound();
        AudioSource source = Object.FindObjectOfType<AudioSource>();
        Assert.Equal(heard, source != null && source.clip.name == "Lucy");
    }

    [Fact]
    public void FlareHolderSpinsWithTime()
    {
        RotateFlareHolder flare = Add<RotateFlareHolder>();
        Play(1f);
        Vector3 angles = flare.transform.eulerAngles;
        // After one second of play the expected Euler angles are -30, -60 and -12 degrees,
        // compared to one decimal place.
        Assert.Equal(-30f, angles.x, 1);
        Assert.Equal(-60f, angles.y, 1);
        Assert.Equal(-12f, angles.z, 1);
    }
}
