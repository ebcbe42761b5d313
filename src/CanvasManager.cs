/*
 * Drives the on-screen UI: an interaction prompt, a timed message and a full-screen black image,
 * each shown or hidden by toggling its game object. Other scripts reach it through the static
 * instance set in Awake.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class CanvasManager : MonoBehaviour
{
    public static CanvasManager inst;

    [SerializeField] TextMeshProUGUI interactText;
    [SerializeField] TextMeshProUGUI messageText;
    [SerializeField] Image blackScreenImage;

    /// <summary>
    /// Seconds left before the message hides; counted down every frame in Update.
    /// </summary>
    float messageDisplayTime;

    void Awake()
    {
        inst = this;
        SetInteraction(false);
        messageText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Once the countdown passes below zero, the message is hidden and the timer is reset to 0.
        if (messageDisplayTime < 0)
        {
            messageText.gameObject.SetActive(false);
            messageDisplayTime = 0;
        }
        else
        {
            messageDisplayTime -= Time.deltaTime;
        }
    }

    public void SetInteraction(bool interacting)
    {
        interactText.gameObject.SetActive(interacting);
    }

    /// <summary>
    /// The text is set after toggling, so it is replaced even when the prompt is being hidden.
    /// </summary>
    public void SetInteraction(bool interacting, string text)
    {
        SetInteraction(interacting);
        interactText.text = text;
    }

    public void DisplayMessage(string message)
    {
        messageText.gameObject.SetActive(true);
        messageText.text = message;
        // Example: a 50-character message gets 50 / 25 * 4 = 8 seconds on screen.
        messageDisplayTime = message.Length / 25.0f * 4; // four seconds for every 25 characters
    }

    public void SetBlackScreen(bool blackScreen)
    {
        blackScreenImage.gameObject.SetActive(blackScreen);
    }
}
