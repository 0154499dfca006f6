/*
 * Plays one randomly chosen sound from DamageSounds on every collision, restarting it if it is
 * already playing; an empty array plays nothing.
 */
using UnityEngine;

public class CarDamage : MonoBehaviour {

	public AudioSource[] DamageSounds;						// Звук удара
	CarController car;

	// Use this for initialization
	void Start () {
		car = GetComponent<CarController>();
	}

	void OnCollisionEnter (Collision coll) {
		if (DamageSounds.Length > 0) {
			AudioSource sound = DamageSounds [Random.Range (0, DamageSounds.Length)];
			if (sound.isPlaying) {
				sound.Stop();
			}
			sound.Play ();	// Проигруваем звук
		}
	}
}
