/*
 * Places stage buttons along a Bezier curve: getButtonPoints returns evenly spaced curve points
 * for a given button count. The methods in the obsolete region draw the curve as a line; because
 * their names start with an underscore, Unity does not call them as Start or LateUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StagePointCtrl : MonoBehaviour
{
  public bool _isEdit;
  public BezierCurve _curve;
  public LineRenderer _line;
  [Range(2, 100)]
  public int _lineSpan;

  public List<Vector3> getButtonPoints(int iButtonCount)
  {
    List<Vector3> points = new List<Vector3>();
    float base_ = 0.085f;
    for (int i = 0; i < iButtonCount; i++)
    {
      // Points leave out both ends of the span from 0.085 to 1: for 2 buttons the step is 0.305,
      // giving t values of 0.39 and 0.695, and z is moved 0.5 further.
      Vector3 pos = _curve.GetPointAt(base_ + ((1.0f - base_) / (iButtonCount + 1)) * (i + 1));
      pos.z += 0.5f;
      points.Add(pos);
    }
    return points;
  }

  #region obsoletes

  void _Start()
  {
    StartCoroutine(drawBezierLine());
  }

  void _LateUpdate()
  {
    drawBezierLine();
  }

  IEnumerator drawBezierLine()
  {
    Vector3 pos = _curve.GetPointAt(0f);
    yield return 0;

    _line.useWorldSpace = true;
    _line.positionCount = _lineSpan;
    for (int i = 0; i < _lineSpan; i++)
    {
      // Samples t = i/(span-1), so 5 points give 0, 0.25, 0.5, 0.75 and 1; the Range attribute
      // keeps span at least 2 in the inspector.
      pos = _curve.GetPointAt((1.0f / (_lineSpan - 1)) * i);
      Debug.Log("POS:" + pos);
      pos.z += 1f;
      _line.SetPosition(i, pos);
    }
  }
  #endregion
}
