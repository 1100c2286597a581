using UnityEngine;

/// <summary>
/// Debug aid. It checks every frame and logs as an error each time the label text differs from the
/// last text seen.
/// </summary>
public class ChangedText : MonoBehaviour
{

    private UILabel label;
    private string currentText = string.Empty;

    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();

        currentText = label.text;
    }
	
    // Update is called once per frame
    void Update()
    {

        if (currentText != label.text)
        {
            currentText = label.text;

            Debug.LogError("changed text: " + currentText);

        }

    }
}
