/*
 * Represents the main game scene, created only through CreateGameScene with the name "game".
 * OnEnter takes the ObjectManager singleton, initializes its buttons, and finds the TraderGame
 * component on the object named "Main Camera". OnLeave passes the leave on to that TraderGame and
 * then clears both references. OnEnter must therefore have run before OnLeave, or traderGame is
 * null. The other scene callbacks do nothing.
 */
using System;
using UnityEngine;
using SceneState = System.String;
#pragma warning disable 0108

public class GameScene : IScene
{
	protected ObjectManager objectManager;

	public static readonly string SCENE_GAME = "game";
	public static int slot = -1;
	protected string name;

	/// <summary>
    /// Reference to the gameplay script.
	/// </summary>
	protected TraderGame traderGame;

	public static GameScene CreateGameScene()
    {
        return new GameScene(GameScene.SCENE_GAME);
    }

    #region IState members

    public void OnInitialize()
    {
    }

	/// <summary>
    /// Scene on switching to this scene.
	/// </summary>
    public void OnEnter()
    {
        objectManager = ObjectManager.Instance;
		objectManager.InitButtons();
        traderGame = GameObject.Find("Main Camera").GetComponent<TraderGame>();
    }

    public void OnLeave()
    {
		traderGame.OnLeave();
        traderGame = null;
        objectManager = null;
    }

    public void OnPause()
    {
    }

    public void OnResume()
    {
    }

    public void OnTerminate()
    {
    }

	public void OnHandleEvent(SceneEventArgs args)
	{
	}

    #endregion

    #region Properties

    public string Name
    {
        get { return name; }
        private set { this.name = value; }
    }

    #endregion

    #region Constructors

	/// <summary>
	/// The constructor is private, so scenes come only from CreateGameScene.
	/// </summary>
	private GameScene(string name)
    {
        this.Name = name;
    }

    #endregion
}
