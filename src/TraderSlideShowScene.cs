/*
 * Scene object for the slideshow, created only through the factory under the name "intro". OnEnter
 * sets up buttons and layer clipping in ObjectManager and finds the TraderSlideShow on the main
 * camera. OnLeave notifies that component and drops both references.
 */
using UnityEngine;

public class TraderSlideShowScene : IScene {
	protected ObjectManager objectManager = null;
	protected string name;
	protected TraderSlideShow slideShow;
	public string slideName;
	
	private TraderSlideShowScene(string name)
	{
		this.name = name;
	}	
	
	public static readonly string SLIDESHOW_SCENE = "intro";		
	public static TraderSlideShowScene CreateTraderSlideShowScene() {
		return new TraderSlideShowScene(SLIDESHOW_SCENE);
	}
	
	public void OnInitialize() {
	}
	
	public void OnEnter() {
		objectManager = ObjectManager.Instance;
		objectManager.InitButtons();	
		// Layer 0 is inset 50 on every side, so a 1024x768 screen gives (50, 50, 924, 668); layer
		// 1 is inset 100 horizontally and 25 vertically.
		objectManager.SetLayerClip(0, new Rect(50, 50, Game.screenRect.width - 100, Game.screenRect.height - 100));
		objectManager.SetLayerClip(1, new Rect(100, 25, Game.screenRect.width - 200, Game.screenRect.height - 50));
		slideShow = GameObject.Find("Main Camera").GetComponent<TraderSlideShow>();
	}
	
	public void OnLeave() {
		
		// Requires OnEnter to have run first, since slideShow is only set there.
		slideShow.OnLeave();
		slideShow = null;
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
		get {
			return name;
		}
		private set {			
			name = value;
		}
	}
}
