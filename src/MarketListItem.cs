/*
 * Drives one row of the market list. It receives its button's events, highlights itself through
 * Market.SelectItem, reports taps to Market.ClickItem, and turns vertical drags into movement of
 * the market's scroller. Market.Initialize must supply the index and owner before any event
 * arrives. isAvailable, set by Market.Show, gates highlighting and taps but not dragging.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MarketListItem: MonoBehaviour, IButton
{
    public GameObject dot;
    public GameObject[] lines;
    public SpriteText[] texts;

    public ButtonBase button;

    Market market;

    int id;

    protected Color oddColor;
    protected Color evenColor;
    protected Color selColor;

    bool isAvailable;

    /// <summary>
    /// Drag state: OnBegin arms startDragging, the first OnDrag consumes it, and isDragging then
    /// holds until OnEnded.
    /// </summary>
    bool isDragging;
    bool startDragging;
    float inertia;
    float startDrag;
    float startY;
    float lastDelta;

    void Awake()
    {
        if (button != null)
        {
            button.SetMessagesReceiver(this);
        }
    }
    public void Initialize( int id, Market market)
    {
        this.id = id;
        this.market = market;

        oddColor = Color.white;
        evenColor = new Color( 1, 1, 1, 0.2f );
        selColor = Color.red;
    }

    /// <summary>
    /// Runs when the component is reset in the editor. It gathers the child texts, takes the sprite
    /// whose name starts with dot as the dot, and collects every other sprite as a line with its
    /// local y forced to 0.
    /// </summary>
    void Reset()
    {
        texts = GetComponentsInChildren<SpriteText>();

        var sprites = GetComponentsInChildren<Sprite>();
        var miscellaneousLines = new List<GameObject>();
        foreach (var sprite in sprites)
        {
            if (!sprite.name.StartsWith("dot"))
            {
                sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, 0,
                    sprite.transform.localPosition.z);
                miscellaneousLines.Add(sprite.gameObject);
            }
            else
            {
                dot = sprite.gameObject;
                dot.transform.localPosition = new Vector3(dot.transform.localPosition.x, -0.6f, 0.5f);
            }
        }

        // Sorting by name fixes the array order, and with it which sprite is lines[0], the one
        // that Select and UnSelect color.
        miscellaneousLines.Sort(( g1, g2 ) => g1.name.CompareTo( g2.name ));

        lines = miscellaneousLines.ToArray();
    }

    public void SetAvailable(bool state)
    {
        isAvailable = state;
    }

    public void Select()
    {
        lines[0].renderer.material.color = selColor;
    }

    public void UnSelect(int id)
    {
        // Even indices get opaque white and odd ones 20% alpha, on this row's own material.
        lines[0].renderer.material.color = ((id & 1) == 0) ? oddColor : evenColor;
    }

    #region IButton implementation

    public void OnFocusOn(ButtonBase button)
    {
        if (isAvailable)
        {
            market.SelectItem(id, true);
        }
    }

    public void OnFocusOff(ButtonBase button)
    {
        if (isAvailable)
        {
            market.SelectItem(id, false);
        }
    }

    public void OnBegin(ButtonBase button)
    {
        startDragging = true;
    }

    public void OnEnded(ButtonBase button)
    {
        // A release counts as a tap only when no drag has started.
        if ( isAvailable && !isDragging)
        {
            market.ClickItem(id);

        }
        if (isDragging)
        {
            StopDragging();
        }
    }

    public void OnDrag(Vector3 position, ButtonBase button)
    {
        if (startDragging)
        {
            StartDragging(position);
        }
        if (isDragging)
        {
            if (market.scroller.IsActive)
            {
                // Pointer movement since the drag began. Moving down gives a positive distance,
                // which lowers the target scroll value startY - dragDistance.
                float dragDistance = startDrag - position.y;
                // Smooths the change in distance between events. At 60 frames per second the
                // factor is about 0.5, so inertia moves halfway toward the latest delta.
                inertia = Mathf.Lerp(inertia, dragDistance - lastDelta, Time.deltaTime * 30f);
                lastDelta = dragDistance;

                // Eases the scroll value toward where the drag would put it, a quarter of the way
                // per event at 60 frames per second.
                market.scroller.CurrentY = Mathf.Lerp(market.scroller.CurrentY, startY - dragDistance, Time.deltaTime * 15f);
            }
        }
    }

    private void StartDragging(Vector3 position)
    {
        startDrag = position.y;
        // Remembers the scroller value so that later drag distances are applied relative to it.
        startY = market.scroller.CurrentY;

        startDragging = false;
        lastDelta = 0;
        inertia = 0;
        isDragging = true;
        market.scroller.ScrollBegin();
    }

    private void StopDragging()
    {
        isDragging = false;
        startDragging = false;

        market.scroller.TargetCurrentY = market.scroller.CurrentY;
        // Pins the target to where the drag left off and passes the smoothed inertia, scaled by
        // -100, to ScrollEnd.
        market.scroller.ScrollEnd(-inertia * 100f);
    }

    public float MinimumDragLength
    {
        get { return 0.4f; }
    }

    #endregion
}
