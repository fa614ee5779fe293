/*
 * Samples the Bezier curve whose control points are the input, using repeated linear
 * interpolation, so only the first and last points lie on it. It returns the point count times the
 * rounded smoothness in samples, with t spread evenly from 0 to 1; 4 points with smoothness 2 give
 * 8 samples at steps of 1/7.
 */
using System.Collections.Generic;
using UnityEngine;
public class Curver : MonoBehaviour {
	public static Vector3[] MakeSmoothCurve (Vector3[] arrayToCurve, float smoothness) {
		List<Vector3> points;
		List<Vector3> curvedPoints;
		int pointsLength = 0;
		int curvedLength = 0;
		if (smoothness < 1.0f) {
			smoothness = 1.0f;
		}
		pointsLength = arrayToCurve.Length;
		curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
		curvedPoints = new List<Vector3>(curvedLength);
		float t = 0.0f;
		for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++) {
			t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);
			points = new List<Vector3>(arrayToCurve);
			for (int j = pointsLength - 1; j > 0; j--) {
				for (int i = 0; i < j; i++) {
					points[i] = (1 - t) * points[i] + t * points[i + 1];
				}
			}
			curvedPoints.Add(points[0]);
		}
		return curvedPoints.ToArray();
	}
}
