/*
 * Shows a between-nights panel. Start loads six panels: the first three are tips, shown one per
 * night while TheGame.hintsShown is below three, and indices three to five are yes/no prompts
 * chosen by currentGreenlight. Show either reveals one panel and enables the component, or goes
 * straight to NightMode through StartNight. Clicks come back through ProcessAction, which hides
 * the panel, bumps hintsShown, saves options and starts the night. The statics currentGreenlight
 * and greenlightCountdown hold the prompt choice and the number of Show calls left before the next
 * prompt. When TheGame.is256MBOrLess() is true nothing is loaded and Show only starts the night.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipUI : UIMenuComponent
{
    /// <summary>
    /// Set to 6 while Start loads every panel, then lowered to 3 so that it marks where tips end
    /// and prompts begin.
    /// </summary>
    int numHints = 6;
    
    D2Image tip;
    public static int greenlightCountdown = 0 ;
    float nightTime = 0;
    List<D2Image> hintImages;
    List<D2Image> hintTexts;
    public static int currentGreenlight = 0;
    
    D2Image yes;
    D2Image no;
    D2Image close;
    Texture2D thanks;
    
    D2Image background;
    Texture2D panelLike;
    
    D2Image currentText;
    D2Image currentImage;

    public override void Start()
    {
		base.Start();
        numHints = 6;
		if(TheGame.is256MBOrLess())
		{ return; }
		
		thanks = (Texture2D)Level.LoadResource("GUI/thanks");
        panelLike = (Texture2D)Level.LoadResource("GUI/Tip_Panel_Like");
		background = new D2Image(Root, (Texture2D)Level.LoadResource("GUI/Tip_Panel"));
		background.AlignToCenter();
        // The huge radius makes any click count as a tap on the background; it is bound before the
        // buttons, so it is tested first.
        AddAction(background, 100000000, "tap");
        background.Position = new Vector2(0, - 12);
        hintImages = new List<D2Image>();
        hintTexts = new List<D2Image>();
        for(int i = 0; i < numHints ; i++)
        {
            hintImages.Add( new D2Image(
                                    Root, (Texture2D)Level.LoadResource("GUI/hint"+(i+1)+"image") ));
            hintTexts.Add( new D2Image(
                                    Root, (Texture2D)Level.LoadResource("GUI/hint"+(i+1)) ));
            hintImages[i].AlignToCenter();
		    hintTexts[i].AlignToCenter();
            hintImages[i].Position = new Vector2(0,- 52);
            hintTexts[i].Position = new Vector2(0,  208);
            hintImages[i].IsHidden = true;
            hintTexts[i].IsHidden = true;
        }
        
        numHints = 3;
        yes = ShopUI.CreateButton( Root, "GUI/sure");
        yes.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        yes.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        yes.Position = new Vector2(110,  10);
        AddAction( yes, 100, "yes");
        yes.IsHidden = true;
        
        no = ShopUI.CreateButton( Root, "GUI/sorryno");
        no.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        no.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        no.Position = new Vector2(-110,  10);
        AddAction( no, 100, "close");
        no.IsHidden = true;
        
        close = ShopUI.CreateButton( Root, "GUI/close");
        close.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        close.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        close.Position = new Vector2(-110,  10);
        AddAction( close, 100, "no");
        close.IsHidden = true;
        
        // Kept off until Show displays a panel.
        enabled = false;
    }

    public override void Update()
    {
        base.Update();
    }
    
    public void Show()
    {
        if (TheGame.is256MBOrLess())
        {
            StartNight();
            return;
        }
        // A tip appears only if one is left and the night number has caught up: on night 1 with
        // hintsShown 1, the test 2 <= 1 fails, so that tip waits for night 2.
        if(TheGame.hintsShown < numHints && TheGame.hintsShown+1 <= NightMode.Get.CurrentNight )
        {
            hintTexts[TheGame.hintsShown].IsHidden = false;
            hintImages[TheGame.hintsShown].IsHidden = false;
            currentText = hintTexts[TheGame.hintsShown];
            currentImage = hintImages[TheGame.hintsShown];
            enabled = true;
        }
        else
        {
        // Counts Show calls that had no tip; a prompt appears once this reaches zero and at least
        // one voted flag is still unset.
        greenlightCountdown--;
        if( greenlightCountdown <= 0 && ( !TheGame.voted1 || !TheGame.voted2 || !TheGame.voted3) )
        {
            // Skips prompts already answered yes: from 0 with voted1 and voted2 set it moves to 2,
            // and from 2 with voted3 set it falls back to 1 or 0.
            if( currentGreenlight == 0 && TheGame.voted1 )
            {
                currentGreenlight = 1;
            }
            if( currentGreenlight == 1 && TheGame.voted2 )
            {
                currentGreenlight = 2;
            }
            if( currentGreenlight == 2 && TheGame.voted3 )
            {
                currentGreenlight = TheGame.voted1 ? 1 : 0;
            }
            
            background.Image = panelLike;
            
            // Random.Range with ints excludes the upper bound, so the next prompt comes after 3 or
            // 4 more calls.
            greenlightCountdown = UnityEngine.Random.Range(3,5);
            close.IsHidden = true;
            no.IsHidden = false;
            yes.IsHidden = false;
            hintTexts[numHints + currentGreenlight].IsHidden = false;
            hintImages[numHints + currentGreenlight].IsHidden = false;
            currentText = hintTexts[numHints + currentGreenlight];
            currentImage = hintImages[numHints + currentGreenlight];
            // Prompt panels sit 13 units lower than tips.
            currentText.PositionModifier = new Vector2(0, -13);
            currentImage.PositionModifier = new Vector2(0, -13);
            enabled = true;
            
        }
        else
            StartNight();
        }
    }
    
    void StartNight(){
        NightMode.Get.start();
    }
    
    protected override void ProcessAction(string action) {
        base.ProcessAction(action);
        if (action.Equals("yes")){
            string link = string.Empty;
            if( currentGreenlight == 0 )
            {
                link = "http://www.sample-vendor.example/misc/redir_steam.php5";
                TheGame.voted1 = true;
            }
            if( currentGreenlight == 1 )
            {
                link = "http://www.sample-vendor.example/misc/redir_steam_2.php5";
                TheGame.voted2 = true;
            }
            if( currentGreenlight == 2 )
            {
                link = "http://www.sample-vendor.example/misc/redir_steam_3.php5";
                TheGame.voted3 = true;
            }
            // Opens the link in a browser window through the page's JavaScript, using the prompt
            // index as the window name.
            Application.ExternalEval("window.open('"+link+"','"+currentGreenlight+"')");
            // Swaps the prompt text for the thanks image and trades the no button for the close
            // button.
            hintTexts[currentGreenlight + numHints].Image = thanks;
            
            no.IsHidden = true;
            close.IsHidden = false;
        }
        if ( action.Equals("close") )
        {
            // Declining moves on to the next prompt, wrapping from 3 back to 0 below.
            currentGreenlight++;
        }
        if( currentGreenlight >= 3 )
            currentGreenlight = 0;
        // A tap closes only tips, because while a prompt is up hintsShown is already at least
        // numHints, so prompts need a button. Closing a prompt still increments hintsShown.
        if ( (action.Equals("tap") && TheGame.hintsShown < numHints ) || action.Equals("close") ){
            currentText.IsHidden = true;
            currentImage.IsHidden = true;
            TheGame.hintsShown++;
            OptionsUI.StoreValues();
            enabled = false;
            StartNight();
        }
    }
}
