/*
 * Keeps the player's persistent data (coins, powerup levels, statistics and audio flags) and moves
 * it to and from a JSON file in Application.persistentDataPath. LoadData either fills in defaults
 * when the file is missing or walks the parsed JSON with accessData, and SaveData writes the same
 * keys back. Upgrade is the only method here that saves on its own. Coin changes through AddCoins
 * or Coins also refresh StoreUtil's coin labels and show or hide the shop's exclamation marks,
 * depending on whether any upgrade is affordable.
 */
using Runner;
using Stores;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
/// <summary>
/// This class is a data container for game settings.
/// </summary>
namespace Runner
{
    public class GameSettings
    {
		// common
		private string fileName = "GameSettings.json";
		private bool _fbConnected;
		private bool _showTutorial;
		private long _coins;
		private bool _music;
		private bool _sound;
		private long _numOfPlays;
		public const long maxLevel = 3;
		/// <summary>
		/// Static, so all instances share it. Each constructor resets all four levels to 0, and
		/// LoadData overwrites them from the file.
		/// </summary>
		private static Dictionary<PowerupType, long> powerupLevel = new Dictionary<PowerupType, long>();
		/// <summary>
		/// Holds the price of the next upgrade, indexed by the current level: level 0 costs the
		/// first entry, level 2 the last, and maxLevel 3 has no entry. For example, Magnet at level
		/// 1 costs 300.
		/// </summary>
		private static Dictionary<PowerupType, List<int>> costPerLevel = new Dictionary<PowerupType, List<int>>
		{
			{ PowerupType.CardboardBox, new List<int>{50, 100, 200} },
			{ PowerupType.CatNip, new List<int>{75, 150, 300} },
			{ PowerupType.Magnet, new List<int>{150, 300, 600} },
			{ PowerupType.CatDefenseSystem, new List<int>{300, 600, 1200} }
		};
		private long _coinsLifetime;
		private long _teleportersPassed;
		private long _starsCollected;
		private long bestScore;
		/// <summary>
		/// The used* counters are saved, loaded and zeroed by ResetAchievementData.
		/// </summary>
		public long usedCatnip;
		public long usedCardboardBox;
		public long usedCatDefense;
		public long usedMagnet;
		public bool showedRateMe;
		/// <summary>
		/// shouldShowRateMe is set to false by the constructor and is never saved or loaded, unlike
		/// showedRateMe.
		/// </summary>
		public bool shouldShowRateMe;
		public long usedRevive;

		private long playerLevel;

		// store
		private static string[] products = new []{ "com.garralin.coin_bundle_tier1", "com.garralin.coin_bundle_tier2", "com.garralin.coin_bundle_tier3" };
		// cat nap
		private static long[] coins_per_pack = { 200, 640, 1360 };
		private static string notification_title = "Cat Nip Nap";
		private static string notification_text = "Come back and tuck the cat to bed! Rewards are waiting!";
		/// <summary>
		/// In seconds: 48 * 60 * 60 = 172800.
		/// </summary>
		private static long notification_duration = 48 * 60 * 60; // 48hrs
		// cat cookies
		public static long PricePerContinue = 25;

		// hd mode
		private static Dictionary<string, int> hd;

		/// <summary>
		/// Also resets the shared powerup levels, so creating another GameSettings discards levels
		/// that were already loaded. Music and sound start on.
		/// </summary>
		public GameSettings()
        {
			powerupLevel[PowerupType.CardboardBox] = 0;
			powerupLevel[PowerupType.CatDefenseSystem] = 0;
			powerupLevel[PowerupType.CatNip] = 0;
			powerupLevel[PowerupType.Magnet] = 0;

			playerLevel = 0;
			shouldShowRateMe = false;

			_music = true;
			_sound = true;
       }

		/// <summary>
		/// Returns the cost of the next level, or int.MaxValue once the powerup reaches maxLevel so
		/// that no balance can match it. For example, CardboardBox at level 1 returns 100.
		/// </summary>
		public int getUpgradePrice(PowerupType type)
		{
			if(powerupLevel[type] >= maxLevel)
				return int.MaxValue;
			return costPerLevel[type][(int)powerupLevel[type]];
		}

		/// <summary>
		/// Spends the current level's price by calling AddCoins with a negative amount, raises the
		/// level (capped at maxLevel), then saves. It does not check the balance itself. For
		/// example, CatNip at level 1 costs 150 and becomes level 2.
		/// </summary>
		public void Upgrade(PowerupType type)
		{
			AddCoins(-1 * costPerLevel[type][(int)powerupLevel[type]]);
			++powerupLevel[type];
			if(powerupLevel[type] > maxLevel)
				powerupLevel[type] = maxLevel;
			SaveData();
		}

		public long GetPowerupLevel(PowerupType type)
		{
			return powerupLevel[type];
		}

		/// <summary>
		/// Zeroes the statistics counters but leaves coins, best score, levels and flags unchanged.
		/// It does not save, so the reset persists only after SaveData runs.
		/// </summary>
		public void ResetAchievementData()
		{
			_coinsLifetime = 0;
			_teleportersPassed = 0;
			_starsCollected = 0;
			usedCatnip = 0;
			usedCardboardBox = 0;
			usedCatDefense = 0;
			usedMagnet = 0;
			usedRevive = 0;
		}

        // common

        public bool FBConnected
        {
            get { return _fbConnected; }
            set { _fbConnected = value; }
        }

        public bool ShowTutorial
        {
            get { return _showTutorial; }
            set { _showTutorial = value; }
        }

		public long CoinsLifetime
		{
			get { return _coinsLifetime; }
			set { _coinsLifetime = value; }
		}

		public long TeleportersPassed
		{
			get { return _teleportersPassed; }
			set { _teleportersPassed = value; }
		}

		public long StarsCollected
		{
			get { return _starsCollected; }
			set { _starsCollected = value; }
		}

		/// <summary>
		/// Adds val to the balance (negative to spend) and pushes the total to each non-null coin
		/// label. Active labels count toward it through GoTo, and inactive ones get the number
		/// written into their Text directly.
		/// </summary>
		public void AddCoins(int val)
		{
			_coins += val;
			for(int i = 0; i < StoreUtil.coinTexts.Count; i++)
			{
				if(StoreUtil.coinTexts[i] != null)
				{
					if(StoreUtil.coinTexts[i].isActiveAndEnabled)
					{
						StoreUtil.coinTexts[i].GoTo((int)_coins, 1.0f);
					}
					else
					{
						StoreUtil.coinTexts[i].GetComponent<Text>().text = _coins.ToString();
					}
				}
			}
			
			if(StoreUtil.shopExclamationMarks != null)
			{
				bool hasBuyables = false;
				// Casts 0 to 3 to PowerupType, so this depends on the four powerups being the
				// enum's first four values. A maxed powerup costs int.MaxValue and never counts.
				// With 60 coins and CardboardBox at level 0 (price 50), the marks are shown.
				for(int i = 0; i < 4; ++i)
				{
					if(getUpgradePrice((PowerupType)i) <= Coins)
					{
						hasBuyables = true;
						break;
					}
				}
				for(int i = 0; i < StoreUtil.shopExclamationMarks.Count; i++)
				{
					StoreUtil.shopExclamationMarks[i].SetActive(hasBuyables);
				}
			}
		}

        /// <summary>
        /// Replaces the balance and writes it into each label's Text at once, without the GoTo
        /// animation. The shop marks are then updated the same way as in AddCoins.
        /// </summary>
        public long Coins
        {
            get { return _coins; }
            set {
				_coins = value;

				for(int i = 0; i < StoreUtil.coinTexts.Count; i++)
				{
					if(StoreUtil.coinTexts[i].GetComponent<Text>() != null)
					{
						StoreUtil.coinTexts[i].GetComponent<Text>().text = _coins.ToString();
					}
				}
				
				if(StoreUtil.shopExclamationMarks != null)
				{
					bool hasBuyables = false;
					for(int i = 0; i < 4; ++i)
					{
						if(getUpgradePrice((PowerupType)i) <= Coins)
						{
							hasBuyables = true;
							break;
						}
					}
					for(int i = 0; i < StoreUtil.shopExclamationMarks.Count; i++)
					{
						StoreUtil.shopExclamationMarks[i].SetActive(hasBuyables);
					}
				}
			}
        }

		public static string[] Products
		{
			get { return products; }
		}

		public static long[] CoinsPerPack
		{
			get { return coins_per_pack; }
		}

		public static string NotificationTitle
		{
			get { return notification_title; }
		}

		public static string NotificationText
		{
			get { return notification_text; }
		}

		public static long NotificationDuration
		{
			get { return notification_duration; }
		}

		// hd
		public bool Sound
		{
			get { return _sound; }
			set { _sound = value; }
		}
		
		public bool Music
		{
			get { return _music; }
			set { _music = value; }
		}

        public long NumberOfPlays
        {
            get { return _numOfPlays; }
            set { _numOfPlays = value; }
        }

		public long BestScore
		{
			get {return bestScore;}
			set {bestScore = value;}
		}
		/// <summary>
		/// Clamped to MissionManager.maxlevel on set; loading from file writes the field directly
		/// and bypasses the clamp.
		/// </summary>
		public long PlayerLevel
		{
			get{return playerLevel;}
			set{playerLevel = Mathf.Min((int)value, (int)MissionManager.maxlevel); }
		}

		// data
		public void LoadData()
		{
			// This is the same path SaveData writes to.
			string filePath = Application.persistentDataPath + "/" + fileName;
			Logger.Log(Logger.Level.INFO, "LoadData from " + filePath);

			// With no file, progress and statistics get first-run values, including 50 coins set
			// through Coins so the labels update. Powerup levels, sound, music, FBConnected and
			// NumberOfPlays are left untouched.
			if(!System.IO.File.Exists(filePath))
			{
				Debug.LogWarning("File " + filePath + " doesn't exist!");
				Coins = 50;
				CoinsLifetime = 0;
				TeleportersPassed = 0;
				StarsCollected = 0;
				usedCatnip = 0;
				usedCardboardBox = 0;
				usedCatDefense = 0;
				usedMagnet = 0;
				bestScore = 0;
				usedRevive = 0;
				showedRateMe = false;
				_showTutorial = true;
				playerLevel = 0;
				return;
			}

			// Keys missing from the file leave their fields unchanged. Values are written straight
			// into the fields, so loading does not refresh the coin labels.
			string wholeFile = System.IO.File.ReadAllText(filePath);
			JSONObject j = new JSONObject(wholeFile);
            accessData(j);
		}
		
		/// <summary>
		/// Walks a parsed JSON value. For an object, each known key is copied into its field and an
		/// unknown key has its value walked in turn, so a known key inside a nested object is still
		/// applied. Arrays have every element walked, and scalars reached this way are only written
		/// to the console.
		/// </summary>
		private void accessData(JSONObject obj)
		{
			switch(obj.type)
			{
			case JSONObject.Type.OBJECT:
				for(int i = 0; i < obj.list.Count; i++)
				{
					string k = obj.keys[i];
					JSONObject j = obj.list[i];
					switch(k)
					{
						case "FBConnected":
							_fbConnected = j.b;
							break;

						case "ShowTutorial":
							_showTutorial = j.b;
							break;

						case "Coins":
							_coins = j.i;
							break;

							// hd
						case "Sound":
							_sound = j.b;
							break;
					
						case "Music":
							_music = j.b;
							break;

						case "NumberOfPlays":
							_numOfPlays = j.i;
							break;

						case "CardboardLevel":
							powerupLevel[PowerupType.CardboardBox] = j.i;
							break;
						case "CatnipLevel":
							powerupLevel[PowerupType.CatNip] = j.i;
							break;
						case "CatDefenseSystemLevel":
							powerupLevel[PowerupType.CatDefenseSystem] = j.i;
							break;
						case "MagnetLevel":
							powerupLevel[PowerupType.Magnet] = j.i;
							break;

						case "PlayerLevel":
							playerLevel = j.i;
							break;

						case "CoinsLifetime":
							_coinsLifetime = j.i;
							break;
							
						case "TeleportersPassed":
							_teleportersPassed = j.i;
							break;
							
						case "StarsCollected":
							_starsCollected = j.i;
							break;

						case "UsedMagnet":
							usedMagnet = j.i;
							break;
							
						case "UsedCatnip":
							usedCatnip = j.i;
							break;
							
						case "UsedCardboard":
							usedCardboardBox = j.i;
							break;
							
						case "UsedCatDefense":
							usedCatDefense = j.i;
							break;

						case "UsedRevive":
							usedRevive = j.i;
							break;
							
						case "BestScore":
							bestScore = j.i;
							break;

						case "ShowedRateMe":
							showedRateMe = j.b;
							break;

						default:
							// Recursion... YEAH!
							accessData(j);
							break;
					}
				}
				break;
			case JSONObject.Type.ARRAY:
				foreach(JSONObject j in obj.list)
				{
					accessData(j);
				}
				break;
			case JSONObject.Type.STRING:
				Debug.Log(obj.str);
				break;
			case JSONObject.Type.NUMBER:
				Debug.Log(obj.n);
				break;
			case JSONObject.Type.BOOL:
				Debug.Log(obj.b);
				break;
			case JSONObject.Type.NULL:
				Debug.Log("NULL");
				break;
			}		
		}
		
        /// <summary>
        /// Writes every persisted field under the same key names accessData reads and overwrites
        /// the whole file. shouldShowRateMe and the static tables are not written.
        /// </summary>
        public void SaveData()
        {
            Logger.Log(Logger.Level.INFO, "SaveData");
            string filePath = Application.persistentDataPath + "/" + fileName;

            // settings
            JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
            // common
            data.AddField("FBConnected", _fbConnected);
			data.AddField("ShowTutorial", _showTutorial);
            data.AddField("Coins", _coins);

            // store
            data.AddField("Sound", _sound);
            data.AddField("Music", _music);
            data.AddField("NumberOfPlays", _numOfPlays);

			data.AddField("CardboardLevel", powerupLevel[PowerupType.CardboardBox]);
			data.AddField("CatnipLevel", powerupLevel[PowerupType.CatNip]);
			data.AddField("CatDefenseSystemLevel", powerupLevel[PowerupType.CatDefenseSystem]);
			data.AddField("MagnetLevel", powerupLevel[PowerupType.Magnet]);

			data.AddField("PlayerLevel", playerLevel);

			data.AddField("CoinsLifetime", _coinsLifetime);
			data.AddField("TeleportersPassed", _teleportersPassed);
			data.AddField("StarsCollected", _starsCollected);
			data.AddField("UsedMagnet", usedMagnet);
			data.AddField("UsedCatnip", usedCatnip);
			data.AddField("UsedCardboard", usedCardboardBox);
			data.AddField("UsedCatDefense", usedCatDefense);
			data.AddField("UsedRevive", usedRevive);

			data.AddField("BestScore", bestScore);
			data.AddField("ShowedRateMe", showedRateMe);

			System.IO.File.WriteAllText(filePath, data.Print(false));
			Logger.Log(Logger.Level.INFO, "STORED DATA\n\n" + data.Print(false));
        }
    }
}
