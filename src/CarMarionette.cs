/*
 * Moves a puppet car toward a position extrapolated from the last received snapshot of position,
 * rotation and velocity, easing into it each physics step. When Simulated is set, snapshots are
 * taken from that rigidbody after random 100 to 499 ms gaps, and an acceleration estimated from
 * successive velocities bends the extrapolation and decays over time.
 */
using UnityEngine;

// Данный скрипт вычисляет позицию кукольной машины
public class CarMarionette : MonoBehaviour {

	public float LastTime;
	public Vector3 LastPos;
	public Vector3 LastVelocity;
	public Vector3 OldVelocity;
	public Vector3 Velocity;
	public Quaternion LastRot;

	public int SimulatedPingBegin = 100;
	public int SimulatedPingEnd = 500;
	public int SimulatedDelay = 200;

	public Rigidbody Simulated;

	float SimulatedTimer;
	public Vector3 Acceleration;
	Vector3 OldAcceleration;

	public float Speeder = 50;
	public float SpeederRot = 10;

	// Use this for initialization
	void Start () {
		LastTime = Time.time;
		LastPos = transform.position;
		LastVelocity = Vector3.zero;
		OldVelocity = Vector3.zero;
		Acceleration = Vector3.zero;
		OldAcceleration = Acceleration;
		SimulatedTimer = SimulatedDelay / 1000f;
	}

	void FixedUpdate () {

		// Example: 0.3 s since the snapshot with SimulatedDelay 200 and a 0.02 s step gives a tick
		// of 0.304 s.
		float timeTick = Time.time - LastTime + SimulatedDelay / 1000f * Time.fixedDeltaTime;

		Vector3 Needed = LastPos + Velocity * timeTick;

		Velocity += Acceleration * Time.fixedDeltaTime;
		Acceleration = Vector3.Lerp (Acceleration, Vector3.zero, Time.fixedDeltaTime * 1);

		// At a 0.02 s step, Speeder 50 gives a factor of 1, so the position lands on Needed each
		// step, while SpeederRot 10 eases rotation a fifth of the way.
		transform.position = Vector3.Lerp (transform.position, Needed, Time.fixedDeltaTime * Speeder);
		transform.rotation = Quaternion.Lerp (transform.rotation, LastRot, Time.fixedDeltaTime * SpeederRot);

		// Отладка: получаем данные от тела Simulated со случайной задержкой
		if (Simulated) {
			SimulatedTimer -= Time.fixedDeltaTime;
			if (SimulatedTimer <= 0) {
				OldVelocity = LastVelocity;

				float timeTickSim = Time.time - LastTime;
				LastTime = Time.time;
				LastPos = Simulated.transform.position;
				LastRot = Simulated.transform.rotation;
				LastVelocity = Simulated.velocity;
				Velocity = Simulated.velocity;
				OldAcceleration = Acceleration;
				// Velocity change over twice the gap, then averaged with the previous estimate;
				// e.g. a 4 m/s change over 0.2 s gives 10 before averaging.
				Acceleration = (LastVelocity - OldVelocity) / (timeTickSim * 2);
				Acceleration = (OldAcceleration + Acceleration) / 2;

				SimulatedDelay = Random.Range(SimulatedPingBegin, SimulatedPingEnd);
				SimulatedTimer = SimulatedDelay / 1000f;
			}
		}
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 1.5f);
		Gizmos.DrawLine(transform.position, transform.position + LastVelocity * 2);
	}
}
