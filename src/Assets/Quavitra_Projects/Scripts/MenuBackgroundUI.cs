/*
 * Builds the shared menu backdrop: a centered background plus a logo, which is the pause graphic
 * placed near center inside a level and the main menu logo placed higher elsewhere. Each update
 * adds elapsed time and drives the menu music.
 */
using UnityEngine;

/*
 * Fondo común a todos los menús.
 */
public class MenuBackgroundUI : UIMenuComponent
{
	public float time;
	private D2Image logo;
	
	public override void Start()
	{
		base.Start();
		enabled = !TheGame.isLevel;;

		D2Image background = new D2Image(Root, Level.LoadResource("GUI/MainMenu_Front") as Texture2D);
		background.AlignToCenter();
		background.Position = new Vector2(0, 0);

		int logoX;
		int logoY;
		
		if (TheGame.isLevel)
		{
			logoX = 0;
			logoY = -12;
		}
		else
		{
			logoX = 0;
			logoY = -120;
		}
		
		logo = new D2Image(Root, Level.LoadResource(TheGame.isLevel ? "GUI/Game_Paused" : "GUI/MainMenu_Logo") as Texture2D);
		logo.AlignToCenter();
		logo.Position = new Vector2(logoX, logoY);
		
		Depth = 10;
	}
	
	public override void Update()
	{
		base.Update();
		time += Time.deltaTime;
		MenuUI.UpdateMusic();
	}

	protected override void ProcessAction(string action)
	{
		base.ProcessAction(action);		
	}
	
	public void SetLogoVisible(bool visible)
	{
		// Start creates the logo, so calling this before Start runs fails with a null reference.
		logo.IsHidden = !visible;
	}
}
