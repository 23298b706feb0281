/*
 * Sways the tree each frame. A phase cycles from 0 to 1 at a random rate, tilting x by a sine and
 * z by a cosine of twice the frequency. The tilt is scaled by a random 1 to 4 degree range, and
 * the y rotation is kept.
 */
using UnityEngine;

public class Tree : Foliage
{
	float t;
	float tspeed;
	float bendRange;
	Vector2 bend;

	void Awake()
	{
		t = Random.value;
		tspeed = 0.1f + Random.value * 0.1f;
		bendRange = 1 + Random.value * 3;
	}

	void LateUpdate()
	{
		t += Time.deltaTime * tspeed;
		if (t >= 1)
		{
			t--;
		}

		bend.x = Mathf.Sin(Mathf.Deg2Rad * t * 360) * bendRange;
		bend.y = Mathf.Cos(Mathf.Deg2Rad * t * 360 * 2) * bendRange;

		float rotY = transform.localEulerAngles.y;
		transform.localRotation = Quaternion.Euler(bend.x, rotY, bend.y);
	}
}
