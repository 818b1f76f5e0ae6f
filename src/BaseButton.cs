using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen button read like a key: GetKeyDown and GetKeyUp hold for the one frame that follows
/// the pointer going down or up, GetKeyPress while it is held.
/// </summary>
public class BaseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private static readonly Color DIM_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

    private int downFrame = -1;
    private int upFrame = -1;
    private bool isPress = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;
        downFrame = Time.frameCount + 1;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        upFrame = Time.frameCount + 1;
    }

    public bool GetKeyDown()
    {
        return downFrame == Time.frameCount;
    }

    public bool GetKeyUp()
    {
        return upFrame == Time.frameCount;
    }

    public bool GetKeyPress()
    {
        return isPress;
    }

    /// <summary>
    /// A disabled button takes no clicks and is drawn dimmed.
    /// </summary>
    public void SetEnable(bool enable)
    {
        GetComponent<Button>().interactable = enable;
        SetColor(enable);
    }

    /// <summary>
    /// Marks the chosen tab of a group: the selected one is drawn in full colour, the others dimmed.
    /// </summary>
    public void SetSelect(bool select)
    {
        SetColor(select);
    }

    private void SetColor(bool bright)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = bright ? Color.white : DIM_COLOR;
        }
    }
}
