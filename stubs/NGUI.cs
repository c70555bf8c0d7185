// Stand-in for NGUI's button base: isEnabled is the component's enabled.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public bool isEnabled { get { return enabled; } set { enabled = value; } }
}
