/*
 * Base MonoBehaviour that owns a tree of 2D elements under a centred root group sized to the
 * screen, and draws that tree from OnGUI. Each OnGUI pass sets the GUI depth, applies the pending
 * hidden flag, refreshes the tree only if it has changed, and then draws it unless hidden. Update
 * moves elements registered through Bounce until they settle.
 */
using System.Collections.Generic;
using UnityEngine;

public class D2Component : MonoBehaviour
{
    public int Depth;
    
    // Its root inside D2Element tree
    private D2Group root = new D2Group(null);

    // Important non-2D elemets
    private bool isUIComponent;

    // Animations
    private List<D2Animation> animationsToBePlayed = new List<D2Animation>();
    protected List<D2Animation> playedAnimations = new List<D2Animation>();

    // IsHidden
    private bool isHidden;
    private bool willBeHidden;

    // Bouncing
    private class BouncingElement
    {
        public D2Element element;
        public float speed;
    }
    private List<BouncingElement> bouncingElements;

    public D2Component()
    {
        // Scale shrinks content on screens shorter than 640 but never enlarges it; at height 480
        // the scale is 0.75, and Size is the screen divided by 0.75, so the scaled root covers the
        // screen.
        Root.Scale = Mathf.Min(1f, TheGame.Height / 640f);
        Root.Size = new Vector2(TheGame.Width, TheGame.Height) / Root.Scale;
        root.VerticalAlignment = D2Element.VerticalAlignmentType.Center;
        root.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
        Root.Name = "Root";
        
    }

    public D2Group Root
    {
        get => root;
    }

    public virtual void Start()
    {
        
    }

    public bool IsPlayingAnimation
    {
        get => playedAnimations.Count != 0 || animationsToBePlayed.Count != 0;
    }



    

    public void PreUpdate()
    {
        // The hidden state is copied once per OnGUI pass, before drawing.
        isHidden = willBeHidden;
        
        if (root.hasChanged)
        {
            root.PreUpdate();
            
        }
    }

    public void PostUpdate()
    {
        root.PostUpdate();
    }


    public void PlayAnimation(D2Animation animation)
    {
    }

    public virtual void Update()
    {
        if (bouncingElements != null)
        {
            for (int i = 0; i < bouncingElements.Count; i++)
            {
                BouncingElement bouncingElement = bouncingElements[i];
                // Speed gains 700 per second, pulling the element back toward its rest offset of y
                // 0, and the offset moves by speed times frame time.
                bouncingElement.speed += 700 * Time.deltaTime;
                bouncingElement.element.PositionModifier += new Vector2(0, bouncingElement.speed * Time.deltaTime);

                if (bouncingElement.element.PositionModifier.y > 0)
                {
                    // Passing y 0 counts as a landing. Below speed 150 the offset snaps to zero,
                    // the entry is removed, and i steps back so the next entry is not skipped.
                    // Otherwise the speed reverses at 80 percent, so 300 becomes -240.
                    if (bouncingElement.speed < 150)
                    {
                        bouncingElement.element.PositionModifier = new Vector2(0, 0);
                        bouncingElements.RemoveAt(i);
                        --i;
                    }

                    bouncingElement.speed *= -0.8f;
                }
                // Each frame, the children of a bouncing group are flagged as changed.
                if (bouncingElement.element is D2Group)
                {
                    foreach (D2Element child in (bouncingElement.element as D2Group).Children)
                    {
                        child.hasChanged = true;
                    }
                }
            }
        }
        
        
    }
    public virtual void Draw(Vector2 screenOffset)
    {
        if (!isHidden)
        {
            Root.Draw(screenOffset);
        }
    }
    

    protected virtual void OnGUI()
    {
        GUI.depth = Depth;
        PreUpdate();
        Draw(Vector2.zero);
    }

    public void Clear()
    {
        
    }

    public void Bounce(D2Element element)
    {
        if (bouncingElements == null)
        {
            bouncingElements = new List<BouncingElement>();
        }

        int i = 0;
        for (; i < bouncingElements.Count; ++i)
        {
            if (bouncingElements[i].element == element)
            {
                break;
            }
        }

        // An element that is already bouncing is not added again; a new one starts at speed -200,
        // which first moves it away from rest.
        if (i == bouncingElements.Count)
        {
            BouncingElement bouncingElement = new BouncingElement();
            bouncingElement.element = element;
            bouncingElement.speed = -200;
            bouncingElements.Add(bouncingElement);
        }
    }
}
