/*
 * Moves, spins, scales and fades one sprite and/or text object over a set lifespan, then destroys
 * it. A BAG_ParticleSystem fills the public fields and sets itself as manager, and is told of each
 * death through ParticleDied. Awake caches the components, Start applies initialAlpha, and Update
 * advances motion, rotation, scale and fade each frame. SetText and SetTextAnchor pass changes on
 * to the text component.
 */
using UnityEngine;

public class BAG_Particle : MonoBehaviour
{
	public BAG_ParticleSystem	manager;
	public Vector3				direction;
	public float				speed;
	public float				acceleration;
	public float				rotationRate;
	public float				fadeRate;
	public float				lifespan;
	public bool					sineWaveMovement;
	
	public int					rotationDirection = 1;
	public float				scaleStart = 1.0f;
	public float				scaleEnd = 1.0f;
	public float				initialAlpha = 1.0f;
	public float				sineWavePeriod = 2.0f;
	public float				sineWaveScale = 1.0f;
	
	private SpriteBase		particleSprite;
	private SpriteText		particleText;
	/// <summary>
	/// Seconds of Update time accumulated so far; compared with lifespan to drive the scale, the
	/// sine phase and the end of life.
	/// </summary>
	private float			lifeTime;
	
	void Awake()
	{
		particleSprite = GetComponent<SpriteBase>();
		particleText = GetComponent<SpriteText>();
		
		// This only logs an error; the particle still runs, but it has nothing to show.
		if (particleSprite == null && particleText == null)
		{
			Debug.LogError("Trying to create a particle with no sprite or text components!");
		}
	}
	
	/// <summary>
	/// The system disables this component during a spawn delay, so OnDisable hides the visuals
	/// until the delay ends and this shows them again.
	/// </summary>
	void OnEnable()
	{
		// activate sprite and/or text
		if (particleSprite != null)
		{
			particleSprite.Hide(false);
		}
		if (particleText != null)
		{
			particleText.Hide(false);
		}
	}
	
	void OnDisable()
	{
		// deactivate sprite and/or text
		if (particleSprite != null)
		{
			particleSprite.Hide(true);
		}
		if (particleText != null)
		{
			particleText.Hide(true);
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Set initial alpha
		if (particleSprite != null)
		{
			Color col = particleSprite.color;
			col.a = initialAlpha;
			particleSprite.SetColor(col);
		}
		if (particleText != null)
		{
			Color col = particleText.color;
			col.a = initialAlpha;
			particleText.SetColor(col);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		lifeTime += Time.deltaTime;
		
		// Apply movement
		transform.Translate(direction * speed * Time.deltaTime, Space.World);
		
		// Apply sine wave movement
		if (sineWaveMovement == true)
		{
			// lifeTime / lifespan runs from 0 to 1, so the phase runs from 0 to sineWavePeriod·π;
			// with the default period of 2, that is one full sine cycle over the life.
			float sineWaveOffset = Mathf.Sin(Mathf.Lerp(0.0f, sineWavePeriod*Mathf.PI, lifeTime / lifespan));
			sineWaveOffset *= sineWaveScale;
			// The offset is along Cross(direction, forward), which is perpendicular to direction;
			// for direction (1,0,0) it is (0,-1,0).
			transform.Translate(Vector3.Cross(direction, Vector3.forward)*sineWaveOffset*Time.deltaTime, Space.World);
		}

		// Apply acceleration
		speed += acceleration * Time.deltaTime;
		
		// Apply rotation
		if (rotationRate > 0)
		{
			// The sign comes from rotationDirection (±1, or 0 for no spin); a rate of zero or less
			// skips rotation.
			transform.Rotate(new Vector3(0, 0, rotationRate*rotationDirection*Time.deltaTime));
		}
		
		// Apply scale
		float scale = Mathf.Lerp(scaleStart, scaleEnd, lifeTime / lifespan);
		// Only x and y are scaled; z stays at 1.
		transform.localScale = new Vector3(scale, scale, 1.0f);
		
		// Apply fade
		if (particleSprite != null)
		{
			Color spriteColor = particleSprite.color;
			// Alpha drops linearly from its current value at fadeRate per second, whatever
			// initialAlpha was.
			spriteColor.a -= fadeRate * Time.deltaTime;
			particleSprite.SetColor(spriteColor);
		}
		if (particleText != null)
		{
			Color textColor = particleText.color;
			textColor.a -= fadeRate * Time.deltaTime;
			particleText.SetColor(textColor);
		}
		
		// Check to see if it's lifetime is up
		if (lifeTime >= lifespan)
		{
			// The manager counts deaths so that it can destroy itself after the last one.
			if (manager != null)
			{
				manager.ParticleDied();
			}
			
			Destroy(gameObject);
		}
	}
	
	public void SetText(string str, Color color)
	{
		if (particleText != null)
		{
			particleText.Text = str;
			
			//Update color but keep alpha the same, so the text still 'fades out'
			color.a = particleText.color.a;
			particleText.SetColor(color);
		}
	}
	
	public void SetTextAnchor(SpriteText.Anchor_Pos anchor)
	{
		if (particleText != null)
		{
			particleText.SetAnchor(anchor);
		}
	}
}
