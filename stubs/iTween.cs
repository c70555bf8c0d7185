// Stand-in for iTween: MoveTo moves the object in a straight line to "position" over "time" seconds, then
// sends "oncomplete" to it.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	Vector3 from;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = target.transform.position;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float time = (float)args["time"], done = elapsed < time ? elapsed / time : 1;
		transform.position = from + ((Vector3)args["position"] - from) * done;
		if (done < 1) return;
		Destroy(this);
		gameObject.SendMessage((string)args["oncomplete"]);
	}
}
