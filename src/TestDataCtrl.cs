/*
 * Declares an empty DataCtrl subclass that adds no members of its own.
 */
using UnityEngine;
using VALVINOR;
using UnityEngine.Events;

public class TestDataCtrl : DataCtrl
{
}
