/*
 * A serializable UnityEvent with two int arguments (the popup animation phase and state).
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventIntInt : UnityEvent<int, int>
{
}
