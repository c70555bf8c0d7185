/*
 * Lets callers toggle the assigned UIButtonColor's isEnabled through parameterless methods.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/* Button Enable Self")]
public class UIButtonEnableSelf : MonoBehaviour
{
	public UIButtonColor self;

	public void Enable()
	{
		self.isEnabled = true;
	}
	
	public void Disable()
	{
		self.isEnabled = false;
	}
}
