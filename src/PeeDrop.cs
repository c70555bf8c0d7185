/*
 * Moves one drop under simple gravity through coroutines that reset starts. A drop aimed at the
 * toilet falls until it reaches the water level, then sends onAddScore to the GameLogic object and
 * calls Recycle. A missed drop travels until it passes the bounce position's x, reverses faster,
 * then flies about 0.3 seconds before Recycle. Disabling stops the coroutines and plays the
 * matching sound effect unless it is already playing.
 */
using UnityEngine;
using System.Collections;

public class PeeDrop : MonoBehaviour
{
	public enum PeeDropType
	{
		InToilet,
		PissedOff,
	}
	
	public Transform ToiletWaterLevel;
	public Transform PissOffBouncePos;
	public Vector3 InitNormalPeeDropVelocity;
	public Vector3 InitMissedPeeDropVelocity;
	private PeeDropType type;
	private Vector3 velocity;
	public float PeeGravityY = -0.98f;
	private float ticker;
	
	// Use this for initialization
	void Start ()
	{
		ticker = 0;
	}
	
	void OnEnable ()
	{
	}
	
	void OnDisable ()
	{
		StopAllCoroutines();
		
		if( type == PeeDropType.InToilet )
		{
			if( !AudioManager.Instance.IsPlayingSE("pee") &&
				GameObject.Find("boy").GetComponent<Boy>().State == Boy.BoyState.Peeing )
			{
				AudioManager.Instance.PlaySE("pee");
			}
		}else
		{
			if( !AudioManager.Instance.IsPlayingSE("missedPee") )
			{
				AudioManager.Instance.PlaySE("missedPee");
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	IEnumerator step()
	{
		if( type == PeeDropType.InToilet )
		{
			// The loop keeps running while the drop is at or above the water surface, so the score
			// is sent on the first frame it goes below.
			while( transform.position.y >= ToiletWaterLevel.position.y )
			{
				drop();
				yield return 0;
			}
			GameObject.Find("GameLogic").SendMessage("onAddScore");
			this.Recycle();
		}
	}
	
	IEnumerator stepPissed()
	{
		yield return StartCoroutine(stepPissed1());
		yield return StartCoroutine(stepPissed2());
	}
	
	IEnumerator stepPissed1()
	{
		while( transform.position.x >= PissOffBouncePos.position.x )
		{
			drop();
			yield return 0;
		}
		// Reverses x and speeds it up, e.g. 2 becomes -3, and makes y non-negative, between 0 and
		// its old size.
		velocity.x = -velocity.x*1.5f;
		velocity.y = Mathf.Abs(velocity.y) - Mathf.Abs(velocity.y)*Random.Range(0f,1f);
	}
	
	IEnumerator stepPissed2()
	{
		while( ticker <= 0.3f )
		{
			drop();
			ticker += Time.deltaTime;
			yield return 0;
		}
		this.Recycle();
	}
	
	private void drop()
	{
		velocity.y += PeeGravityY*Time.deltaTime;
		transform.position += velocity*Time.deltaTime;
	}
	
	public void reset( PeeDropType t, Vector3 pos )
	{
		type = t;
		transform.position = pos;
		// The ticker is cleared so a reused drop gets its full 0.3 seconds in stepPissed2.
		ticker = 0;
		if( type == PeeDropType.InToilet )
		{
			velocity = InitNormalPeeDropVelocity;
			// Keeps x between 70% and 100% of the configured value, e.g. 10 gives 7 to 10.
			velocity.x = velocity.x*0.7f + velocity.x*0.3f*Random.Range(0f,1f);
			StartCoroutine(step());
		}else
		{
			velocity = InitMissedPeeDropVelocity;
			velocity.x = velocity.x*0.7f + velocity.x*0.3f*Random.Range(0f,1f);
			StartCoroutine(stepPissed());
		}
	}
}
