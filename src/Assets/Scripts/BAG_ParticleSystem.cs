/*
 * Creates particleCount particle objects from random prefabs in Awake, parents them to itself and
 * links them back as manager. Start then sets each particle's settings, using an indexed array
 * entry when one exists and a random value within a min/max range otherwise. Particles with a
 * spawn delay are disabled, and a coroutine re-enables them and detaches them from the system.
 * Each particle reports its death through ParticleDied, and the system destroys itself once the
 * count reaches particleCount.
 */
using UnityEngine;
using System.Collections;

public class BAG_ParticleSystem : MonoBehaviour {
	public GameObject[]		particlePrefabs;
	public int				particleCount;
	public Vector3[] 		particleDirections;
	public Vector3[] 		particleSpawnOffsets;
	public float[] 			particleSpawnDelays;
	public float			systemStartDelay;
	public float			spawnDelayMin;
	public float			spawnDelayMax;
	public float			lifespanMin;
	public float			lifespanMax;
	public float			speedMin;
	public float			speedMax;
	public float			acceleration;
	public RotationMode		rotationMode;
	public float			rotationRateMin;
	public float			rotationRateMax;
	public float			scaleStartMin;
	public float			scaleStartMax;
	public float			scaleEndMin;
	public float			scaleEndMax;
	public float			fadeRateMin;
	public float			fadeRateMax;
	public float			initialAlpha = 1.0f;
	public bool				sineWaveMovement;
	public float			sineWavePeriod = 2.0f;
	public float			sineWaveScale = 1.0f;
	
	private BAG_Particle[] 	particles;
	/// <summary>
	/// Incremented by ParticleDied; compared against particleCount.
	/// </summary>
	private int				destroyedParticles;
	
	void Awake()
	{
		// Set my layer
		gameObject.layer = LayerMask.NameToLayer("HUD");
		
		particles = new BAG_Particle[particleCount];
		for (int p = 0; p < particleCount; ++p)
		{
			// Instantiate particle prefab
			GameObject prefab = particlePrefabs[UnityEngine.Random.Range(0, particlePrefabs.Length)];
			
			Vector3 spawnOffset = Vector3.zero;
			// The offsets array may be shorter than particleCount; particles without an entry
			// spawn at the system's position.
			if (p < particleSpawnOffsets.Length)
			{
				spawnOffset = particleSpawnOffsets[p];
			}
			
			GameObject particle = Instantiate(prefab, transform.position + spawnOffset, transform.rotation) as GameObject;
			particle.layer = LayerMask.NameToLayer("HUD");

			// Add Particle scripts to objects
			particles[p] = particle.GetComponent<BAG_Particle>();
			
			// Make the system the parent
			particles[p].transform.parent = transform;
			particles[p].manager = this;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Apply particle settings on start, that way all the random ranges stay random
		for (int p = 0; p < particleCount; ++p)
		{
			// Calculate delay before spawning
			if (p < particleSpawnDelays.Length)
			{
				// An explicit delay always disables the particle, even when it is zero, until the
				// coroutine resumes.
				particles[p].enabled = false;
				StartCoroutine(ParticleSpawnDelay(particleSpawnDelays[p] + systemStartDelay, particles[p]));
			}
			else
			{				
				float spawnDelay = UnityEngine.Random.Range(spawnDelayMin, spawnDelayMax) + systemStartDelay;
				// A random delay disables the particle only when it is positive; with min and max
				// at 0 and no start delay, the particle starts at once and stays parented.
				if (spawnDelay > 0.0f)
				{
					particles[p].enabled = false;
					StartCoroutine(ParticleSpawnDelay(spawnDelay, particles[p]));
				}
			}
			
			// Set direction
			if (p < particleDirections.Length)
			{
				particles[p].direction = particleDirections[p];
			}
			else
			{
				particles[p].direction = UnityEngine.Random.onUnitSphere;
			}
			// Normalized so that speed is in world units per second whatever length the array
			// entry has.
			particles[p].direction.Normalize();
			
			// Set speed
			particles[p].speed = UnityEngine.Random.Range(speedMin, speedMax);
			
			// Set acceleration
			particles[p].acceleration = acceleration;
			
			// Set alpha and fade rate
			particles[p].initialAlpha = initialAlpha;
			particles[p].fadeRate = UnityEngine.Random.Range(fadeRateMin, fadeRateMax);
			
			// Set rotation
			particles[p].rotationRate = UnityEngine.Random.Range(rotationRateMin, rotationRateMax);
			// NONE sets direction 0, so there is no spin even with a positive rate.
			switch (rotationMode)
			{
				case RotationMode.CLOCKWISE:
					particles[p].rotationDirection = -1;
					break;
				case RotationMode.COUNTERCLOCKWISE:
					particles[p].rotationDirection = 1;
					break;
				case RotationMode.RANDOM:
					// The parity of 0–99 gives an even 50/50 choice between the two directions.
					int coinFlip = UnityEngine.Random.Range(0, 100);
					if (coinFlip % 2 == 0)
					{
						particles[p].rotationDirection = 1;
					}
					else
					{
						particles[p].rotationDirection = -1;
					}
					break;
				case RotationMode.NONE:
					particles[p].rotationDirection = 0;
					break;
			}
			
			// Set Scale
			particles[p].scaleStart = UnityEngine.Random.Range(scaleStartMin, scaleStartMax);
			// Applies the start scale now, so the particle has it before its first Update.
			particles[p].transform.localScale = Vector3.one * particles[p].scaleStart;
			particles[p].scaleEnd = UnityEngine.Random.Range(scaleEndMin, scaleEndMax);
			
			// Set lifespan
			particles[p].lifespan = UnityEngine.Random.Range(lifespanMin, lifespanMax);
			
			// Set sine wave options
			particles[p].sineWaveMovement = sineWaveMovement;
			particles[p].sineWavePeriod = sineWavePeriod;
			particles[p].sineWaveScale = sineWaveScale;
		}
	}
	
	/// <summary>
	/// Called by each particle as it is destroyed; when the count reaches particleCount, the system
	/// object is removed too.
	/// </summary>
	public void ParticleDied()
	{
		destroyedParticles++;
		
		if (destroyedParticles >= particleCount)
		{
			Destroy(gameObject);
		}
	}
	
	IEnumerator ParticleSpawnDelay(float delay, BAG_Particle particle)
	{
		yield return new WaitForSeconds(delay);

		particle.enabled = true;
		// Once the delay ends, the particle is detached and moves in world space on its own.
		// Particles that were never delayed stay children of the system.
		particle.transform.parent = null;
	}
	
	public void SetText(string[] textStrings, Color color)
	{
		for (int p = particles.Length - 1; p >= 0; --p)
		{
			// Strings are matched to particles by index; particles beyond the array keep their
			// text.
			if (p < textStrings.Length)
			{
                particles[p].SetText( textStrings[p], color );
			}
		}
	}
	
	public void SetTextAnchor(SpriteText.Anchor_Pos anchor)
	{
		for (int p = particles.Length - 1; p >= 0; --p)
		{
			particles[p].SetTextAnchor(anchor);
		}
	}
}
