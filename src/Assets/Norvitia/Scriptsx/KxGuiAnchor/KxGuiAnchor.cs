/*
 * Lays out a tk2d GUI element against the edges of the tk2d camera's screen extents and resizes
 * its attached sprite, collider, mask, scrollbar, text and scroll area to fit, with one settings
 * block for landscape and one for portrait. Start runs Setup at once and again after two
 * end-of-frame waits. Setup fills in the cameras, picks the block for the current orientation, and
 * places the transform before resizing, because the text step reads the placed position.
 * appliedOffset carries the last offset from one call to the next, so an axis without an anchor
 * keeps its own position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class KxGuiAnchor : MonoBehaviour
{
    public Camera CameraGame;
    public tk2dCamera tk2dCamera;
    public KxGuiAnchorData Landscape;
    public KxGuiAnchorData Portrait;
    private KxGuiAnchorData ActiveOrientation;

    private Transform __transform;
    private Vector3 appliedOffset; // the offset added last time, taken off again where an axis keeps its own position
    /// <summary>
    /// Caches transform on first use; if the access throws, the error is swallowed and null is
    /// returned, which UpdateTransform checks for.
    /// </summary>
    private Transform trans
    {
        get
        {
            try { if (__transform == null) { __transform = transform; } } catch { }
            return __transform;
        }
    }

    void Awake()
    {
        // Only components enabled at Awake are added to the global anchor list.
        if (!enabled) { return; }
        Globals.listKxGuiAnchor.Add(this);
    }
    
    void Start()
    {
        Setup();
        StartCoroutine(LateStart());
    }
    
    /// <summary>
    /// Repeats Setup after two end-of-frame waits, so the layout is recomputed from the camera
    /// extents and orientation in effect by then.
    /// </summary>
    private IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Setup();
    }

    public void Setup()
    {
        // Unset camera references fall back to the tk2dCamera singleton.
        if (CameraGame == null) { CameraGame = global::tk2dCamera.Instance.GetComponent<Camera>(); }
        if (tk2dCamera == null) { tk2dCamera = global::tk2dCamera.Instance; }

        // Either block may be null, in which case both update steps return without changing
        // anything.
        ActiveOrientation = Globals.CheckIsLandscape(Screen.orientation) ? Landscape : Portrait;
        UpdateTransform();
        UpdateDimensions();
    }
    
    private void UpdateTransform()
    {
        if (tk2dCamera == null) { return; }
        if (ActiveOrientation == null) { return; }
        if (trans == null) { return; }
        trans.localEulerAngles = new Vector3(0, 0, ActiveOrientation.rotationZ);

        float width = tk2dCamera.ScreenExtents.width;
        float height = tk2dCamera.ScreenExtents.height;

        // The negative height flips the rect, so yMin is the top (+height/2) and yMax the bottom
        // (-height/2); with a 1024x768 extent, left is -512, right 512, top 384, bottom -384, and
        // both middles are 0.
        Rect bounds = new Rect(-width / 2f, +height / 2f, width, -height);

        // Extents of the camera screen
        float screenTop = bounds.yMin;
        float screenBottom = bounds.yMax;
        float screenMiddleVertical = (screenBottom + screenTop) * 0.5f;
        float screenLeft = bounds.xMin;
        float screenRight = bounds.xMax;
        float screenMiddleHorizontal = (screenLeft + screenRight) * 0.5f;

        
        Vector3 origPositionOfSprite = trans.localPosition;
        Vector3 newPosition = Vector3.zero;

        float xPos = 0;
        float yPos = 0;

        switch (ActiveOrientation.anchorHorizontal)
        {
            case KxGuiAnchorData.AnchorHorizontal.Left: xPos = screenLeft; break;
            case KxGuiAnchorData.AnchorHorizontal.Center: xPos = screenMiddleHorizontal; break;
            case KxGuiAnchorData.AnchorHorizontal.Right: xPos = screenRight; break;
            // With no horizontal anchor, the current x is kept minus the offset added last time,
            // so repeated calls don't stack the offset: at x 100 after an offset of 20, the base
            // is 80.
            case KxGuiAnchorData.AnchorHorizontal.None: xPos = origPositionOfSprite.x - appliedOffset.x; break;
        }

        switch (ActiveOrientation.anchorVertical)
        {
            case KxGuiAnchorData.AnchorVertical.Upper: yPos = screenTop; break;
            case KxGuiAnchorData.AnchorVertical.Middle: yPos = screenMiddleVertical; break;
            case KxGuiAnchorData.AnchorVertical.Lower: yPos = screenBottom; break;
            // Same rule as the horizontal None case, applied to y.
            case KxGuiAnchorData.AnchorVertical.None: yPos = origPositionOfSprite.y - appliedOffset.y; break;
        }

        newPosition = new Vector3(xPos, yPos, origPositionOfSprite.z);

        Vector3 offset = Vector3.zero;

        // Adds the data's offset to the anchor point; on a percentage axis the offset is
        // multiplied by the screen size and truncated, so 0.1 of a 1024 width gives 102, and
        // otherwise it is used as given.
        offset = 
        newPosition + new Vector3
        (
            (ActiveOrientation.anchorOffsetUsePercentageX) ? (int)(ActiveOrientation.anchorOffset.x * width) : ActiveOrientation.anchorOffset.x,
            (ActiveOrientation.anchorOffsetUsePercentageY) ? (int)(ActiveOrientation.anchorOffset.y * height) : ActiveOrientation.anchorOffset.y,
            0
        );
        // Keeps only the offset (its z is 0) for the next call's None cases.
        appliedOffset = offset - newPosition;

        if (trans.localPosition != offset)
        {
            trans.localPosition = offset;
        }
    }

    private void UpdateDimensions()
    {
        if (tk2dCamera == null) { return; }
        if (ActiveOrientation == null) { return; }

        if (ActiveOrientation.slicedSprite != null)
        {
            // A -1 component stands for the full screen extent on that axis, then the value is
            // reduced, scaled and truncated: a -1 width on a 1024 screen with subtract 24 and
            // percentage 0.5 gives 500.
            Vector2 dimensions = ActiveOrientation.slicedSpriteSize;

            if (dimensions.x == -1)
            {
                dimensions.x = tk2dCamera.ScreenExtents.width;
            }

            if (dimensions.y == -1)
            {
                dimensions.y = tk2dCamera.ScreenExtents.height;
            }

            dimensions -= ActiveOrientation.slicedSpriteSizeSubtract;

            dimensions.x *= ActiveOrientation.slicedSpriteSizePercentage.x;
            dimensions.y *= ActiveOrientation.slicedSpriteSizePercentage.y;

            dimensions.x = (int)dimensions.x;
            dimensions.y = (int)dimensions.y;

            ActiveOrientation.slicedSprite.dimensions = dimensions;
        }

        if (ActiveOrientation.boxCollider != null)
        {
            Vector3 origSize = ActiveOrientation.boxCollider.size;
            // The collider size comes from the data, where -1 again means the screen extent, and
            // keeps the collider's own z depth.
            Vector3 size = new Vector3(ActiveOrientation.boxColliderSize.x, ActiveOrientation.boxColliderSize.y, origSize.z);

            if (size.x == -1)
            {
               size.x = tk2dCamera.ScreenExtents.width;
            }

            if (size.y == -1)
            {
               size.y = tk2dCamera.ScreenExtents.height;
            }

            size -= new Vector3(ActiveOrientation.boxColliderSizeSubtract.x, ActiveOrientation.boxColliderSizeSubtract.y, 0);

            ActiveOrientation.boxCollider.size = size;

            origSize = ActiveOrientation.boxCollider.center;
            // The center is extent times factor minus factor, then minus the subtract value, with
            // the height made positive; a factor of 0.5 on a 1024 width gives 511.5.
            size = new Vector3
            (
                tk2dCamera.ScreenExtents.width * ActiveOrientation.boxColliderCenterSize.x - ActiveOrientation.boxColliderCenterSize.x,
                Mathf.Abs(tk2dCamera.ScreenExtents.height) * ActiveOrientation.boxColliderCenterSize.y - ActiveOrientation.boxColliderCenterSize.y,
                origSize.z
            );

            size -= new Vector3(ActiveOrientation.boxColliderCenterSizeSubtract.x, ActiveOrientation.boxColliderCenterSizeSubtract.y, 0);

            ActiveOrientation.boxCollider.center = size;
        }

        if (ActiveOrientation.uiMask != null)
        {
            Vector2 size = ActiveOrientation.uiMask.size;
            Vector2 newSize = Vector2.zero;

            // The mask size is the screen size less the subtract value; a subtract component of -1
            // keeps the mask's current size on that axis instead, and Build applies the result.
            newSize = new Vector2(tk2dCamera.ScreenExtents.width, Mathf.Abs(tk2dCamera.ScreenExtents.height)) - ActiveOrientation.uiMaskSubtractSize;

            if (ActiveOrientation.uiMaskSubtractSize.x == -1)
            {
                newSize.x = size.x;
            }

            if (ActiveOrientation.uiMaskSubtractSize.y == -1)
            {
                newSize.y = size.y;
            }

            ActiveOrientation.uiMask.size = newSize;
            ActiveOrientation.uiMask.Build();
        }

        if (ActiveOrientation.uiScrollbar != null)
        {
            float newLengthOfBar = 0;

            // A Y-axis scrollbar spans the screen height and any other axis spans the width, each
            // less the subtract length.
            if (ActiveOrientation.uiScrollbar.scrollAxes == tk2dUIScrollbar.Axes.YAxis)
            {
                newLengthOfBar = Mathf.Abs(tk2dCamera.ScreenExtents.height) - ActiveOrientation.uiScrollbarLengthSubtract;
            }
            else
            {
                newLengthOfBar = Mathf.Abs(tk2dCamera.ScreenExtents.width) - ActiveOrientation.uiScrollbarLengthSubtract;
            }

            ActiveOrientation.uiScrollbar.scrollBarLength = newLengthOfBar;
        }

        if (ActiveOrientation.textmesh != null)
        {
            // The text bounds are measured from the current string before any rescaling below.
            Vector2 size = ActiveOrientation.textmesh.GetEstimatedMeshBoundsForString(ActiveOrientation.textmesh.text).size;
            // Saves the position placed by Setup's earlier UpdateTransform; the second call
            // refreshes the rotation and appliedOffset, and then its position is replaced by the
            // saved one shifted by a fraction of the text size, so a 200-wide text with percentage
            // -0.5 moves 100 left.
            Vector3 newTextPosition = trans.localPosition;
            UpdateTransform();

            newTextPosition.x += (int)(size.x * ActiveOrientation.textmeshSizePercentage.x);
            newTextPosition.y += (int)(size.y * ActiveOrientation.textmeshSizePercentage.y);

            trans.localPosition = newTextPosition;

            if (ActiveOrientation.textmeshUseWordwrap)
            {
                // The wrap width is the screen width less the subtract value, capped at the
                // maximum and truncated; Commit rebuilds the mesh with it.
                float wordwrapWidth = tk2dCamera.ScreenExtents.width - ActiveOrientation.textmeshWordwrapSubtract;

                if (wordwrapWidth > ActiveOrientation.textmeshMaxWordwrap)
                {
                    wordwrapWidth = ActiveOrientation.textmeshMaxWordwrap;
                }

                ActiveOrientation.textmesh.wordWrapWidth = (int)wordwrapWidth;
                ActiveOrientation.textmesh.Commit();
            }

            // A maximum of -1 or 0 turns scaling off; otherwise text wider than the maximum gets a
            // uniform scale of max/width, so 400 wide with a maximum of 300 gives 0.75, and
            // narrower text goes back to scale 1.
            if (ActiveOrientation.textmeshUseScale && ActiveOrientation.textmeshMaxWordSize != -1 && ActiveOrientation.textmeshMaxWordSize != 0)
            {
                if (size.x > ActiveOrientation.textmeshMaxWordSize)
                {
                    float newScale = ActiveOrientation.textmeshMaxWordSize / size.x;
                    trans.localScale = new Vector3(newScale, newScale, newScale);
                }
                else
                {
                    trans.localScale = Vector3.one;
                }
            }
        }

        if (ActiveOrientation.uiScrollableArea != null)
        {
            float lengthVisibleArea = 0;

            // An X-axis area uses the screen width and any other axis the positive height, each
            // less the subtract length.
            if (ActiveOrientation.uiScrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
            {
                 lengthVisibleArea = tk2dCamera.ScreenExtents.width - ActiveOrientation.uiScrollableAreaVisibleAreaLengthSubtract;
            }
            else
            {
                 lengthVisibleArea = Mathf.Abs(tk2dCamera.ScreenExtents.height) - ActiveOrientation.uiScrollableAreaVisibleAreaLengthSubtract;
            }

            ActiveOrientation.uiScrollableArea.VisibleAreaLength = lengthVisibleArea;
        }
    }
}
