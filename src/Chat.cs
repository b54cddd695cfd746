/*
 * Runs a chat screen with the current target creature. ChatReceived posts the typed line as a user
 * panel, raises the target's happiness, and starts two coroutines: one picks a reply by keyword,
 * waits a second and posts it as a creature panel; the other scrolls the list once the frame ends.
 * ToggleChat shows or hides the chat screen and sets the controls, inventory and interaction
 * panels, the target's render camera and its Chatting flag to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using TMPro;

public class Chat : MonoBehaviour
{
    [SerializeField]
    private GameObject PlayerChatPanelPrefab;
    [SerializeField]
    private GameObject PonyChatPanelPrefab;
    [SerializeField]
    private Transform chatHolder;
    [SerializeField]
    private Scroller scroll;
    [SerializeField]
    private GameObject chatScreen;

    [SerializeField]
    private GameObject ControlsUI;
    [SerializeField]
    private GameObject PonyInteract;
    [SerializeField]
    private GameObject Inventory;

    /// <summary>
    /// Assigned from outside; when it is null, chat still works, but no happiness is raised and no
    /// render camera or name is updated.
    /// </summary>
    [HideInInspector]
    public AVAIController TargetPony;

    [SerializeField]
    public TextMeshProUGUI PonyName;

    [SerializeField]
    private TMP_InputField inputField;

    public void ChatReceived(string text)
    {
        // The field is cleared before the empty check, so even an empty submit resets the input.
        inputField.text = string.Empty;

        Debug.Log("RECEIVED " + text);

        if (text == string.Empty)
        {
            return;
        }

        GameObject chatPanel = Instantiate(PlayerChatPanelPrefab, chatHolder, false);
        ChatPanel chatText = chatPanel.GetComponentInChildren<ChatPanel>();
        chatText.Title.text = "USER";
        chatText.Text.text = text;
        chatPanel.transform.parent = chatHolder;

        StartCoroutine(PonyReply(text));
        StartCoroutine(Scroll());

        if(TargetPony != null)
        {
            // Each message adds 0.05, capped at 1: a happiness of 0.98 becomes 1, not 1.03.
            TargetPony.creature.Happiness = Mathf.Min(TargetPony.creature.Happiness + 0.05f, 1f);
        }
    }

    IEnumerator Scroll()
    {
        // Waiting for the end of the frame lets the newly added panel become part of the list
        // before Scroll runs.
        yield return new WaitForEndOfFrame();
        scroll.Scroll();
    }

    IEnumerator PonyReply(string text)
    {
        // This default reply is kept when no keyword branch below matches and the text has no
        // question mark.
        string ponyReply = PonyReplies.RandomReplies[UnityEngine.Random.Range(0, PonyReplies.RandomReplies.Length)];

        // Lowercasing makes every keyword test case-insensitive; each test is a substring check,
        // so a keyword also matches inside a longer word.
        text = text.ToLower();

        // Branches are tested in order and the first match wins: "i love my friend" gets the
        // "love" reply and never reaches the "friend" branch.
        if (text.Contains("wubba"))
        {
            ponyReply = "I too am in great pain";
        }
        else if (text.Contains("cut my life into pieces"))
        {
            ponyReply = "Realises it's their last resort";
        }
        else if (text.Contains("sex") || text.Contains("fuk"))
        {
            ponyReply = "Thinks you should be ashamed of yourself";
        }
        else if (text.Contains("my lovely dragon"))
        {
            ponyReply = "Continues running through the fields with their warlocks blowing in the wind";
        }
        else if (text.Contains("love"))
        {
            ponyReply = "Loves you platonically";
        }
        else if (text.Contains("taro"))
        {
            ponyReply = "Thinks about how awesome Taro is";
        }
        else if (text.Contains("bertram"))
        {
            ponyReply = "Looks at you as if you were elderley";
        }
        else if (text.Contains("ponycraft") && text.Contains("?"))
        {
            ponyReply = "It's good. Could be 20% cooler";
        }
        else if (text.Contains("friendship") && text.Contains("?"))
        {
            ponyReply = "It is magic";
        }
        else if (text.Contains("hello") || text.Contains("hi "))
        {
            ponyReply = "Roars in greeting";
        }
        else if (text.Contains("race") || text.Contains("run") || text.Contains("gallop"))
        {
            ponyReply = "Roars in excitement!";
        }
        else if (text.Contains("pat") || text.Contains("pet") || text.Contains("stroke"))
        {
            ponyReply = "Snorts re-assuringly";
        }
        else if (text.Contains("shit") || text.Contains("fuck") || text.Contains("cunt") || text.Contains("bastard") || text.Contains("twat"))
        {
            ponyReply = "Backs away disapprovingly";
        }
        else if (text.Contains("hit") || text.Contains("punch") || text.Contains("kick") || text.Contains("slap"))
        {
            ponyReply = "They back away. Why are you being so mean?";
        }
        else if (text.Contains("discord"))
        {
            ponyReply = "Looks around nervously";
        }
        else if (text.Contains("nay") || text.Contains("no ") || text.Contains("never"))
        {
            ponyReply = "Looks dissapointed with your response";
        }
        else if (text.Contains("how are you?"))
        {
            ponyReply = "Blasts fire in joy!";
        }
        else if (text.Contains("joke"))
        {
            ponyReply = "Appears to be dragon their feet again";
        }
        else if (text.Contains("friend"))
        {
            ponyReply = "Licks you on your cheek!";
        }
        else if (text.Contains("hate") || text.Contains("dislike"))
        {
            ponyReply = "Steps away nervously...";
        }
        else if (text.Contains("sad") || text.Contains("worried") || text.Contains("concerned"))
        {
            ponyReply = "Warms your hand re-assuringly";
        }
        else if (text.Contains("sugar") || text.Contains("food") || text.Contains("hay") || text.Contains("carrot"))
        {
            ponyReply = "Gets excited for food!";
        }
        else if (text.Contains("dressage"))
        {
            ponyReply = "Breaks out into an elaborate dance routine";
        }
        else if (text.Contains("adventure") || text.Contains("walk") || text.Contains("explore"))
        {
            ponyReply = "Cant wait to explore!";
        }
        else if (text.Contains("sleep") || text.Contains("tired") || text.Contains("bored"))
        {
            ponyReply = "Slowly lowers its head to the ground";
        }
        else if (text.Contains("build") || text.Contains("building") || text.Contains("builder") || text.Contains("craft"))
        {
            ponyReply = "Sprints around excitedly at the thought of building things";
        }
        else if (text.Contains("?"))
        {
            int selected = Random.Range(0, 100);

            if (selected < 70)
            {
                ponyReply = PonyReplies.PositiveReplies[Random.Range(0, PonyReplies.PositiveReplies.Length)];
            }
            else
            {
                ponyReply = PonyReplies.NegativeReplies[Random.Range(0, PonyReplies.NegativeReplies.Length)];
            }
        }

        // The reply is chosen at once but posted one second later.
        yield return new WaitForSeconds(1);

        GameObject chat = Instantiate(PonyChatPanelPrefab, chatHolder, false);
        ChatPanel chatPan = chat.GetComponentInChildren<ChatPanel>();
        // The name shown on the chat screen, which stays set even if the target is gone by now.
        chatPan.Title.text = PonyName.text;
        chatPan.Text.text = ponyReply;
        chat.transform.parent = chatHolder;        

        yield return new WaitForEndOfFrame();
        scroll.Scroll();
    }

    /// <summary>
    /// The target block reads chatScreen.activeSelf before the screen flips, so there !activeSelf
    /// is the state the screen is about to take: opening chat turns on the render camera and sets
    /// Chatting to true, and closing turns both off.
    /// </summary>
    public void ToggleChat()
    {
        if(TargetPony != null)
        {
            TargetPony.RenderTextureCamera.SetActive(!chatScreen.activeSelf);
            PonyName.text = TargetPony.creature.CreatureName.ToUpper();
            TargetPony.Chatting = !chatScreen.activeSelf;
        }

        // After this flip, the controls, inventory and interaction panels take the opposite of the
        // chat screen's new state, so opening chat hides them.
        chatScreen.SetActive(!chatScreen.activeSelf);
        ControlsUI.SetActive(!chatScreen.activeSelf);

        Inventory.SetActive(!chatScreen.activeSelf);
        PonyInteract.SetActive(!chatScreen.activeSelf);
    }
}
