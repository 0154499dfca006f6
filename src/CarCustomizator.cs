/*
 * Holds the car's tuning values and appearance choices, pushes the tuning into the CarController
 * on the same object, and rebuilds the visible parts from Resources prefabs. UpdateCar is the hub:
 * ApplyCarObject, ApplyColor, Start, Clear and the randomizer timer all end in it. It writes
 * speed, engine and friction to the controller, then swaps wheels, body, spoiler and tube and
 * recolors them. Parts live as children of Custom and the wheel mounts, and each set call removes
 * the old ones before instantiating new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarCustomizator : MonoBehaviour {

	// Параметры кузова
	[Header("Параметры машины")]
	[Range(0, 1)] public float MaxSpeed = 0.8f;
	[Range(0, 1)] public float Engine = 0.5f;
	[Range(0, 1)] public float Control = 0.6f;

	// Кузов
	[Header("Кастомизация внешнего вида")]
	public int BodyID = 3;
	public int SpoilerID = 1;
	public int WheelID = 1;
	public int TubeID = 0;

	public Color BaseColor = Color.white;

	public Transform[] WheelsPlaces;
	public bool Randomizer;
	public bool ContinueRandomizer;

	public float Glossy;
	public float Metallic;

	public Transform Custom;

	private CarController Controller;

	private float UpdateTimer = 2;

	private List<ColorObject> colors;

	public void ApplyCarObject (CarObject car) {

		// Maps the car's settings onto the slider values; e.g. SettingsSpeed 1 gives MaxSpeed 0.9,
		// which UpdateCar turns into MaxVelocity 45.
		MaxSpeed = 0.5f + car.SettingsSpeed * 0.4f;
		Engine = 0.2f + car.SettingsEngine * 0.4f;
		Control = 0.3f + car.SettingsControl * 0.4f;

		BodyID = car.BodyID;
		WheelID = car.WheelsID;
		SpoilerID = 0;
		TubeID = 0;

		ApplyColor(car.BodyColor);

		UpdateCar();

		transform.position += Vector3.up * 0.1f;
	}

	public void ApplyColor (ColorObject color) {
		if (color) {
			BaseColor = color.color;
			Glossy = color.Glossy;
			Metallic = color.Metallic;
		}
		UpdateCar();
	}

	// Use this for initialization
	void Start () {
		Controller = GetComponent<CarController>();

		colors = new List<ColorObject>();
		// Shop colors are loaded only when Randomizer is set at start, and the random pick in
		// UpdateCar draws only from this list.
		if (Randomizer) {
		colors.AddRange(Resources.LoadAll<ColorObject>("colors_shop"));
		}
 
		UpdateCar();
	}

	public void UpdateCar () {

		// Looked up here as well because ApplyCarObject or ApplyColor can call UpdateCar before
		// Start has cached the controller.
		if (!Controller) {
			CarController getCar = GetComponent<CarController>();
			if (getCar) {
				Controller = getCar;
			}
		}

		// Применяем параметры на машину
		if (Controller) {
			// Example: MaxSpeed 0.8 gives MaxVelocity 40 and Engine 0.5 gives MaxMotor 500;
			// Control becomes the wheel friction that CarController applies on its next physics
			// step.
			Controller.MaxVelocity = MaxSpeed * 50;
			Controller.MaxMotor = Engine * 1000;
			Controller.ChangeFriction(Control);
		}

		if (!Randomizer) {
			SetWheel(WheelID);
			SetBody(BodyID);
			SetSpoiler(SpoilerID);
			SetTube(TubeID);
			SetBaseColor(BaseColor);
		} else {
			// Int Random.Range excludes its upper bound, so wheels are 1 or 2, bodies 3 to 9,
			// spoilers and tubes 0 to 5.
			SetWheel(UnityEngine.Random.Range(1, 3));
			SetBody(UnityEngine.Random.Range(3, 10));
			SetSpoiler(UnityEngine.Random.Range(0, 6));
			SetTube(UnityEngine.Random.Range(0, 6));
			ColorObject CurColor = colors[UnityEngine.Random.Range(0, colors.Count)];
			Glossy = CurColor.Glossy;
			Metallic = CurColor.Metallic;
			SetBaseColor(CurColor.color);
			// Without ContinueRandomizer the look is rolled once and the randomizer switches
			// itself off, so FixedUpdate stops re-rolling.
			if (!ContinueRandomizer) {
				Randomizer = false;
				colors.Clear();
			}
		}
	}

	public void FixedUpdate () {

		// The first re-roll waits out the initial 2 s, then repeats every 0.5 s while Randomizer
		// stays on.
		if (Randomizer) {
			UpdateTimer -= Time.fixedDeltaTime;
			if (UpdateTimer < 0) {
				UpdateTimer = 0.5f;
				UpdateCar();
			}
		}
	}

	/**
	 * Устанавливаем колёса
	 */
	public void SetWheel (int id) {
		// Сначала удаляем предыдущие колёса
		List<GameObject> RemoveObjects = new List<GameObject>();
		foreach (Transform wheel in WheelsPlaces) {
			for (int i = 0; i < wheel.childCount; i++) {
				RemoveObjects.Add(wheel.GetChild(i).gameObject);
			}
		}
		foreach (GameObject remObj in RemoveObjects) {
			Destroy(remObj);
		}
		// Теперь добавляем новые
		GameObject wheelObj = Resources.Load<GameObject>("wheels/wheel" + id);
		// A missing prefab for the id leaves every mount empty, since the old wheels are already
		// destroyed.
		if (wheelObj) {
			foreach (Transform wheel in WheelsPlaces) {
				GameObject addWheelObj = Instantiate(wheelObj, wheel);
				addWheelObj.transform.localPosition = Vector3.zero;
			}
		}
	}

	public bool SetBody (int id) {
		return SetCustom("body", id);
	}

	public bool SetSpoiler (int id) {
		return SetCustom("spoiler", id);
	}

	public bool SetTube (int id) {
		return SetCustom("tube", id);
	}

	/// <summary>
	/// Old parts are matched by tag, so a part is replaced by the next call only if its prefab
	/// carries the custom_ tag for its type.
	/// </summary>
	private bool SetCustom (string type, int id) {
		// Сначала удаляем все пользовательские элементы
		ClearCustom("custom_"+type);

		// Теперь добавляем новое тело
		GameObject customObj = Resources.Load<GameObject>("custom/custom_" + type + id);
		if (customObj) {
			GameObject addCustomObj = Instantiate(customObj, Custom);
			addCustomObj.transform.localPosition = Vector3.zero;
		} else {
			return false;
		}
		
		return true;
	}

	/**
	 * Устанавливаем основной цвет
	 */
	public void SetBaseColor (Color color) {
		// Only renderers on grandchildren of Custom are recolored, that is the direct children of
		// each instantiated part.
		for (int i = 0; i < Custom.childCount; i++) {
			Transform element = Custom.GetChild(i);
			for (int c = 0; c < element.childCount; c++) {
				Transform child = element.GetChild(c);
				MeshRenderer mesh = child.GetComponent<MeshRenderer>();
				if (mesh) {
					mesh.material.SetColor("_Color", color);
					mesh.material.SetFloat("_Glossiness", Glossy);
					mesh.material.SetFloat("_Metallic", Metallic);
				}
			}
		}
	}

	float old_light = 0;

	public void SetStopLight (float value) {
		// Material writes run only when the value changes, since CarController calls this on every
		// physics step.
		if (value != old_light) {
			for (int i = 0; i < Custom.childCount; i++) {
				Transform element = Custom.GetChild(i);
				for (int c = 0; c < element.childCount; c++) {
					Transform child = element.GetChild(c);
					MeshRenderer mesh = child.GetComponent<MeshRenderer>();
					if (mesh) {
						mesh.material.SetFloat("_StopLight", value);
					}
				}
			}
		}
		old_light = value;
	}

	private void ClearCustom (string tg) {
		List<GameObject> removeObjects = new List<GameObject>();

		for (int i = 0; i < Custom.childCount; i++) {
			if (Custom.GetChild(i).tag == tg) {
				removeObjects.Add(Custom.GetChild(i).gameObject);
			}
		}

		foreach (GameObject obj in removeObjects) {
			Destroy(obj);
		}
	}

	/**
	 * Удаляем все элементы кастомизации
	 */

	public void Clear () {
		// Setting every id to 0 and rebuilding removes the current parts; a slot stays empty when
		// no resource exists for id 0.
		WheelID = 0;
		BodyID = 0;
		SpoilerID = 0;
		TubeID = 0;
		UpdateCar();
	}
}
