/*
 * Each node of the 2D GUI tree keeps local values (position, size, scale, rotation, depth, color,
 * flip and alignment) plus a separate modifier for most of them. The GetFinal methods fold those
 * values down the parent chain: scale and color multiply, rotation and depth add, flips cancel in
 * pairs, and position adds alignment offsets inside the parent. Every setter calls SetHasChanged,
 * which flags the element and all its ancestors. PreUpdate then stores the final values in the
 * DrawValue fields, and Draw in the subclasses reads only those stored values. A constructor given
 * a parent adds the element to that parent's children.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
// base for 2D GUI tree structure
public   abstract class D2Element
{
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignmentType
    {
        Top, 
        Center,
        Bottom
    }

    private string name;
    
    private Vector2 size;
    private Vector2 position;
    private Vector2 rotationPivot;
    private float rotation;
    private float rotationModifier;

    private Vector2 positionModifier;

    private float scale = 1;
    private float scaleModifier = 1;

    private float depth;

    private Color color = Color.white;
    private Color colorModifier = Color.white;
    
    private string onSelectAction;
    private string onDeselectAction;

    private HorizontalAlignmentType horizontalAlignment;
    private VerticalAlignmentType verticalAlignment; 

    /// <summary>
    /// Set only in the constructor, so an element stays under the group it was created with.
    /// </summary>
    private D2Group parent;

    // Post-update calculated values (changed only at PreUpdate)
    protected float scaleDrawValue;
    protected Vector2 positionDrawValue; 
    protected float rotationDrawValue;
    protected float depthDrawValue;
    protected Color colorDrawValue;
    protected Vector2 sizeDrawValue;
    protected bool isHiddenDrawValue;
    protected bool isFlippedDrawValue;
    

    private List<KeyValuePair<int, string>> onKeyPressedActions;

    protected D2Animation selectedAnimation;
    protected D2Animation deselectedAnimation;

    
    protected bool isHidden;
   
    /// <summary>
    /// Set by SetHasChanged and cleared by PreUpdate; D2Group.PreUpdate uses it to decide which
    /// children to recompute.
    /// </summary>
    public bool hasChanged;

    public D2Element(D2Group parent)
    {
        // Registering with the parent before storing it means the parent's child list already
        // holds this element when the constructor body ends.
        if (parent != null)
        {
            parent.AddChild(this);
            this.parent = parent;
        }
    }

    public abstract void Draw(Vector2 screenOffset);

    public string Name
    {
        get => name;
        set => name = value;
    }

    public bool IsFlipped { get; set; }

    // Interaction
   

    public string OnSelectAction
    {
        get => onSelectAction;
        set => onSelectAction = value;
    }

    public string OnDeselectAction
    {
        get => onDeselectAction;
        set => onDeselectAction = value;
    }

    public List<KeyValuePair<int, string>> OnKeyPressedActions
    {
        get => onKeyPressedActions;
    }

    public virtual Vector2 Size
    {
        get
        {
            // A zero size means "fill the container": the parent's size, or the screen size from
            // TheGame for a root.
            if (size == Vector2.zero)
            {
                return parent != null ? parent.Size : new Vector2(TheGame.Width, TheGame.Height);
            }

            return size;
        }
        set
        {
            size = value;
            // Resets the pivot to the center on every resize; for example size (100,50) gives
            // pivot (50,25), so a custom pivot must be set after Size.
            rotationPivot = size / 2;
            SetHasChanged();
        }
    }


    public float Scale
    {
        get => scale;
        set
        {
            scale = value;
            SetHasChanged();
        }
    }

    public float ScaleModifier
    {
        get => scaleModifier;
        set
        {
            scaleModifier = value;
            SetHasChanged();
        }
    }

    public Vector2 Position
    {
        get => position;
        set
        {
            position = value;
            SetHasChanged();
        }
    }

    public float Rotation
    {
        get => rotation;
        set
        {
            rotation = value;
            SetHasChanged();
        }
    }

    public float RotationModifier
    {
        get => rotationModifier;
        set
        {
            rotationModifier = value;
            SetHasChanged();
        }
    }

    public float Depth
    {
        get => depth;
        set
        {
            depth = value;
            SetHasChanged();
        }
    }

    public float DepthModifier { get; set; }

    public Vector2 RotationPivot
    {
        get => rotationPivot;
        set
        {
            rotationPivot = value;
            SetHasChanged();
        }
    }

    public Vector2 PositionModifier
    {
        get => positionModifier;
        set
        {
            positionModifier = value;
            SetHasChanged();
        }
    }

    public Color Color
    {
        get => color;
        set
        {
            color = value;
            SetHasChanged();
        }
    }

    public Color ColorModifier
    {
        get => colorModifier;
        set
        {
            colorModifier = value;
            SetHasChanged();
        }
    }

    public HorizontalAlignmentType HorizontalAlignment
    {
        get => horizontalAlignment;
        set
        {
            horizontalAlignment = value;
            SetHasChanged();
        }
    }

    public VerticalAlignmentType VerticalAlignment
    {
        get => verticalAlignment;
        set
        {
            verticalAlignment = value;
            SetHasChanged();
        }
    }

 
    public bool IsHidden
    {
        get => isHidden;
        set
        {
            isHidden = value;
            SetHasChanged();
        }
    }

    public virtual D2Element FindElement(string name)
    {
        // A null name never matches, and a null search name matches no named element.
        if (this.name != null && this.name.Equals(name))
        {
            return this;
        }

        return null;
    }

    public D2Animation SelectedAnimation
    {
        get => selectedAnimation;
        set
        {
            selectedAnimation = value;
            // The animation is bound to this element on assignment, so assigning null throws when
            // Target is set.
            selectedAnimation.Target = this;
        }
    }

    public D2Animation DeselectedAnimation
    {
        get => deselectedAnimation;
        set
        {
            deselectedAnimation = value;
            deselectedAnimation.Target = this;
        }
    }

    public D2Group Parent
    {
        get => parent;
    }

    /// <summary>
    /// Flags every ancestor up to the root, so a PreUpdate pass that starts at the root reaches
    /// this element.
    /// </summary>
    public void SetHasChanged()
    {
        hasChanged = true;
        if (parent != null)
        {
            parent.SetHasChanged();
        }
    }

    public float GetFinalScale()
    {
        float scale = 1f;
        if (parent != null)
        {
            scale = parent.GetFinalScale();
        }

        // Multiplies down the chain; for example parent final scale 2, own scale 1.5 and modifier
        // 1 give 3.
        return scale * this.scale * scaleModifier;
    }

    public float GetFinalRotation()
    {
        float rotation = 0f;
        if (parent != null)
        {
            rotation = parent.GetFinalRotation();
        }

        // Adds down the chain; for example parent 30, own 10 and modifier 5 give 45.
        float finalRotation = rotation + this.rotation + RotationModifier;
        return finalRotation;
    }

    public float GetFinalDepth()
    {
        float depth = 0f;
        if (parent != null)
        {
            depth = parent.GetFinalDepth();
        }

        float finalDepth = depth + Depth + DepthModifier;
        return finalDepth;
    }

    public Color GetFinalColor()
    {
        Color color = Color.white;
        if (parent != null)
        {
            color = parent.GetFinalColor();
        }

        // Color multiplication works per channel, so alpha compounds; for example parent alpha 0.5
        // and own alpha 0.5 give 0.25.
        return color * this.color * colorModifier;
    }

    public bool GetFinalFlip()
    {
        bool flip = false;
        if (parent != null)
        {
            flip = parent.GetFinalFlip();
        }

        // Acts as exclusive-or over the chain: one flipped ancestor flips this element, and two
        // flipped ancestors cancel out.
        return !(flip == IsFlipped);
    }
    
    public Vector2 GetFinalPosition()
    {
        Vector2 position;
        float scale;
        Vector2 parentSize;
        float rotation;
        Vector2 finalRotationPivot;
        bool flip;
        
        if (parent != null)
        {
            position = parent.GetFinalPosition();
            scale = parent.GetFinalScale();
            // The parent's box is measured at its final scale, since alignment offsets are in
            // screen units.
            parentSize = parent.Size * scale;
            rotation = parent.GetFinalRotation();
            finalRotationPivot = parent.RotationPivot;
            flip = parent.GetFinalFlip();
        }
        else
        {
            position = Vector2.zero;
            // A root aligns within the whole screen, starting from the origin with no scale.
            parentSize = new Vector2(TheGame.Width, TheGame.Height);
            scale = 1;
            rotation = 0;
            finalRotationPivot = Vector2.zero;
            flip = false;
        }

        // Includes the parent's scale, so the element's on-screen size is used for alignment.
        float finalScale = Scale * ScaleModifier * scale;
        Vector2 finalPosition = position;
        Vector2 finalFlip = new Vector2(flip != IsFlipped ? -1 : 1, 1);
        if (horizontalAlignment == HorizontalAlignmentType.Center)
        {
            // Centers within the parent; for example parent width 200 and element width 50 at
            // scale 1 add 75.
            finalPosition.x += (parentSize.x - Size.x * finalScale) * 0.5f;
        }

        // Under a flipped parent, Left and Right alignment swap, while Center stays the same.
        if (horizontalAlignment == HorizontalAlignmentType.Right && !flip
            || horizontalAlignment == HorizontalAlignmentType.Left && flip)
        {
            finalPosition.x += (parentSize.x - Size.x * finalScale);
        }

        if (verticalAlignment == VerticalAlignmentType.Center)
        {
            finalPosition.y += (parentSize.y - Size.y * finalScale) * 0.5f;
        }

        if (verticalAlignment == VerticalAlignmentType.Bottom)
        {
            finalPosition.y += (parentSize.y - Size.y * finalScale);
        }       
        // The local offset is scaled by the parent's scale only; for example Position (10,0) under
        // a parent of final scale 2 moves the element 20 units.
        finalPosition += (Position + PositionModifier) * scale;
        
        
        return finalPosition;
    }

    public virtual void PreUpdate()
    {
        // Cleared first so that any setter run later in this frame flags the element again for the
        // next pass.
        hasChanged = false;
        isFlippedDrawValue = GetFinalFlip();
        
        scaleDrawValue = GetFinalScale();

        positionDrawValue = GetFinalPosition();

        Color color = GetFinalColor();

        colorDrawValue = color;
        

        sizeDrawValue = Size;

        isHiddenDrawValue = isHidden;
        // Rotation is mirrored while the element is flipped, so a flipped element turns the other
        // way.
        rotationDrawValue = GetFinalRotation() * (isFlippedDrawValue ? -1 : 1);
        depthDrawValue = GetFinalDepth();
    }

    public virtual void PostUpdate()
    {
    }

    public void AddOnKeyPressedAction(int key, string action)
    {
        // The list is created on first use and accepts duplicate keys, since it stores plain
        // pairs.
        if (OnKeyPressedActions == null)
        {
            onKeyPressedActions = new List<KeyValuePair<int, string>>();
        }
        this.onKeyPressedActions.Add(new KeyValuePair<int, string>(key, action));
    }

    public virtual void OnSelected()
    {
    }

    public virtual void OnDeselected()
    {
    }

    public virtual void AlignToCenter()
    {
        // Sets both fields directly, then raises one change flag instead of one per property.
        horizontalAlignment = HorizontalAlignmentType.Center;
        verticalAlignment = VerticalAlignmentType.Center;
        SetHasChanged();
    }
}
