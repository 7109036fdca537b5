/*
 * Writes the settings to GameSettings.json in the test's save folder and reads them back. Also
 * covers the defaults used when that file is missing, keys found at any depth inside the JSON,
 * muting through the sound setting, and upgrade prices rising to a cap.
 */
using System.IO;
using Runner;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	[Fact]
	public void EveryKeyIsSavedAndLoadedBack()
	{
		GameSettings s = Settings;
		s.FBConnected = true;
		s.ShowTutorial = false;
		s.Coins = 1000;
		s.Upgrade(PowerupType.CatNip);
		s.Upgrade(PowerupType.Magnet);
		s.Upgrade(PowerupType.Magnet);
		s.Upgrade(PowerupType.CatDefenseSystem);
		s.Sound = false;
		s.Music = false;
		s.NumberOfPlays = 3;
		s.PlayerLevel = 4;
		s.CoinsLifetime = 5;
		s.TeleportersPassed = 6;
		s.StarsCollected = 7;
		s.usedMagnet = 8;
		s.usedCatnip = 9;
		s.usedCardboardBox = 10;
		s.usedCatDefense = 11;
		s.usedRevive = 12;
		s.BestScore = 13;
		s.showedRateMe = true;
		s.SaveData();

		// A fresh GameSettings starts at level 0, so the values checked below can only come from
		// LoadData.
		GameSettings l = new GameSettings();
		Assert.Equal(0, l.GetPowerupLevel(PowerupType.Magnet));
		l.LoadData();
		// The four upgrades cost 75 + 150 + 300 + 300, leaving 175 of the 1000 coins.
		Assert.Equal(new object[] { true, false, 1000 - 75L - 150 - 300 - 300, false, false, 3L, 0L, 1L, 2L, 1L, 4L, 5L, 6L, 7L, 8L, 9L, 10L, 11L, 12L, 13L, true },
			new object[] { l.FBConnected, l.ShowTutorial, l.Coins, l.Sound, l.Music, l.NumberOfPlays, l.GetPowerupLevel(PowerupType.CardboardBox), l.GetPowerupLevel(PowerupType.CatNip),
				l.GetPowerupLevel(PowerupType.Magnet), l.GetPowerupLevel(PowerupType.CatDefenseSystem), l.PlayerLevel, l.CoinsLifetime, l.TeleportersPassed, l.StarsCollected,
				l.usedMagnet, l.usedCatnip, l.usedCardboardBox, l.usedCatDefense, l.usedRevive, l.BestScore, l.showedRateMe });
	}

	[Fact]
	public void AMissingFileGivesDefaultsAndUnknownKeysAreSearched()
	{
		// The game's start found no file, printed this message, and kept the defaults: 50 coins,
		// level 0, and tutorial, sound and music on.
		Assert.Contains("doesn't exist!", output.ToString());
		Assert.Equal(50, Settings.Coins);
		Assert.True(Settings.ShowTutorial && Settings.Sound && Settings.Music);
		Assert.Equal(0, Settings.PlayerLevel);

		// Coins and BestScore lie inside nested objects and an array, yet both load. The bare
		// string in the array is printed.
		File.WriteAllText(Path.Combine(save, "GameSettings.json"), "{\"Profile\":{\"Coins\":77,\"Stats\":[{\"BestScore\":9},\"note\"]},\"Sound\":false}");
		Settings.LoadData();
		Assert.Equal(77, Settings.Coins);
		Assert.Equal(9, Settings.BestScore);
		Assert.False(Settings.Sound);
		Assert.Contains("note", output.ToString());
	}

	[Fact]
	public void TheSoundSettingSilencesTheSoundPlayer()
	{
		SoundPlayer player = GameObject.Find("SoundPlayer").GetComponent<SoundPlayer>();
		Settings.Sound = false;
		// With sound off, neither call writes a Sound line to output.
		player.PlayTeleporterSound();
		player.PlaySound(player.pickUp);
		Assert.DoesNotContain("Sound:", output.ToString());
		Settings.Sound = true;
		player.PlaySound(player.pickUp);
		Assert.Contains("Sound: pick_up", output.ToString());
	}

	[Fact]
	public void UpgradesPayTheirLevelsPriceUpToTheMaximum()
	{
		Assert.Equal(300, Settings.getUpgradePrice(PowerupType.CatDefenseSystem));
		Settings.Coins = 400;
		int[] prices = new int[4];
		for (int i = 0; i < 3; i++)
		{
			prices[i] = Settings.getUpgradePrice(PowerupType.CardboardBox);
			Settings.Upgrade(PowerupType.CardboardBox);
		}
		prices[3] = Settings.getUpgradePrice(PowerupType.CardboardBox);
		// Prices double per level, 50, 100 and 200, and become int.MaxValue at the maximum. That
		// leaves 400 − 350 = 50 coins.
		Assert.Equal(new[] { 50, 100, 200, int.MaxValue }, prices);
		Assert.Equal(50, Settings.Coins);
		Assert.Equal(GameSettings.maxLevel, Settings.GetPowerupLevel(PowerupType.CardboardBox));
		// Each upgrade is saved at once, so the file already holds level 3.
		Assert.Contains("\"CardboardLevel\":3", File.ReadAllText(Path.Combine(save, "GameSettings.json")));
	}
}
