/*
 * Plays the splash nodes one after another, then loads the loading scene with nextSceneName passed
 * through Loading.sceneName. Start gathers and hides every node, waits one second and plays the
 * first, and each finish advances the index. A key or touch during the logo animation jumps it to
 * its three-second mark, either at once or on a later frame.
 */
using UnityEngine;
using System.Collections;

public class SplashScene : MonoBehaviour 
{
    SplashNode[] nodes;

	[System.NonSerialized]
	public bool inputEnabled = true;
	
    int current = 0;

    public string nextSceneName = "MainMenu";

    public SpriteText error;

    bool allowExitScene = false;

    public Animation logoAnim;
    bool hideLogo = false;
	
	
	void Awake()
	{
		ImmersiveMode.AddCurrentActivity();
		allowExitScene = true;
        Screen.showCursor = false;
	}
	
	public bool anyKeyOrInputDown
	{
		get { return Input.anyKeyDown || (Input.touchCount>0);}
	}


	protected IEnumerator Start()
    {
        // FindObjectsOfType guarantees no order, so node play order is not set by this code.
        nodes = GameObject.FindObjectsOfType(typeof(SplashNode)) as SplashNode[];

        foreach (SplashNode node in nodes)
        {
            node.Init(this);
        }

        current = 0;

        yield return new WaitForSeconds(1);
    	
    	
        PlayCurrentNode();
    }

    protected void PlayCurrentNode()
    {
        nodes[current].Start();
    }

    /// <summary>
    /// Hides the finished node and plays the next one; the last one's finish changes the scene.
    /// </summary>
    public void OnNodeFinished(SplashNode node)
    {
        nodes[current].Hide();
        current++;
        if (current >= nodes.Length && allowExitScene)
        {
            OnNextScene();
        }
        else if (current < nodes.Length)
        {
            PlayCurrentNode();
        }
    }

    void OnNextScene()
    {
        Screen.showCursor = false;
        
		Loading.sceneName = nextSceneName;
		Application.LoadLevel("loading");
    }

    void Update()
    {
        // Applies a deferred skip once the logo is between 0.5 and 3 seconds in; Sample updates
        // the pose at once.
        if(hideLogo && logoAnim[logoAnim.clip.name].time < 3f && logoAnim[logoAnim.clip.name].time > 0.5f)
        {
            logoAnim[logoAnim.clip.name].time = 3f;
            logoAnim.Sample();
            hideLogo = false;
        }

		if (!inputEnabled)
			return;	
			
		if (anyKeyOrInputDown)
        {

            if (allowExitScene)
            {
				// Input is taken only once; after that, Update only handles the pending logo skip.
				inputEnabled = false;
                if(logoAnim[logoAnim.clip.name].time < 3f && logoAnim[logoAnim.clip.name].time > 0.5f)
                {
                    logoAnim[logoAnim.clip.name].time = 3f;
                    logoAnim.Sample();
                }
                else
                {
                    // Outside the 0.5 to 3 second window the skip is deferred and applied by the
                    // check above when the animation enters it.
                    hideLogo = true;
                }
			}
		}
    }
    
    /// <summary>
    /// Chooses the error text by system language, using English for unlisted languages; the text is
    /// returned, not assigned to error.
    /// </summary>
    public string SetErrorLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Polish:
                return "Klient Steam niezbędny do uruchomienia gry";
            case SystemLanguage.Italian:
                return "Steam Client richiesto per giocare";
            case SystemLanguage.French:
                return "Un compte Steam est nécessaire pour jouer";
            case SystemLanguage.English:
                return "Steam Client is required to play";
            case SystemLanguage.Spanish:
                return "Programa Steam client necesario para jugar";
            case SystemLanguage.German:
                return "Für dieses Spiel wird das Steam Client benötigt";
            default:
                return "Steam Client is required to play";
        }
    }
}
