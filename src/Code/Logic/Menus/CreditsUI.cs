/*
 * Builds a credits screen of four stacked images and a back button, then leaves itself disabled
 * until another menu enables it. While it is enabled, each Update hides the background logo. The
 * "back" action disables this menu, re-enables MenuUI, restores the logo and calls
 * MenuUI.ItemSelected.
 */
using UnityEngine;

public class CreditsUI : UIMenuComponent
{
    public override void Start()
    {
        base.Start();

        int offsetX = -30;
        int offsetY = -60;
        D2Image credits_0 = new D2Image(Root, "Gui/credits_0");
        credits_0.AlignToCenter();
        // The images sit 100 units apart around offsetY, so their y values run -160, -60, 40 and
        // 140, all at x -30.
        credits_0.Position = new Vector2(offsetX, offsetY - 100);

        D2Image credits_1 = new D2Image(Root, "Gui/credits_1");
        credits_1.AlignToCenter();
        credits_1.Position = new Vector2(offsetX, offsetY);

        D2Image credits_2 = new D2Image(Root, "Gui/credits_2");
        credits_2.AlignToCenter();
        credits_2.Position = new Vector2(offsetX, offsetY + 100);

        D2Image credits_3 = new D2Image(Root, "Gui/credits_3");
        credits_3.AlignToCenter();
        credits_3.Position = new Vector2(offsetX, offsetY + 200);

        D2Image btnBack = MenuUI.CreateButton(Root, "Gui/MainMenu_Btn_Txt_Back", "GUI/MainMenu_Btn_03");
        btnBack.Position = new Vector2(340, 170);
        AddAction(btnBack, 60, "back");

        // It stays off after building, so the credits only appear when another menu enables this
        // component.
        enabled = false;
    }

    public override void Update()
    {
        GameObject.Find("MenuBackgroundUI").GetComponent<MenuBackgroundUI>().SetLogoVisible(false);
        base.Update();
    }

    protected override void ProcessAction(string action)
    {
        base.ProcessAction(action);
        if (action.Equals("back"))
        {
            enabled = false;
            GameObject.Find("MenuUI").GetComponent<MenuUI>().enabled = true;
            GameObject.Find("MenuBackgroundUI").GetComponent<MenuBackgroundUI>().SetLogoVisible(true);
            MenuUI.ItemSelected();
        }
    }
}
