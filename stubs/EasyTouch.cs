// Stand-in for the EasyTouch input asset, which runs only inside Unity: the start raises its touch events.
using System;
using UnityEngine;

public class Gesture {
	public Vector2 position;
}

public class EasyTouch {
	public static Action<Gesture> On_TouchStart, On_TouchDown, On_TouchUp;
}

public class ETCButton : MonoBehaviour {}
