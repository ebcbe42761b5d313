/*
 * Shows a given string on a TextMeshPro label set in the inspector.
 */
using TMPro;
using UnityEngine;

public class TV : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro text;

    public void SetText(string text)
    {
        this.text.text = text;
    }

}
