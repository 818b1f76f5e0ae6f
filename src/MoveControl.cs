/*
 * Turns pointer presses on a directional pad into one active direction at a time, tinting the
 * matching arrow image. A press picks the direction from the pointer's offset to the pad's centre;
 * while held, Update re-checks the offset each frame and switches direction if the pointer has
 * moved into another sector. Callers poll GetPress for held state and GetClick for a one-shot
 * edge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveControl : BaseBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public enum MoveDirect
    {
        NON,
        RIGHT,
        LEFT,
        UP,
        DOWN
    };

    /// <summary>
    /// Expected order: index 0 right, 1 up, 2 left, 3 down, matching DisplaySprite.
    /// </summary>
    public Image[] directImgs;

    public Color normalColor;
    public Color pressColor;

    private MoveDirect currentDirect;

    /// <summary>
    /// Raised on each new or changed direction and consumed by the first matching GetClick.
    /// </summary>
    private bool isGetClick;

    public override void Start()
    {
        base.Start();
    }

    public bool GetClick(MoveDirect direct)
    {
        // Consumes the click, so a second GetClick in the same press returns false until the
        // direction changes or a new press starts.
        if (currentDirect == direct && isGetClick)
        {
            isGetClick = false;
            return true;
        }
        return false;
    }

    public bool GetPress(MoveDirect direct)
    {
        return currentDirect == direct;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignores extra pointers while one press is active.
        if (currentDirect != MoveDirect.NON)
        {
            return;
        }

        currentDirect = GetDirect();

        isGetClick = true;

        DisplaySprite(currentDirect);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        currentDirect = MoveDirect.NON;
        DisplaySprite(currentDirect);
    }

    void Update()
    {
        // Only runs during a press; dragging into another sector counts as a fresh click.
        if ((currentDirect != MoveDirect.NON) && (currentDirect != GetDirect()))
        {
            currentDirect = GetDirect();

            isGetClick = true;

            DisplaySprite(currentDirect);
        }
    }

    private void DisplaySprite(MoveDirect direct)
    {
        for (int i = 0; i < directImgs.Length; i++)
        {
            Image img = directImgs[i];

            if (direct == MoveDirect.NON)
            {
                img.color = normalColor;
            }
            else if (direct == MoveDirect.RIGHT)
            {
                img.color = i == 0 ? pressColor : normalColor;
            }
            else if (direct == MoveDirect.UP)
            {
                img.color = i == 1 ? pressColor : normalColor;
            }
            else if (direct == MoveDirect.LEFT)
            {
                img.color = i == 2 ? pressColor : normalColor;
            }
            else if (direct == MoveDirect.DOWN)
            {
                img.color = i == 3 ? pressColor : normalColor;
            }
        }
    }

    private MoveDirect GetDirect()
    {
        // The sector is chosen by which axis of the world-space offset is larger in magnitude; for
        // example an offset of (1, 3) falls on the vertical side and returns UP.
        Vector3 delta = GetTouchPos() - transform.position;

        if (delta.x > 0)
        {
            if (delta.y > 0)
            {
                if (delta.x > delta.y)
                {
                    return MoveDirect.LEFT;
                }
                return MoveDirect.UP;
            }
            else
            {
                if (delta.x > -delta.y)
                {
                    return MoveDirect.LEFT;
                }
                return MoveDirect.DOWN;
            }
        }
        else
        {
            if (delta.y > 0)
            {
                if (-delta.x > delta.y)
                {
                    return MoveDirect.RIGHT;
                }
                return MoveDirect.UP;
            }
            else
            {
                if (-delta.x > -delta.y)
                {
                    return MoveDirect.RIGHT;
                }
                return MoveDirect.DOWN;
            }
        }
    }

    /// <summary>
    /// The pointer in world space.
    /// </summary>
    private Vector3 GetTouchPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
