using System.Collections.Generic;
using UnityEngine;

namespace Stores
{
	/// <summary>
	/// The coin labels and shop marks that GameSettings refreshes when the coins change.
	/// </summary>
	public class StoreUtil
	{
		public static List<CoinText> coinTexts = new List<CoinText>();
		public static List<GameObject> shopExclamationMarks;
	}
}
