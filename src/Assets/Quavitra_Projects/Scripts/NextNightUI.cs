/*
 * Shows the panel at the start of each night with the night number and the current damage,
 * toughness and speed. SetValues fills in the text. Update waits until the night has run past 4.5
 * seconds, or skips the wait on night one. It then enables the LevelUI component, arms the player
 * and disables itself.
 */
using System.Globalization;
using UnityEngine;

/*
 * Interfaz de inicio de noche.
 */
public class NextNightUI : UIMenuComponent
{
	private D2Text damageText;
	private D2Text toughnessText;
	private D2Text speedText;
	private D2Text nightText;
	private float nightTime;
	
	public override void Start()
	{
		base.Start();

		D2Image levelStart = new D2Image(Root, Level.LoadResource("GUI/LevelStart_Panel") as Texture2D);
		levelStart.AlignToCenter();
		levelStart.Position = new Vector2(0, 0);
		
		nightText = new D2Text(levelStart);
		nightText.SetFont("biggest");
		nightText.AlignToCenter();
		nightText.Position = new Vector2(200, -112);
		nightText.Scale = 0.85f;
		
		damageText = new D2Text(levelStart);
		damageText.SetFont("big");
		damageText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		damageText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		damageText.Position = new Vector2(124, 197);

		toughnessText = new D2Text(levelStart);
		toughnessText.SetFont("big");		
		toughnessText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		toughnessText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		toughnessText.Position = new Vector2(124, 257);

		speedText = new D2Text(levelStart);
		speedText.SetFont("big");
		speedText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		speedText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		speedText.Position = new Vector2(124, 317);
	}

	public override void Update()
	{
		base.Update();

		// nightTime is read from NightMode on every frame, so the wait follows NightMode's clock.
		nightTime = NightMode.Get.nightDurationTime;

		// This branch is taken when the night is the first or when more than 4.5 seconds have
		// passed; after that this component is disabled, so it runs once.
		if (NightMode.Get.CurrentNight == 1 || (nightTime > 4.5f || (nightTime > 4.5f && !TheGame.Get.IsFinal)))
		{
			GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = true;
			Level.Get.Player.IsArmed = true;
			enabled = false;
		}
	}

	public void SetValues()
	{
		nightText.SetText(NightMode.Get.CurrentNight.ToString());
		// Formats with the invariant culture, then swaps the decimal point for a comma: 1.5 is
		// shown as "1,5".
		damageText.SetText(NightMode.Get.currentDamage.ToString(CultureInfo.InvariantCulture).Replace('.', ','));
		toughnessText.SetText(NightMode.Get.currentToughness.ToString(CultureInfo.InvariantCulture).Replace('.', ','));
		speedText.SetText(NightMode.Get.currentSpeed.ToString(CultureInfo.InvariantCulture).Replace('.', ','));
		nightTime = 0.0f;
	}
}
