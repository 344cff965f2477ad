using UnityEngine;

// Added by the break / don't-break goals to their target groceries: pulses the grocery's body colour
// towards glowColor so the player can spot them.
public class BAG_ObjectGlow : MonoBehaviour
{
	private const float PULSE_DURATION = 0.5f;

	public Color glowColor = Color.white;

	private Renderer glowingObj;
	private Color baseColor;

	public void SetGlowingObj(Renderer pRenderer)
	{
		glowingObj = pRenderer;
		// The base colour is captured once, so the pulse always returns to the colour the material
		// had when the glow was attached.
		baseColor = glowingObj.material.color;
	}

	void Update()
	{
		if (glowingObj != null)
		{
			// PingPong of Time.time / 0.5 goes from 0 to 1 and back over one second, which blends
			// fully to glowColor twice a second.
			glowingObj.material.color = Color.Lerp(baseColor, glowColor, Mathf.PingPong(Time.time / PULSE_DURATION, 1.0f));
		}
	}
}
