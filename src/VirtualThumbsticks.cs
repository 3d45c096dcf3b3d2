/*
 * Turns touches into two on-screen sticks. Update assigns a new touch near the left edge to the
 * left stick and one near the right edge to the right stick, centring that stick where the finger
 * landed. It then follows each finger by id until it lifts. LeftThumbstick and RightThumbstick
 * read the offset from the centre as a vector of at most unit length. Start sets default centres,
 * which later touches replace.
 */
using UnityEngine;

public static class VirtualThumbsticks {
	/// <summary>
	/// Full deflection distance on a 640-pixel-high screen; other heights scale it, for example to
	/// 70 pixels at 1280.
	/// </summary>
	private const float maxThumbstickDistance = 35f;
    private static Texture2D thumbstick;
    private static Texture2D thumbstickBG;
    public static Vector2 offset = new Vector2(80,80);
    public static float radius = 50;
	
	public static Touch? leftTouch = null;
	public static Touch? rightTouch = null;

    private static int leftId = -1;
    private static int rightId = -1;

    private static Vector2 leftPosition = new Vector2();
    private static Vector2 rightPosition = new Vector2();

    public static Vector2 LeftThumbstickCenter { get; private set; }
    public static Vector2 RightThumbstickCenter { get; private set; }

    public static bool leftEnabled = false;
    public static bool rightEnabled = false;

    public static Vector2 newTouch = new Vector2();

    public static Vector2 LeftThumbstick {
        get {
            if (!leftTouch.HasValue) {
                return Vector2.zero;
            }

            // Divides by the scaled distance and clamps longer vectors to length one, so a finger
            // 100 pixels to the right on a 640-high screen reads (1, 0).
            Vector2 StickValue = (leftPosition - VirtualThumbsticks.LeftThumbstickCenter) / (maxThumbstickDistance * ((float)Screen.height/640.0f));

            if (StickValue.sqrMagnitude > 1) {
                StickValue = StickValue.normalized;
            }

            return StickValue;
        }
    }

    public static Vector2 RightThumbstick {
        get {
            if (!rightTouch.HasValue) {
                return Vector2.zero;
            }

            Vector2 StickValue = (rightPosition - VirtualThumbsticks.RightThumbstickCenter) /  (maxThumbstickDistance  * ((float)Screen.height/640.0f));

            if (StickValue.sqrMagnitude > 1) {
                StickValue = StickValue.normalized;
            }

            return StickValue;
        }
    }

	public static void Start () {

        LeftThumbstickCenter = new Vector2(0, Screen.currentResolution.height) + Vector2.Scale(offset*((float)Screen.height/640.0f), new Vector2(1, -1));
        
        RightThumbstickCenter = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height) + Vector2.Scale(offset*((float)Screen.height/640.0f), new Vector2(-1, -1));
	}

	public static void Update() {

        // Holds the latest touch that began this frame, with y flipped to count from the top, or
        // (-1, -1) if none began.
        newTouch = new Vector2(-1,-1);
        for (int i = 0; i < Input.touches.Length; ++i) {

            Touch touch = Input.touches[i];

            if ( touch.phase == TouchPhase.Began )
                newTouch = new Vector2(0, Screen.currentResolution.height) + Vector2.Scale(touch.position, new Vector2(1, -1));
                

            if (leftTouch == null && touch.phase == TouchPhase.Began ) {

                // Only the left 30% and the right 40% of the screen start a stick; a touch in
                // between starts neither.
                if( touch.position.x < Screen.width * 0.3f )
                {
                    leftTouch = touch;
                    LeftThumbstickCenter = touch.position;
                    leftId = touch.fingerId;
                }
            }

            if (rightTouch == null && touch.phase == TouchPhase.Began ) {
                if( touch.position.x > Screen.width * 0.6f )
                {
                    rightTouch = touch;
                    RightThumbstickCenter = touch.position;
                    rightId = touch.fingerId;
                }
            }

            // The stored Touch is a struct copy, so it is replaced every frame from the matching
            // finger; ending or cancelling frees the stick.
            if (touch.fingerId == leftId) {
                leftTouch = touch;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                    leftTouch = null;
                }
            }
            if (touch.fingerId == rightId) {
                rightTouch = touch;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                    rightTouch = null;
                }
            }
        }

        if (leftTouch.HasValue) {
            leftPosition = leftTouch.Value.position;
            leftId = leftTouch.Value.fingerId;
        } else {
            // With no touch the position sits on the centre, so the stick reads zero and the id is
            // released for the next touch.
            leftPosition = LeftThumbstickCenter;
            leftId = -1;
        }

        if (rightTouch.HasValue) {
            rightPosition = rightTouch.Value.position;
            rightId = rightTouch.Value.fingerId;
        } else {
            rightPosition = RightThumbstickCenter;
            rightId = -1;
        }


	}
    public static void LoadContent(){

    }
    
    public static void drawStick(Vector2 stickValue, Vector2 basePosition, Color color){

    }
    
	public static void draw() {

	}
}
