/*
 * A base for menu screens that turns clicks into named actions: subclasses bind images with
 * AddAction and override ProcessAction, and Update calls ProcessAction for each binding under the
 * pointer on a new click. It also keeps an ordered list of selectable elements with a selected
 * index. Its hooks run an element's select and deselect actions and animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMenuComponent : D2Component {
    /// <summary>
    /// Index into traversionList, or -1 when nothing is selected.
    /// </summary>
    protected int selectedItem = -1;
    protected List<D2Element> traversionList = new List<D2Element>();
    private Controller controller;
    private bool cyclic = true;
    protected TraversionAxis traversionAxis = TraversionAxis.Vertical;
    private bool quickScroll = false;
    private float quickScrollInitTime = 0.4f;
    private float quickScrollCooldownTime = 0.1f;
    private float quickScrollHoldingTime = 0.0f;
    /// <summary>
    /// When set, Update turns control back on once no animations are playing, then clears the flag.
    /// </summary>
    private bool enableControlWhenAnimationsFinished = false;
    private bool controlEnabled = true;

    protected List<Action> actionsBinding = new List<Action>();
    public List<string> lastFrameActions = new List<string>();
    public List<string> thisFrameActions = new List<string>();

    public bool EnableControlWhenAnimationsFinished {
        get { return enableControlWhenAnimationsFinished; }
        set { enableControlWhenAnimationsFinished = value; }
    }

    public bool ControlEnabled {
        get { return controlEnabled; }
        set { controlEnabled = value; }
    }

    public Controller Controller {
        set { controller = value; }
        get { return controller; }
    }

    public bool IsCyclic {
        get { return cyclic; }
        set { cyclic = value; }
    }

    public bool IsQuickScrollEnabled {
        get { return quickScroll; }
        set { quickScroll = value; }
    }

    public static void LoadContent() {
    }

    public override void Update() {
        base.Update();

        if (EnableControlWhenAnimationsFinished && playedAnimations.Count == 0) {
            EnableControlWhenAnimationsFinished = false;
            ControlEnabled = true;
        }

        if (controlEnabled) {
            Vector2 pos = UIMousePosition();

            thisFrameActions.Clear();

            // Each binding whose image is within its radius fires, in binding order, so one click
            // can trigger several actions; an action fired in the previous frame is skipped.
            if (InputUpdate.IsNewClick) {
                foreach (Action a in actionsBinding) {
                    if (a.image.IsWithinRadius(pos, a.radius)) {
                        if (!lastFrameActions.Contains(a.action))
                            ProcessAction(a.action);

                        thisFrameActions.Add(a.action);
                    }
                }
            }

            // lastFrameActions is replaced every frame, so the skip only applies across
            // consecutive frames.
            lastFrameActions.Clear();
            foreach (string s in thisFrameActions)
                lastFrameActions.Add(s);
        }
    }

    public static Vector2 UIMousePosition() {
        Vector2 pos = Input.mousePosition;
        // Input.mousePosition counts y from the bottom; this makes y count from the top.
        pos.y = Screen.height - pos.y;
        return pos;
    }

    public enum MenuGameActionID {
        /// <summary>
        /// Later members continue consecutively from this value.
        /// </summary>
        MoveX = 113730,
        MoveY,
        Accept,
        Back,
        Buy
    }

    protected virtual void OnElementSelected(D2Element element, bool playSelectionSound) {
        element.OnSelected();

        if (element.OnSelectAction != null) {
            ProcessAction(element.OnSelectAction);
        }

        if (element.SelectedAnimation != null) {
            PlayAnimation(element.SelectedAnimation);

            // The opposite animation is finished at once so the two don't run together.
            if (element.DeselectedAnimation != null) {
                element.DeselectedAnimation.FinishNow();
            }
        }
    }
    protected virtual void OnElementDeselected(D2Element element) {
        element.OnDeselected();

        if (element.OnDeselectAction != null) {
            ProcessAction(element.OnDeselectAction);
        }

        if (element.DeselectedAnimation != null) {
            PlayAnimation(element.DeselectedAnimation);

            if (element.SelectedAnimation != null) {
                element.SelectedAnimation.FinishNow();
            }
        }
    }

    public enum TraversionAxis {
        Vertical,
        Horizontal
    }

    public void AddToTraversionList(D2Element element) {
        traversionList.Add(element);
    }

    public void RemoveFromTraversionList(D2Element element) {
        if (selectedItem != -1) {
            // Keeps selectedItem on the same element: with [A, B, C] and C selected at 2, removing
            // A shifts it to 1, and removing the selected element clears it.
            if (element == traversionList[selectedItem]) {
                selectedItem = -1;
            } else if (selectedItem > traversionList.IndexOf(element)) {
                selectedItem -= 1;
            }
        }

        traversionList.Remove(element);
    }

    protected virtual void ProcessAction(string action) { }

    public virtual void ResetSelectionToDefault() {
        this.selectedItem = -1;
    }

    public void AddAction(D2Image image, float radius, string action) {
        actionsBinding.Add(new Action(image, radius, action));
    }

    public class Action {
        public Action(D2Image image, float radius, string action) {
            this.image = image;
            this.radius = radius;
            this.action = action;
        }

        public string action;
        public D2Image image;
        public float radius;
    }
}
