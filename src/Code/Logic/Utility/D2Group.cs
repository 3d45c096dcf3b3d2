/*
 * Gives a tree node a list of children and passes each per-frame pass down to them. PreUpdate
 * recomputes only children that are flagged as changed, or all of them when this group's own draw
 * values moved. PostUpdate and Draw visit every child in list order, and Draw skips the whole
 * subtree when the group is hidden. FindElement and RemoveChild search the subtree depth first.
 */
using System.Collections.Generic;
using UnityEngine;

public  class D2Group : D2Element
{
    private List<D2Element> children = new List<D2Element>();

    public D2Group(D2Group parent) : base(parent)
    {
    }

    public List<D2Element> Children => children;

    public void AddChild(D2Element child)
    {
        children.Add(child);
    }

    public void RemoveChild(D2Element removedItem)
    {
        for (int i = 0; i < children.Count; ++i)
        {
            D2Element child = children[i];
            if (child == removedItem)
            {
                // Stepping i back after a removal keeps the next child from being skipped, so
                // every occurrence is removed at any depth.
                children.RemoveAt(i--);
            }
            else if (child is D2Group)
            {
                (child as D2Group).RemoveChild(removedItem);
            }
        }
    }

    public override void PreUpdate()
    {
        // The draw values from before this pass are saved so they can be compared after the base
        // class recomputes them.
        var drawValues = (positionDrawValue, scaleDrawValue, sizeDrawValue, rotationDrawValue, depthDrawValue, colorDrawValue, isFlippedDrawValue);
        base.PreUpdate();
        // children are placed and tinted from these values: when they change, every child follows
        bool drawValuesChanged = !drawValues.Equals((positionDrawValue, scaleDrawValue, sizeDrawValue, rotationDrawValue, depthDrawValue, colorDrawValue, isFlippedDrawValue));
        foreach (D2Element element in children)
        {
            if (element.hasChanged || drawValuesChanged)
            {
                element.PreUpdate();
            }
        }
    }

    public override void PostUpdate()
    {
        base.PostUpdate();
        foreach (D2Element element in children)
        {
            element.PostUpdate();
        }
    }

    public override void Draw(Vector2 screenOffset)
    {
        if (isHiddenDrawValue)
        {
            return;
        }

        // Children are drawn in list order, so later children are drawn over earlier ones.
        foreach (D2Element element in children)
        {
            element.Draw(screenOffset);
        }
    }

    public override D2Element FindElement(string name)
    {
        foreach (D2Element element in children)
        {
            // Depth first, children before the group itself; the first match in list order wins.
            D2Element foundElement = element.FindElement(name);
            if (foundElement != null)
            {
                return foundElement;
            }
        }

        return base.FindElement(name);
    }

    public void SetFirst(D2Element element)
    {
        // An element that is not a direct child gives -1 here, and RemoveAt then throws.
        int i = children.IndexOf(element);
        children.RemoveAt(i);
        // Moving the element to index 0 makes it drawn first, under its siblings.
        children.Insert(0, element);
    }
}
