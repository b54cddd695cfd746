/*
 * Sets this renderer's main texture offset once on Awake, by 0.1 per XPos and -1/60 per YPos; for
 * example, XPos 3 and YPos 2 give (0.3, -0.033).
 */
using UnityEngine;

public class BlockMatMover : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer renderer;

    [SerializeField]
    private int XPos;
    [SerializeField]
    private int YPos;

    // Use this for initialization
    void Awake()
    {        
        renderer.material.SetTextureOffset("_MainTex", new Vector2(XPos * 0.1f, -YPos * (1f / 60f)));
    }
}
