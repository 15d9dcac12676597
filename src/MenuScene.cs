/*
 * Main-menu scene, built only through CreateMenuScene under the name "menu". OnEnter sets up
 * ObjectManager's buttons and finds the TraderMenu on the object named "Main Camera". OnLeave
 * hands off to TraderMenu.OnLeave and drops both references.
 */
using UnityEngine;

public class MenuScene : IScene {

    public static readonly string SCENE_MAINMENU = "menu";

    protected ObjectManager objectManager;
    protected string name;

    protected TraderMenu traderMenu;

    /// <summary>
    /// The private constructor means scenes come only from CreateMenuScene.
    /// </summary>
    private MenuScene(string name) { this.name = name; }
	public void OnInitialize() {}

	public static MenuScene CreateMenuScene()
	{
		return new MenuScene(SCENE_MAINMENU);
	}

    public void OnEnter() {
        objectManager = ObjectManager.Instance;
        objectManager.InitButtons();

        // This needs an object named "Main Camera" with a TraderMenu on it.
        traderMenu = GameObject.Find("Main Camera").GetComponent<TraderMenu>();
    }

    public void OnLeave() {
        // Needs OnEnter to have run first, or traderMenu is null.
        traderMenu.OnLeave();

        traderMenu = null;
        objectManager = null;
    }

    public void OnPause() {
    }

    public void OnResume() {
    }

    public void OnTerminate() {
    }

    public void OnHandleEvent(SceneEventArgs args) {
    }

    public string Name {
        get { return name; }

        private set { name = value; }
    }
	
}
