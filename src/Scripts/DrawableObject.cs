/*
 * Base behaviour for sprite-drawn objects. It keeps a position in game units and mirrors it into
 * the Unity transform at 100 units per game unit. It derives sprite depth from y and hides the
 * sprite when it is far off screen. InitializeComponents, which Start calls, must run before
 * SetAlpha, SetImage or Update, because they use the sprite it fetches.
 */
using UnityEngine;

public class DrawableObject : MonoBehaviour {
	
	public OTAnimatingSprite animatingSprite;
	public OTSprite sprite;
	
	protected Vector2 position;
	protected float zPosition;
	
	private float transparency = 1;
	
	public bool ignoreVisibilityCheck = false;

	#region Properties
	/// <summary>
	/// Calls SetAlpha only when the value actually changes.
	/// </summary>
	public float Transparency {
		get { return transparency; }
		set { 
			if (value != transparency) {
				transparency = value;
				SetAlpha(transparency);
			}
		}
	}
	
	public void SetAlpha(float alpha) {
		sprite.transparency = alpha;
	}
	
	public float ZPosition {
		get { return zPosition; }
		set { zPosition = value; }
	}
	
	private bool previousPositionSet;
	public bool PreviousPositionSet {
		get { return previousPositionSet; }
		set { previousPositionSet = value; }
	}
	
	private Vector2 previousPosition;
	public Vector2 PreviousPosition {
		get { return previousPosition; }
		set { previousPosition = value; }
	}
	
	/// <summary>
	/// The first assignment after construct saves the old position as PreviousPosition; every
	/// assignment then refreshes the transform and depth.
	/// </summary>
	public virtual Vector2 Position {
		get { return position; }
		set {
			if (!previousPositionSet) {
				previousPositionSet = true;
				PreviousPosition = Position;
			}
			position = value;
			UpdateTransform();
		}
	}
	#endregion
	
	public virtual void Start() {
		InitializeComponents();
	}
	
	public virtual void InitializeComponents() {
		animatingSprite = GetComponent<OTAnimatingSprite>();
		sprite = GetComponent<OTSprite>();
		sprite.InitializeImage();
	}
	
	public void SetImage(string name) {
		sprite.frameIndex = sprite.spriteContainer.GetFrameIndex(name);
	}
	
	public virtual void construct() {
		previousPositionSet = false;
		previousPosition = Vector2.zero;
	}
	
	
	/// <summary>
	/// Records the frame-start position as PreviousPosition. The sprite is then enabled only within
	/// 100 pixels of the screen's left, right and top edges, or within 200 pixels below its bottom.
	/// </summary>
	public virtual void Update() {
		previousPosition = Position;
		if (!ignoreVisibilityCheck) {
			Vector2 screenPoint = Level.Get.levelCamera.WorldToScreenPoint(sprite.transform.position);
			bool isOnScreen = !(screenPoint.x < -100 || screenPoint.x > Screen.width + 100 || screenPoint.y < -200 || screenPoint.y > Screen.height + 100);
			sprite.enabled = isOnScreen;
			sprite.visible = isOnScreen;
		}
	}
	
	/// <summary>
	/// Scales by 100 and truncates x and y toward zero, so 1.237 becomes 123; z is kept unchanged.
	/// </summary>
	public static Vector3 GameToUnity(Vector3 vector) {
		return new Vector3((int) (vector.x * 100), (int) (vector.y * 100), vector.z);
	}
	
	public static Vector2 UnityToGame(Vector3 vector) {
		return new Vector2(vector.x / 100, vector.y / 100);
	}
	
	private void UpdateTransform() {
		transform.position = GameToUnity(position).toVector2();
		if (sprite != null) {
			// Depth grows with y: y = 10 gives -600, and y = 40 gives 300.
			sprite.depth = (int)(position.y * 30 - 900);
		}
	}
}
