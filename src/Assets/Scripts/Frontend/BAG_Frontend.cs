/*
 * Runs the two frontend door sprites. It shades them grey, gives them a door texture from the
 * frontend bundle, and slides them open or shut through their MoveAnim components. When the scene
 * loads outside the loading and main-menu states, the doors start already pushed ten units apart.
 */
using UnityEngine;

public class BAG_Frontend : MonoBehaviour
{
    public SpriteRoot leftDoorSprite;
    public SpriteRoot rightDoorSprite;
    public UIPanelManager panelManager;

    private Texture2D doorTexture;

    private MoveAnim leftDoorMover;
    private MoveAnim rightDoorMover;

    private void Awake()
    {
        if (Managers.Game.gameState != GameState.LOADING &&
                Managers.Game.gameState != GameState.MAIN_MENU)
        {
            leftDoorSprite.transform.Translate(Vector3.left * 10, Space.World);
            rightDoorSprite.transform.Translate(Vector3.right * 10, Space.World);
        }

        leftDoorMover = leftDoorSprite.GetComponent<MoveAnim>();
        rightDoorMover = rightDoorSprite.GetComponent<MoveAnim>();

        // The bundle is loaded here so that Start can pull the door texture out of it.
        ResourceManager.frontendBundle.Load();
    }

    private void Start()
    {
        leftDoorSprite.renderer.material.SetColor("_Color", new Color32(128, 128, 128, 255));
        rightDoorSprite.renderer.material.SetColor("_Color", new Color32(128, 128, 128, 255));
        doorTexture = (Texture2D)ResourceManager.frontendBundle.RetrieveAsset("ui_frontend_door");
        leftDoorSprite.SetTexture(doorTexture);
        rightDoorSprite.SetTexture(doorTexture);
    }

    private void OnDisable()
    {
        doorTexture = null;
    }

    public void OpenDoors(float duration)
    {
        // The open targets match the ten-unit offset that Awake applies, and CloseDoors brings
        // both doors back to zero.
        leftDoorMover.MoveTo(Vector3.left * 10, duration);
        rightDoorMover.MoveTo(Vector3.right * 10, duration);
    }

    public void CloseDoors(float duration)
    {
        leftDoorMover.MoveTo(Vector3.zero, duration);
        rightDoorMover.MoveTo(Vector3.zero, duration);
    }
}
