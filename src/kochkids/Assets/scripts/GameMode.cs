/*
 * Base class for game modes. Subclasses override the empty virtual hooks, and enter makes the
 * calling mode current.
 */
using UnityEngine;

public class GameMode : MonoBehaviour
{

	public GameMode()
	{
		 
	}

	public static void loadContent()
	{

	}

	public virtual void start()
	{

	}

    public virtual void enter()
    {
       
        Level.Get.CurrentMode = this;
        gameObject.active = true;
        DayMode.Get.gameObject.active = false;
        NightMode.Get.gameObject.active = false;
        GameOverMode.Get.gameObject.active = false;
         
        // This mode may itself be DayMode, NightMode or GameOverMode, which were just switched
        // off, so it is activated again here.
        gameObject.active = true;

    }

    public virtual void onEnter()
    {
    }
    public virtual void onLeave()
    {

    }

	public virtual void playerDied(Player player)
	{

	}

	public virtual void Update()
	{

	}
}
