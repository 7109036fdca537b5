/*
 * Plays one-shot sound effects through the AudioSource on its GameObject and skips them all while
 * GameSettings.Sound is off. Start caches the Game and the source, so it must run before any call.
 */
using System.Collections.Generic;
using UnityEngine;
using Runner;

public class SoundPlayer : MonoBehaviour
{
	public AudioClip buttonClick, obstacleHit, pickUp, success;
	public List<AudioClip> teleporterSounds;

	private AudioSource asource;
	private Game game;

	// Use this for initialization
	void Start ()
	{
		game = Game.UniqueInstance;
		asource = GetComponent<AudioSource> ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PlayTeleporterSound ()
	{
		if (!game.GameSettings.Sound){
			return;
		}

		// Random.Range with ints excludes the upper bound, so the index ranges from 0 to Count -
		// 1.
		this.asource.PlayOneShot (teleporterSounds[Random.Range(0, teleporterSounds.Count)]);
	}

	public void PlaySound (AudioClip clip)
	{
		if (!game.GameSettings.Sound || clip == null){
			return;
		}
		asource.PlayOneShot(clip);			
	}
}
