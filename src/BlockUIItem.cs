/*
 * Holds one block choice for a UI toggle; SetBlock has the block draw its icon through renderCam,
 * which is switched on only for that call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockUIItem : MonoBehaviour {

    [SerializeField]
    private Camera renderCam;

    public BlockObj CurrentBlock;
    public Toggle Button;

    public void SetBlock(BlockObj blockObj)
    {
        renderCam.gameObject.SetActive(true);
        Button.targetGraphic = blockObj.CreateMenuIcon(renderCam, Button.GetComponentInChildren<RawImage>());
        CurrentBlock = blockObj;
        renderCam.gameObject.SetActive(false);
    }
}
