/*
 * Shows happiness for one AI controller as a fill amount and a single active face picked from an
 * ordered array. When goAboveCharacter is set, each update also moves the meter two units above
 * that controller, turns it to face along the camera's flattened forward, and drops the controller
 * reference after every OnUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIHappiness : MonoBehaviour
{
    [SerializeField]
    private Image fillBar;
    [SerializeField]
    private GameObject[] emojiFaces;
    [SerializeField]
    private bool goAboveCharacter = true;
    [SerializeField]
    private Transform playerTran;
    [SerializeField]
    private GameObject happinessMeter;

    private float emojiTiers;
    private AVAIController aiController;

    void Start()
    {
    }

    public void SetPony(AVAIController aiController)
    {
        this.aiController = aiController;
    }

    public void SetHappiness(float happiness)
    {
        fillBar.fillAmount = happiness;

        for (int i = 0; i < emojiFaces.Length; i++)
        {
            emojiFaces[i].SetActive(false);
        }
        // Face index example: with five faces and happiness 0.5, (0.5 + 0.1) * 4 = 2.4 truncates
        // to 2; happiness 0 gives 0.4, which is index 0.
        emojiFaces[(int)((happiness + 0.1f) * (emojiFaces.Length - 1))].SetActive(true);

        if (goAboveCharacter)
        {
            //Position the UI above the character
            transform.position = aiController.transform.position + (Vector3.up * 2);

            Vector3 direction = Camera.main.transform.forward;
            // Zeroing y keeps the meter upright, so it turns only around the vertical axis.
            direction.y = 0;

            //Billboard it to the forward direction
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    public void OnUpdate(float deltaTime)
    {
        if (goAboveCharacter)
        {
            if (aiController != null)
            {
                happinessMeter.SetActive(true);
                SetHappiness(aiController.creature.Happiness);
            }
            else
            {
                happinessMeter.SetActive(false);
            }        
    
            // Unless SetPony is called again before the next OnUpdate, the meter is hidden on that
            // update.
            aiController = null;
        }
        else
        {
            if (aiController != null)
            {
                SetHappiness(aiController.creature.Happiness);
            }
        }
    }
}
