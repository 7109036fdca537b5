/*
 * Rolls new color schemes with key Y and checks the hue, saturation and value rules each one must
 * keep. Also checks that object pools are shared per prefab, reuse returned objects, and destroy
 * them when cleared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	/// <summary>
	/// Returns hue on a 0 to 255 scale to match the bounds below: pure green's hue of 1/3 gives 85.
	/// </summary>
	static float Hue(Color c)
	{
		float h, s, v;
		Color.RGBToHSV(c, out h, out s, out v);
		return h * 255f;
	}

	[Fact]
	public void RandomColorKeepsItsRules()
	{
		GameObject background = GameObject.Find("background");
		// Traced: x = 10·1080/1920/5.12 ≈ 1.099 and y = 10/5.12 ≈ 1.953.
		Assert.Equal(new Vector3(10f * 1080 / 1920 / 5.12f, 10f / 5.12f, 1f), background.transform.localScale);
		HashSet<int> pillowHues = new HashSet<int>();
		for (int i = 0; i < 5; i++)
		{
			Run("key Y");
			var block = background.GetComponent<Renderer>().block.values;
			float top = Hue((Color)block["_TopColor"]), bottom = Hue((Color)block["_BottomColor"]);
			// The top hue never falls between 60 and 100, and the bottom hue stays at least 40
			// away from the planet light's hue.
			Assert.False(60 < top && top < 100);
			Assert.True(Mathf.Abs(bottom - Hue(GameObject.Find("planet light").GetComponent<Light>().color)) >= 39.9f);
			// Exactly one active particle system named particles… is allowed, and its start color
			// shares the bottom hue.
			ParticleSystem particles = Host.objects.Select(o => o.GetComponent<ParticleSystem>()).Single(p => p != null && p.gameObject.activeInHierarchy && p.name.StartsWith("particles"));
			Assert.Equal(bottom, Hue(particles.startColor), 0);
			Assert.Equal(128f / 255, ((Color)GameObject.Find("planet_glow").GetComponent<Renderer>().block.values["_Color"]).a, 3);
			foreach (HueController hue in GameObject.Find("parallaxContainer").GetComponentsInChildren<HueController>())
			{
				float h = Hue(hue.GetComponent<SpriteRenderer>().color);
				// Sprites in group 0 share the bottom hue. The others keep at least 40 away from
				// it and are gathered to show they vary across the five rolls.
				if (hue.groupId == 0) Assert.Equal(bottom, h, 0);
				else
				{
					Assert.True(Mathf.Abs(h - bottom) >= 39.9f);
					pillowHues.Add((int)h);
				}
			}
			foreach (PlanetBkgHSVController planet in GameObject.Find("parallaxContainer").GetComponentsInChildren<PlanetBkgHSVController>())
			{
				float h, s, v;
				Color.RGBToHSV(planet.GetComponent<SpriteRenderer>().color, out h, out s, out v);
				// Background planets keep saturation between 50/255 and 150/255 and value of at
				// least 150/255.
				Assert.InRange(s, 50f / 255 - 0.001f, 150f / 255 + 0.001f);
				Assert.InRange(v, 150f / 255 - 0.001f, 1.001f);
			}
		}
		Assert.True(pillowHues.Count > 1);
	}

	[Fact]
	public void PoolsHandOutTakeBackAndClear()
	{
		GameObject prefab = PlanetRule.shadowPrefab;
		Assert.Same(PoolManager.GetPool(prefab), PoolManager.GetPool(prefab));
		Assert.NotSame(PoolManager.GetPool(prefab), PoolManager.GetPool(PlanetRule.obstaclePrefab));

		// A pool sized 0 creates objects when asked.
		ObjectPool pool = new ObjectPool(0, prefab);
		GameObject a = pool.GetObject();
		Assert.True(a.activeSelf);
		pool.ReturnObject(a);
		// Returning the same object twice stores it once: it comes back on the next call, and the
		// call after that creates a new one.
		pool.ReturnObject(a);
		Assert.False(a.activeSelf);
		Assert.Same(a, pool.GetObject());
		Assert.NotSame(a, pool.GetObject());
		pool.ReturnObject(a);
		pool.ClearPool();
		Program.Frames(1);
		// Destruction takes effect after a frame, and Unity's == then treats the object as null.
		// The pool still creates new objects afterwards.
		Assert.True(a == null);
		Assert.NotNull(pool.GetObject());
	}
}
