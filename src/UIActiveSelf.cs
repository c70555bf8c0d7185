/*
 * Lets NGUI events show or hide this object through parameterless methods.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/* UI Active Self")]
public class UIActiveSelf : MonoBehaviour
{
	public void Deactive()
	{
        gameObject.SetActive(false);
	}

    public void Active()
    {
        gameObject.SetActive(true);
	}
}
