/*
 * Holds one orientation's layout settings for KxGuiAnchor: the anchor edges, offset and rotation,
 * plus the optional components to resize and the sizes, subtractions and limits used for each.
 */
using System;
using UnityEngine;

[Serializable]
public class KxGuiAnchorData
{
    public enum AnchorHorizontal
    {
        Left = 0,
        Center = 1,
        Right = 2,
        None = 3
    }

    public enum AnchorVertical
    {
        Upper = 0,
        Middle = 1,
        Lower = 2,
        None = 3
    }

    /// <summary>
    /// None on either axis keeps the object's own coordinate there.
    /// </summary>
    public AnchorHorizontal anchorHorizontal = AnchorHorizontal.None;
    public AnchorVertical anchorVertical = AnchorVertical.None;
    
    /// <summary>
    /// Given in pixels, or as a fraction of the screen width or height where the matching
    /// percentage flag is set.
    /// </summary>
    public Vector2 anchorOffset = Vector3.zero;
    public bool anchorOffsetUsePercentageX = false;
    public bool anchorOffsetUsePercentageY = false;

    public float rotationZ = 0;

    // Sliced sprite
    public tk2dSlicedSprite slicedSprite;
    /// <summary>
    /// -1 on an axis means the full screen extent; the Vector3 defaults lose their z when assigned.
    /// </summary>
    public Vector2 slicedSpriteSize = -Vector3.one;
    public Vector2 slicedSpriteSizeSubtract = Vector3.zero;
    public Vector2 slicedSpriteSizePercentage = Vector3.one;

    // Boxcollider 
    public BoxCollider boxCollider;
    /// <summary>
    /// Zero by default, unlike the sprite size, so -1 has to be set to get the screen extent.
    /// </summary>
    public Vector2 boxColliderSize = Vector3.zero;
    public Vector2 boxColliderSizeSubtract = Vector3.zero;
    public Vector2 boxColliderCenterSize = Vector3.zero;
    public Vector2 boxColliderCenterSizeSubtract = Vector3.zero;

    // UI Mask
    public tk2dUIMask uiMask;
    /// <summary>
    /// -1 on an axis keeps the mask's existing size there.
    /// </summary>
    public Vector2 uiMaskSubtractSize = Vector3.zero;

    // UI Scrollbar
    public tk2dUIScrollbar uiScrollbar;
    public float uiScrollbarLengthSubtract = 0;

    // Textmesh
    public tk2dTextMesh textmesh;
    public Vector2 textmeshSizePercentage = Vector2.zero;
    public bool textmeshUseWordwrap = false;
    public float textmeshWordwrapSubtract = 0;
    public float textmeshMaxWordwrap = 0;
    public bool textmeshUseScale = false;
    /// <summary>
    /// -1 or 0 turns text scaling off.
    /// </summary>
    public float textmeshMaxWordSize = 0;

    // UI Scroll Area
    public tk2dUIScrollableArea uiScrollableArea;
    public float uiScrollableAreaVisibleAreaLengthSubtract = 0;
}
