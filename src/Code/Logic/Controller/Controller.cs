/*
 * Holds one player's per-frame input in fields behind plain properties. Update resets most of them
 * to neutral values, so a value that is set lasts only until the next Update call. A static part
 * reads the first touch, the left mouse button and Escape into shared fields on each
 * UpdateGestures call. The area queries and BackPressed read those fields, so UpdateGestures must
 * run once per frame before they are asked. Vibration strength is a separate shared value that
 * updateVibration decays toward zero.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    protected float jump = 0f;
    protected Vector2 move = Vector2.zero;
    protected bool launchRope = false;
    protected bool shoot = false;
    protected int changeWeapon = 0;
    protected int changeWeaponDown = 0;
    private int browse = 0;
    protected Vector2 targetVector = Vector2.zero;
    private int stepX = 0;
    private int stepY = 0;


    public bool button1 = false;
    public bool button2 = false;

    public bool button2Down = false;
    public bool button3Down = false;

    public float Jump
    {
        get => jump;
        set => jump = value;
    }


    public Vector2 Move
    {
        get => move;
        set => move = value;
    }

    public bool LaunchRope
    {
        get => launchRope;
        set => launchRope = value;
    }

    public bool Shoot
    {
        get => shoot;
        set => shoot = value;
    }

    public int ChangeWeapon
    {
        get => changeWeapon;
        set => changeWeapon = value;
    }

    public int ChangeWeaponDown
    {
        get => changeWeaponDown;
        set => changeWeaponDown = value;
    }

    public int Browse
    {
        get => browse;
        set => browse = value;
    }

    public Vector2 TargetVector
    {
        get => targetVector;
        set => targetVector = value;
    }

    public int StepX
    {
        get => stepX;
        set => stepX = value;
    }

    public int StepY
    {
        get => stepY;
        set => stepY = value;
    }

    public bool Button1
    {
        get => button1;
        set => button1 = value;
    }

    public bool Button2
    {
        get => button2;
        set => button2 = value;
    }

    public bool Button2Down
    {
        get => button2Down;
        set => button2Down = value;
    }

    /// <summary>
    /// Not read by Update itself; the setter below is what gives it an effect.
    /// </summary>
    private bool locked = false;

    public bool Locked
    {
        get => locked;
        set
        {
            locked = value;
            // Setting Locked to either value runs Update at once, so every input that Update
            // clears is wiped in the same call.
            Update();
        }
    }

    public bool Button3
    {
        get => button3;
        set => button3 = value;
    }

    public bool Button3Down
    {
        get => button3Down;
        set => button3Down = value;
    }

    private bool button3 = false, button4 = false;

    public bool Button4
    {
        get => button4;
        set => button4 = value;
    }

    public static void loadContent()
    {
    }

    /// <summary>
    /// Clears the jump, move, target, shoot, rope, weapon-change, browse and step inputs and
    /// Button1/Button2. Button2Down, Button3, Button3Down and Button4 keep their values.
    /// </summary>
    public virtual void Update()
    {
        Button2 = Button1 = false;
        Jump = 0;
        changeWeapon = 0;
        changeWeaponDown = 0;
        browse = 0;
        Move = targetVector = Vector2.zero;
        Shoot = LaunchRope = false;
        stepX = stepY = 0;
    }

    public static void lockAllControllers()
    {
    }

    private static bool vibrationsEnabled = true;

    public static bool VibrationsEnabled
    {
        get => vibrationsEnabled;
        set => vibrationsEnabled = value;
    }

    private static float vibrations;

    /// <summary>
    /// Decays at 2 units per second of time and clamps at zero; for example 0.5 with time 0.1
    /// becomes 0.3, and 0.1 with time 0.1 would go to -0.1 and is clamped to 0.
    /// </summary>
    public static void updateVibration(float time)
    {
        vibrations -= 2f * time;
        if (vibrations < 0)
        {
            vibrations = 0f;
        }
    }

    public virtual void setVibration(float vibration)
    {
    }

    /// <summary>
    /// (-1,-1) marks "no tap" or "no hold" for the current frame; every area test rejects that
    /// value before checking bounds.
    /// </summary>
    private static Vector2 tapPosition, holdPosition;
    private static float scroll;
    private static bool wasPressingBack, isPressingBack;

    public static void UpdateGestures()
    {
        // Saving last frame's Escape state before reading the new one lets BackPressed detect the
        // single frame the key goes down.
        wasPressingBack = isPressingBack;
        isPressingBack = Input.GetKey(KeyCode.Escape);
        tapPosition = new Vector2(-1, -1);
        holdPosition = new Vector2(-1, -1);
        if (Input.touches.Length > 0)
        {
            // A first touch whose deltaTime is zero is recorded as a tap, and any first touch at
            // all counts as a hold.
            if (Input.touches[0].deltaTime == 0)
            {
                tapPosition = Input.touches[0].position;
            }

            holdPosition = Input.touches[0].position;
        }

        // The mouse checks run after the touch checks, so a mouse press or hold in the same frame
        // replaces the touch positions.
        if (Input.GetMouseButtonDown(0))
        {
            tapPosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0))
        {
            holdPosition = Input.mousePosition;
        }
    }

    public static bool IsHoldingInArea(Vector2 leftTop, Vector2 rightBottom)
    {
        // Bounds are inclusive on all four edges, so a point exactly on an edge counts as inside.
        return holdPosition != new Vector2(-1, -1)
               && holdPosition.x >= leftTop.x
               && holdPosition.y >= leftTop.y
               && holdPosition.x <= rightBottom.x
               && holdPosition.y <= rightBottom.y;
    }

    public static bool TouchReleasedInArea(Vector2 leftTop, Vector2 rightBottom)
    {
        return tapPosition != new Vector2(-1, -1)
               && tapPosition.x >= leftTop.x
               && tapPosition.y >= leftTop.y
               && tapPosition.x <= rightBottom.x
               && tapPosition.y <= rightBottom.y;
    }

    public static bool TouchReleasedInArea2(Vector2 leftTop, Vector2 size)
    {
        // Turns a size into the far corner; for example leftTop (10,20) with size (30,40) tests
        // the box up to (40,60).
        return TouchReleasedInArea(leftTop, leftTop + size);
    }

    public static bool HoldingInArea(Vector2 leftTop, Vector2 rightBottom)
    {
        return holdPosition != new Vector2(-1, -1)
               && holdPosition.x >= leftTop.x
               && holdPosition.y >= leftTop.y
               && holdPosition.x <= rightBottom.x
               && holdPosition.y <= rightBottom.y;
    }

    public static float Scroll()
    {
        return scroll;
    }

    public static bool BackPressed()
    {
        // True only when Escape is down now and was up at the previous UpdateGestures call, so
        // holding the key reports it once.
        return isPressingBack && !wasPressingBack;
    }

    public virtual void UpdateTargetVector()
    {
    }
}
