/*
 * Drives a decorative car on the lucky wheel UI. Each LateUpdate moves it along its z rotation at
 * a speed scaled by The.luckyWheel.carSpeedMult, using unscaled time so it keeps moving when
 * timeScale is zero. GenerateSkin spawns a vehicle skin as a child, strips its body and collider,
 * and puts everything on the UI layer. Park starts a single slowdown and half-turn toward x = 0,
 * and unparked cars leaving the wheel area are destroyed and drop out of The.luckyWheel.cars.
 */
using UnityEngine;
using System.Collections;

public class UIVehicle : MonoBehaviour {

	public AnimationCurve parkingCurve;

	public AnimationCurve slowParkingCurve;

	internal VehicleSkin skin;

	internal float speed = 400f;

	internal float rotation;

	bool parking = false;

	private void LateUpdate() {
		if(parking && speed > 0f) {
			// Slows by 800 per second, so from the default 400 the car stops after 0.5 s, the same
			// span ParkSequence takes.
			speed -= Time.unscaledDeltaTime * 800f;
			if(speed < 0f) {
				speed = 0f;
			}
		}
		transform.localPosition += Quaternion.Euler(0f, 0f, rotation) * new Vector3(0f, speed * The.luckyWheel.carSpeedMult, 0f) * Time.unscaledDeltaTime;

		if(!parking) {
			Vector2 halfSize = The.luckyWheel.carWheelHolder.sizeDelta * 0.5f;
			// destroy if out of the wheel
			if( (transform.localPosition.x < 0f && transform.localPosition.y > halfSize.y) ||
				(transform.localPosition.x > 0f && transform.localPosition.y < -halfSize.y) ) {
				Destroy(gameObject);
			}
		}
	}

	public void GenerateSkin(VehicleSkin targetSkin) {
		if(skin) {
			Destroy(skin.gameObject);
		}

		VehicleSkin skinToGenerate = targetSkin;
		// A null skin picks a random entry of The.gameLogic.cars; the int overload of Random.Range
		// excludes the upper bound.
		if(targetSkin == null) {
			skinToGenerate = The.gameLogic.cars[Random.Range(0, The.gameLogic.cars.Length)];
		}

		skin = Instantiate(skinToGenerate, transform.position, transform.rotation * Quaternion.Euler(270f, 0f, 0f));
		skin.transform.SetParent(transform);
		skin.transform.localScale = Vector3.one * The.luckyWheel.carSize;
		skin.gameObject.name = "Skin";
		if(skin.body) {
			Destroy(skin.body);
		}
		if(skin.boxCollider) {
			Destroy(skin.boxCollider);
		}
		// The result includes this object itself, so the whole car goes to the UI layer.
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		foreach(Transform child in childTransforms) {
			child.gameObject.layer = LayerMask.NameToLayer("UI");
		}
	}

	public void Park() {
		// Keeps repeated calls from starting a second coroutine.
		if(parking) {
			return;
		}
		parking = true;
		StartCoroutine(ParkSequence());
	}

	IEnumerator ParkSequence() {
		float t = 0f;
		float origXPos = transform.localPosition.x;
		float origRot = transform.localEulerAngles.z;
		float rot = origRot;
		while(t < 1f) {
			t += Time.unscaledDeltaTime * 2f;
			float evalT = parkingCurve.Evaluate(t);

			Vector3 newPos = transform.localPosition;
			newPos.x = Mathf.Lerp(origXPos, 0f, evalT);
			transform.localPosition = newPos;

			// As the curve goes from 0 to 1 the car slides to x = 0 and turns 180 degrees; t
			// advances at twice unscaled time, so this takes about 0.5 s.
			rot = Mathf.Lerp(origRot, origRot - 180f, evalT);
			transform.localEulerAngles = new Vector3(0f, 0f, rot);
			yield return null;
		}
	}

	private void OnDestroy() {
		// Keeps the wheel's car list free of destroyed cars.
		The.luckyWheel.cars.Remove(this);
	}
}
