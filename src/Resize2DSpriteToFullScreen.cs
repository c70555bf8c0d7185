using UnityEngine;

/// <summary>
/// Resize2D sprite to full screen.
/// </summary>
public class Resize2DSpriteToFullScreen : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		ResizeSpriteToScreen();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Resizes the sprite to screen.
	/// </summary>
	void ResizeSpriteToScreen() 
	{
	    // Without a SpriteRenderer nothing is scaled.
	    SpriteRenderer sr = GetComponent<SpriteRenderer>();
	    if(sr == null) return;
		
		// scale it to match this size for starters
		transform.localScale = new Vector3(1f, 1f, 1f);
	    float width = sr.sprite.bounds.size.x;
	    float height = sr.sprite.bounds.size.y;
	        
	    // An orthographic size of 5 shows 10 world units high; on 1920x1080 that is about 17.8
	    // wide.
	    float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
	    float worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;
	        
	    // Width and height scale apart, so the sprite stretches to fill the screen without keeping
	    // its aspect.
	    transform.localScale = new Vector3(worldScreenWidth / 
			width, worldScreenHeight / height, transform.localScale.z);
	}
}
