/*
 * Holds the title and body text fields of one chat message panel.
 */
using UnityEngine;
using TMPro;

public class ChatPanel : MonoBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Text;
}
