/*
 * Clears the screen to black, then loads the frontend level at once.
 */
using UnityEngine;

public class BAG_StartUp : MonoBehaviour
{
    private void Awake()
    {
        GL.Clear(true, true, Color.black);
        Application.LoadLevel("lvl_frontend");
    }
}
