/*
 * Moves the bat along one looping AnimationCurve per axis, offset from its start position and
 * scaled by magX and magY. Each axis timer runs at its own speed and wraps to 0 once it passes 1.
 */
using UnityEngine;

public class BatSwarm : MonoBehaviour
{
	[SerializeField] GameObject bat;
	[SerializeField] float speedX;
	[SerializeField] float speedY;
	[SerializeField] float timerX = 0.5f;
	[SerializeField] float timerY;
	Vector3 releasePoint;
	Vector3 target;
	[SerializeField] AnimationCurve xMove;
	[SerializeField] AnimationCurve yMove;
	[SerializeField] Vector3 orig;
	[SerializeField] float magX = 10;
	[SerializeField] float magY = 20;

	void Start()
    {
		orig = bat.transform.position;
	}

    void Update()
    {
		timerX += Time.deltaTime * speedX;
		if (timerX > 1)
		{
			timerX = 0;
		}
		timerY += Time.deltaTime * speedY;
		if (timerY > 1)
		{
			timerY = 0;
		}

		// z is taken from this object, not from the bat.
		bat.transform.position = new Vector3(orig.x + (xMove.Evaluate(timerX) * magX), orig.y + (yMove.Evaluate(timerY) * magY), transform.position.z);
	}
}
