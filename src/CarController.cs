using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// Player car physics and feel: reads keyboard, on-screen buttons and tilt, drives WheelColliders,
/// handles respawn, jumps, speed zones, drift effects and sounds.
/// </summary>
public class CarController : MonoBehaviour {

	public static CarController main = null;

	[Header("Настройки")]
	public bool Control;							// Управление доступно?
	public float SteerAngle = 20;		// Угол поворота
	public float AirPress = 200;			// Сила вдавливания в дорогу
	public float MaxMotor = 10;				// Максимальная сила мотора (коэффициент на улучшения на MotorCurve)
	public float EngineStopper = 50;	// Торможение двигателем
	public float CenterOfMass = -0.5f;			// Смещение центра тяжести
	public float Brake = 500;					// Сила тормозов
	public float MaxAngularVelocity = 5;		// Максимальная скорость вращения
	public float MaxVelocity = 10;		// Максимальная скорость машины
	public float JumpForce = 2000;		// Сила прыжка
	public float AirControlForce = 4;		// Сила вращения в воздухе
	public Text LabelSpeed;
	[Range (0.001f, 1)] public float Friction = 1;

	[Header("Характеристики")]
	public AnimationCurve MotorCurve;								// Кривая мощности двигателя в зависимости от скорости
	public AnimationCurve ControlCurve;							// Кривая управляемости
	public AnimationCurve MotorSoundCurve;					// Кривая скорости проигрывание звука в зависимости от оборотов двигателя

	[Header("Колеса")]
	public WheelCollider[] ControlWheels;						// Колеса для поворота
	public WheelCollider[] ForceWheels;							// Колеса для мотора
	public WheelCollider[] BrakeWheels;							// Колеса для торможения
	public WheelCollider[] AllWheels;								// Все колеса машины

	private Vector3 startPos;
	private Quaternion startRot;

	private Rigidbody rig;					// Физическое тело машины
	private bool oldInGround;				// Машина была на дороге (нужно для события выезда машины на трассу из воздуха)
	private float oldFriction;

	[Header("Вычисляемое")]
	public float Motor;					// Мощность двигателя
	public float Velocity;				// Скорость машины
	public float Speed;						// Скорость машины
	public float Evaluate {					// Коэффициент интенсивности (вычисляется 0.0-1.0)
		get {
			return Velocity / MaxVelocity;
		}
	}

	public bool inGround;					// На земле ли машина?
	public float Drift;						// Дрифтится ли машина?
	public float rpmSpeed;					// Скорость по показателям колеса

	public ButtonTool ButtonLeft;
	public ButtonTool ButtonRight;
	public ButtonTool ButtonAccel;
	public ButtonTool ButtonBrake;
	public ButtonTool ButtonJump;
	public ButtonTool ButtonRestart;

	private float TargetSpeed;
	private float TargetSpeedTimer;
	private float TargetPitch;

	public GameObject[] SpeedTrails;
	private bool isShowTrails;

	// Звуки
	public AudioSource EngineSound;
	public AudioSource WheelSound;
	public AudioSource DriftingSound;
	public AudioSource WindSound;

	public ParticleSystem[] DriftParticles;

	public float rpm;

	private bool[] contactWheels;
	private float[] contactTimers;
	private float DriftTimer;
	private float respawnTimer;
	private Animator uiRespawn;
	private bool jumpKey;

	public MeshRenderer BodyMesh;
	private CarCustomizator customizator;
	private ApplyImageShaderTool camShader;

	public float DriftVector;

	private float ColorUpdate;
	public float RandomColorizer = 2;

	/// <summary>
	/// A speed zone caps velocity at TargetVelocity for Timer seconds; a target below 1 also holds
	/// the camera stop effect for at least 1 second.
	/// </summary>
	public void SpeedZone (float TargetVelocity, float Timer) {
		if (camShader && TargetVelocity < 1) {
			camShader.EffectStopper = (Timer > 1 ? Timer : 1);
		}
		TargetSpeed = TargetVelocity;
		TargetSpeedTimer = Timer;
	}

	private Vector3 accStart = Vector3.zero;

	/// <summary>
	/// Set in Awake so other scripts can reach the car through main from their Start.
	/// </summary>
	private void Awake () {
		main = this;
	}

	// Use this for initialization
	void Start () {
		camShader = FindObjectOfType<ApplyImageShaderTool>();
		startPos = transform.position;
		startRot = transform.rotation;
		customizator = GetComponent<CarCustomizator>();
		rig = GetComponent<Rigidbody>();				// Получаем Rigidbody
		rig.centerOfMass = Vector3.up * CenterOfMass;		// Смещаем центр тяжести
		rig.maxAngularVelocity = MaxAngularVelocity;	// Задаём ограничение максимальной скорости вращения
		// Tilt baseline; air control measures tilt relative to this reading, and it is re-taken on
		// every takeoff.
		accStart = Input.acceleration;
		// Cоздаём массивы сборов со всех колёс
		contactWheels = new bool[AllWheels.Length];
		contactTimers = new float[AllWheels.Length];
		for (int i = 0; i < contactWheels.Length; i++) {
			contactWheels[i] = false;
			contactTimers[i] = 0;
		}

		if (GameObject.Find("ui_respawn")) {
			uiRespawn = GameObject.Find("ui_respawn").GetComponent<Animator>();
		}
	}

	public void SetRespawn (Transform spawn) {
		startPos = spawn.position + Vector3.up;
		startRot = spawn.rotation;
	}

	public void ClearMovement () {
		rig.velocity = Vector3.zero;
		rig.angularVelocity = Vector3.zero;
	}

	// The jump key is caught each frame and used at the next physics step.
	private void Update () {
		if (Control && Input.GetKeyDown (KeyCode.LeftShift)) {
			jumpKey = true;
		}
	}

	private void FixedUpdate () {

		// Body colour is re-rolled every RandomColorizer seconds while it is above zero.
		if (RandomColorizer > 0 && BodyMesh) {
			ColorUpdate -= Time.fixedDeltaTime;
			if (ColorUpdate < 0) {
				ColorUpdate = RandomColorizer;
				BodyMesh.material.color = Random.ColorHSV();
			}
		}

		// Если машина не может управляться
		if (!Control) {
			WheelSound.Stop();
			DriftingSound.volume = 0;
			WindSound.volume = 0;
			EngineSound.pitch = 0;
			foreach (WheelCollider wheel in BrakeWheels)  {
				wheel.brakeTorque = 2000;			// Полный тормоз
			}
			return;	// Выходим из игрового цикла
		}

		Velocity = rig.velocity.magnitude;			// Вычисляем скорость движения
		Speed = Mathf.Round(Velocity * 3.6f);					// Вычисляем скорость в км/ч

		// MotorCurve is sampled over 0..1 for 0..20 m/s, so above 20 m/s it reads the curve's last
		// key.
		Motor = MotorCurve.Evaluate(Velocity / 20) * MaxMotor;

		// Считываем значения с клавиатуры (при использовании клавиш WASD клавиш)
		float steer = Input.GetAxis("Horizontal");				// Повороты
		float acc = Input.GetAxis("Vertical");						// Ускорение

		// Buttons override keyboard axes; Right wins over Left and Brake over Accel when both are
		// held.
		if (ButtonLeft && ButtonLeft.Pressed) {
			steer = -ButtonLeft.Float;
		}
		if (ButtonRight && ButtonRight.Pressed) {
			steer = ButtonRight.Float;
		}
		if (ButtonAccel && ButtonAccel.Pressed) {
			acc = ButtonAccel.Float;
		}
		if (ButtonBrake && ButtonBrake.Pressed) {
			acc = -ButtonBrake.Float;
		}
		
		bool handBrake = Input.GetKey(KeyCode.Space);	// Тормоз (ручник)
		float brake = 0;	// Сила тормоза машины
		if (handBrake) {
			brake = Brake;
		}

		// Steering narrows with speed through ControlCurve sampled at Velocity/MaxVelocity.
		float curSteerAngle = steer * ControlCurve.Evaluate(Evaluate) * SteerAngle;

		bool restartButton = false;
		if (ButtonRestart) {
			restartButton = ButtonRestart.Pressed;
		}

		// Respawn fires after the key, button or fall below y = -40 has lasted 2.2 seconds;
		// releasing earlier cancels it and hides the panel.
		if (Input.GetKey(KeyCode.F) || restartButton || transform.position.y < -40) {
			if (camShader) {
				camShader.EffectGrayscale = Mathf.Lerp(camShader.EffectGrayscale, 1, Time.fixedDeltaTime * 4);
			}
			if (respawnTimer == 0 && uiRespawn) {
				uiRespawn.SetTrigger("show");
			}
			respawnTimer += Time.fixedDeltaTime;
			if (respawnTimer > 2.2f) {
				respawnTimer = 0;
				ClearMovement();
				transform.position = startPos;
				transform.rotation = startRot;

				if (ButtonRestart) ButtonRestart.Unpress();

				FirebaseAnalytics.LogEvent("respawn");
			}
		} else {
			if (respawnTimer > 0 && uiRespawn) {
				uiRespawn.SetTrigger("hide");
			}
			respawnTimer = 0;
			if (camShader) {
				camShader.EffectGrayscale = Mathf.Lerp(camShader.EffectGrayscale, 0, Time.fixedDeltaTime * 4);
			}
		}

		bool buttonJump = false;
		if (ButtonJump) {
			buttonJump = ButtonJump.Pressed;
		}
		// Jump needs a grounded steering or drive wheel; it is one impulse along the car's local
		// up.
		if (jumpKey || buttonJump) {
			if (inGround) {
				if (ButtonJump) ButtonJump.Unpress();
				rig.AddForce(transform.TransformDirection(Vector3.up * JumpForce), ForceMode.Impulse);
				SoundController.main.Play("hit_drum1");
			}
		}
		jumpKey = false;

		if (BodyMesh) {
			if (brake > 0 || acc < 0) {
				BodyMesh.material.SetFloat("_StopLight", 1);
			} else {
				BodyMesh.material.SetFloat("_StopLight", 0);
			}
		}

		if (customizator) {
			if (brake > 0 || acc < 0) {
				customizator.SetStopLight(1);
			} else {
				customizator.SetStopLight(0);
			}
		}

		// Reverse is limited to 5 m/s; the motor cuts out once Velocity reaches NeedVelocity.
		float NeedVelocity = MaxVelocity;
		if (acc < 0) {
			NeedVelocity = 5;	// Скорость движения назад
		}

		float NeedMotor = Motor;

		// The timer keeps counting down past zero, so a zone ends without extra state.
		TargetSpeedTimer -= Time.fixedDeltaTime;
		if (TargetSpeedTimer > 0) {
			NeedVelocity = TargetSpeed;
			if (TargetSpeed > 0) {
				NeedMotor *= 4;
			}
			// A zero or negative target speed acts as a hard stop: velocity is zeroed each step
			// and brakes run at 8 times Brake.
			if (TargetSpeed <= 0) {
				brake = Brake * 8;
				rig.velocity = Vector3.zero;
			}
		}

		// Если машину запирает (таранит в стену)
		if (rpm < -10 && acc > 0) {
			brake = Brake;		// Тормозить
		}
		if (rpm > 10 && acc < 0) {
			brake = Brake;		// Тормозить
		}

		float motorTorque = acc * NeedMotor;

		// With almost no throttle, engine braking pushes against the wheel spin to bring the car
		// to rest.
		if (Mathf.Abs(acc) < 0.1f) {
			if (rpm > 0) {
				motorTorque = -EngineStopper;	// Двигаем машину назад
			}
			if (rpm < 0) {
				motorTorque = EngineStopper;		// Двигаем машину вперёд
			}
		}

		// inGround is true when any steering or drive wheel touches ground.
		inGround = false;
		foreach (WheelCollider wheel in ControlWheels) {
			wheel.steerAngle = curSteerAngle;		// Поворачиваем колёса
			if (wheel.isGrounded) {
				inGround = true;
			}
		}

		// Обнуляем переменную нахождения колёс машин
		rpm = 0;
		foreach (WheelCollider wheel in ForceWheels) {
			rpm += wheel.rpm;
			// Если мы не можем ехать, отключаем движение
			if (Velocity < NeedVelocity) {
				wheel.motorTorque = motorTorque;
			} else {
				wheel.motorTorque = 0;
			}

			if (wheel.isGrounded) {
				inGround = true;
			}
		}
		rpm /= ForceWheels.Length;

		// In the air brakes drop to a token 1 so wheels spin freely.
		if (!inGround) {
			brake = 1;
		}

		foreach (WheelCollider wheel in BrakeWheels)  {
			wheel.brakeTorque = brake;			// Устанавливаем силу торможения машины
		}

		// Drift is the rounded sideways speed over total speed: 3 m/s sideways at 10 m/s gives
		// 0.3. At zero speed this divides by zero.
		Drift = (Mathf.Round(Mathf.Abs(Vector3.Dot(rig.velocity, transform.right)))) / Velocity;				// Дрифтится ли машина? 0.3f
		DriftVector = (Mathf.Round(Mathf.Abs(Vector3.Dot(rig.velocity, transform.right)))) / Velocity;				// Дрифтится ли машина? 0.3f

		// Wheel surface speed in m/s, assuming a 0.35 m radius: 600 rpm gives 600/60*2*pi*0.35 ≈
		// 22 m/s.
		rpmSpeed = rpm / 60 * 2 * 3.1415f * 0.35f;

		// Если проскользнули колёсами, то проигрываем звуки дрифта
		if (((Drift > 0.3f && Velocity > 8) || ((rpmSpeed - Velocity) >= 2 && Velocity < MaxVelocity / 2)) && inGround) {

			if ((rpmSpeed - Velocity) >= 2 && Velocity < MaxVelocity / 2) {
				// For wheelspin, intensity is the slip over 3, so 6 m/s of slip gives volume 2,
				// which the AudioSource clamps to 1.
				Drift = Mathf.Abs(rpmSpeed - Velocity) / 3;
			}

			if (DriftingSound) {
				DriftingSound.volume = Drift;
			}

			foreach (ParticleSystem particle in DriftParticles) {
				if (!particle.isPlaying) {
					particle.Play();
				}
			}
		} else {
			if (DriftingSound)
				DriftingSound.volume = 0;
			foreach (ParticleSystem particle in DriftParticles) {
				if (particle.isPlaying) {
					particle.Stop();
				}
			}
		}

		TargetPitch = MotorSoundCurve.Evaluate(0);
		if (inGround && Mathf.Abs(acc) > 0.01f) {
			TargetPitch = 0.2f + MotorSoundCurve.Evaluate(ForceWheels[0].rpm / 2000) * Mathf.Abs(acc);
			rpm = ForceWheels[0].rpm;
		}

		for (int i = 0; i < AllWheels.Length; i++) {
			contactTimers [i] += Time.fixedDeltaTime;
			// A landing sound plays when a wheel newly touches down, at most once per wheel every
			// 0.5 seconds.
			if (AllWheels [i].isGrounded && !contactWheels [i] && contactTimers [i] > 0.5f) {
				WheelSound.Play ();	// Проигруваем звук приземления
				contactTimers [i] = 0;
			}

			contactWheels [i] = AllWheels [i].isGrounded;
		}

		// Runs once per takeoff: re-takes the tilt baseline and reports the flight.
		if (oldInGround != inGround && !inGround) {
			accStart = Input.acceleration;
			if (GameManager.main != null) {
				GameManager.main.OnCarFly();
			}
		}

		oldInGround = inGround;

		// Если машина на земле
		if (inGround) {
			// Прижимаем машину к земле
			rig.AddForce (transform.TransformDirection (Vector3.down * AirPress * Velocity / MaxVelocity));
		} else { // Если машина в воздухе
			float upDown = 0;
			if (Input.GetKey(KeyCode.UpArrow)) {
				upDown = 1;
			}
			if (Input.GetKey(KeyCode.DownArrow)) {
				upDown = -1;
			}

			float leftRight = 0;
			if (Input.GetKey(KeyCode.RightArrow)) {
				leftRight = 1;
			}
			if (Input.GetKey(KeyCode.LeftArrow)) {
				leftRight = -1;
			}

			// Если управление происходит с телефона
			if (!Application.isEditor) {
				Vector3 nextAngle = accStart - Input.acceleration;
				// Задаём новый угол управления
				upDown = -nextAngle.y * 5;
				leftRight = -nextAngle.x * 5;
			}

			// Вращаем машину в воздухе
			rig.AddTorque (transform.TransformDirection (new Vector3 (upDown, 0, -0.8f * leftRight)) * AirControlForce, ForceMode.Force);
		}

		// Speed trails switch only when crossing 25 m/s (90 km/h), so SetActive is not called
		// every step.
		if (Velocity > 25) {
			if (!isShowTrails) {
				foreach (GameObject part in SpeedTrails) {
					part.SetActive (true);
				}
				isShowTrails = true;
			}
		} else {
			if (isShowTrails) {
				foreach (GameObject part in SpeedTrails) {
					part.SetActive (false);
				}
				isShowTrails = false;
			}
		}

		if (LabelSpeed) {
			LabelSpeed.text = Mathf.Round(Speed).ToString();
		}

		if (EngineSound) {
			EngineSound.pitch = Mathf.Lerp (EngineSound.pitch, TargetPitch, Time.fixedDeltaTime * 4);
		}

		// Friction curves are rewritten only when Friction changes, since each write copies both
		// curves on every wheel.
		if (oldFriction != Friction) {
			foreach (WheelCollider wheel in AllWheels)  {
				WheelFrictionCurve forwardFriction;
				forwardFriction = wheel.forwardFriction;
				forwardFriction.extremumValue = Friction;
				forwardFriction.asymptoteValue = Friction;
				wheel.forwardFriction = forwardFriction;

				WheelFrictionCurve sidewaysFriction;
				sidewaysFriction = wheel.sidewaysFriction;
				sidewaysFriction.extremumValue = Friction;
				sidewaysFriction.asymptoteValue = Friction;
				wheel.sidewaysFriction = sidewaysFriction;
			}
		}
		oldFriction = Friction;

		if (!inGround) {
			if (WindSound) {
				WindSound.volume = Mathf.Lerp(WindSound.volume, Mathf.Clamp01(Mathf.Abs(rig.velocity.y) / 30), Time.fixedDeltaTime * 4);
			}
		} else {
			if (WindSound) {
				WindSound.volume = Mathf.Lerp(WindSound.volume, 0, Time.fixedDeltaTime * 4);
			}
		}
	
	}

	public void ChangeFriction (float fr) {
		Friction = fr;
	}
}
